/*
 * Runs the garage screen, where saved coins buy stat levels and car parts, all kept in
 * PlayerPrefs. Start loads the levels, owned flags and coins into sliders, labels and lock images.
 * A button press goes to Unlock, which stores the button's name and price and opens the price
 * dialogue. Buy then reads that name, charges the coins and saves the new level or flag. If a part
 * purchase fails, NoBuy hides the part Unlock was previewing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarCustomization : MonoBehaviour {


	public Slider Speed, Handling, Acceleration;
	public GameObject NosLockImg,PriceDialogue,FrontLock,BackLock,SilencerLock,EngineLock,FrontBar,PartsBar,NoCoins,Silencer,Backs,Front,Engine;
	public int NosPrice,SpeedPrice,AccelerationPrice,HandlingPrice,FrontPrice,SilencerPrice,BackPrice,EnginePrice;
	/// <summary>
	/// Price and btnName carry the choice from Unlock to Buy; Coins mirrors the saved "coins" value
	/// and is reloaded after each Buy.
	/// </summary>
	private int Price, speedLevel, HandlingLevel, AccelerationLevel,Coins;
	private string btnName;
	public Text Coin,PriceTxt,SpeedTxt,AccelerationTxt,HandlingTxt;
	/// <summary>
	/// chk records which of FrontBar and PartsBar was last shown by Parts.
	/// </summary>
	private bool chk;

	// Use this for initialization
	void Start () {
		speedLevel = PlayerPrefs.GetInt ("SpLevel");
		HandlingLevel = PlayerPrefs.GetInt ("HnLevel");
		AccelerationLevel = PlayerPrefs.GetInt ("AccLevel");
		// Each slider shows base + (level - 1) * 15, so speed level 3 gives 40 + 30 = 70 and level
		// 5 gives 100. A missing key reads as 0, which gives 25.
		Speed.value = 40 + (PlayerPrefs.GetInt ("SpLevel") - 1) * 15;
		Acceleration.value = 33 + (PlayerPrefs.GetInt ("AccLevel") - 1) * 15;
		Handling.value = 36 + (PlayerPrefs.GetInt ("HnLevel") - 1) * 15;

		SpeedTxt.text = "" + speedLevel;
		AccelerationTxt.text = "" + AccelerationLevel;
		HandlingTxt.text = "" + HandlingLevel;

		// A saved flag of 1 means the item is owned, so its lock image is hidden and the part is
		// shown on the car.
		if (PlayerPrefs.GetInt ("Nos") == 1) {
			NosLockImg.SetActive (false);
		} 
		if (PlayerPrefs.GetInt ("Front") == 1) {
			FrontLock.SetActive (false);
			Front.SetActive (true);
		} 
		if(PlayerPrefs.GetInt ("Back") == 1) {
			Backs.SetActive (true);
			BackLock.SetActive (false);
		} 
		if (PlayerPrefs.GetInt ("Silencer") == 1) {
			SilencerLock.SetActive (false);
			Silencer.SetActive (true);
		} 
		if (PlayerPrefs.GetInt ("Engine") == 1) {
			EngineLock.SetActive (false);
			Engine.SetActive (true);
		}

		Coins = PlayerPrefs.GetInt ("coins");
		Coin.text = "" + Coins;

    }

	/// <summary>
	/// Back and LevelSelect leave the screen; coins and levels have already been saved by Buy.
	/// </summary>
	public void Back()
	{
		Application.LoadLevel ("MainMenu");
	}


	/// <summary>
	/// Each press swaps between the stat bar and the parts bar.
	/// </summary>
	public void Parts()
	{
		NoCoins.SetActive (false);
		if (!chk) {
			FrontBar.SetActive (false);
			PartsBar.SetActive (true);
			chk = true;

		} else {
			FrontBar.SetActive (true);
			PartsBar.SetActive (false);
			chk = false;
		}
	}

	/// <summary>
	/// The button's name picks the item, so buttons must be named exactly Nos, Speed, Acceleration,
	/// Handling, Front, Silencer, Back or Engine. The dialogue opens only for items that are not
	/// owned, or for stats below level 5.
	/// </summary>
	public void Unlock(Button button)
	{
		NoCoins.SetActive (false);
		btnName = button.name;
		if (btnName == "Nos")
		{
			if (PlayerPrefs.GetInt ("Nos") == 0) {
				Price = NosPrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;

			}
				
		}

		if (btnName == "Speed") {
			if (speedLevel < 5) {
				Price = SpeedPrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;
			} 
		}

		if (btnName == "Acceleration") {
			if (AccelerationLevel < 5) {
				Price = AccelerationPrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;
			} 
		}

		if (btnName == "Handling") {
			if (HandlingLevel < 5) {
				Price = HandlingPrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;
			} 
		}

		if (btnName == "Front")
		{
			if (PlayerPrefs.GetInt ("Front") == 0) {
				Price = FrontPrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;
				// The part is shown on the car as a preview while the dialogue is open.
				Front.SetActive (true);
			} 
		}

			if (btnName == "Silencer")
			{
				if (PlayerPrefs.GetInt ("Silencer") == 0) {
					Price = SilencerPrice;
					PriceDialogue.SetActive (true);
					PriceTxt.text = "Price : " + Price;
					Silencer.SetActive (true);

				} 
			}

			if (btnName == "Back")
			{
			if (PlayerPrefs.GetInt ("Back") == 0) {
				Price = BackPrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;
				Backs.SetActive (true);

			} 
		}
		if (btnName == "Engine")
		{
			if (PlayerPrefs.GetInt ("Engine") == 0) {
				Price = EnginePrice;
				PriceDialogue.SetActive (true);
				PriceTxt.text = "Price : " + Price;
				Engine.SetActive (true);
			} 
		}

	}

	/// <summary>
	/// Charges for the item named by the last Unlock. Because the test is Price &lt;= Coins, a
	/// buyer can spend down to exactly 0.
	/// </summary>
	public void Buy()
		{
		if (btnName == "Nos") {
			if (Price <= Coins) {
				PlayerPrefs.SetInt ("coins", Coins - NosPrice);
				PlayerPrefs.SetInt ("Nos", 1);
				PriceDialogue.SetActive (false);
				NosLockImg.SetActive (false);

			} else {
				NoCoins.SetActive (true);
				// A failed Nos or stat purchase only closes the dialogue, since no preview was
				// shown for it.
				PriceDialogue.SetActive (false);
			}
		}

			if (btnName == "Speed") {
				if (Price <= Coins) {
				PlayerPrefs.SetInt ("coins",Coins-SpeedPrice );
					// The level rises by one from the cached value. The label, slider and cache
					// are then reread from PlayerPrefs so they match what was saved.
					PlayerPrefs.SetInt ("SpLevel", speedLevel + 1);
					PriceDialogue.SetActive (false);
				SpeedTxt.text = "" + PlayerPrefs.GetInt ("SpLevel");
				Speed.value = 40 + (PlayerPrefs.GetInt ("SpLevel") - 1) * 15;
				speedLevel = PlayerPrefs.GetInt ("SpLevel");
					
				} else {
					NoCoins.SetActive (true);
					PriceDialogue.SetActive (false);
				}

			}

			if (btnName == "Acceleration") {
				if (Price <= Coins) {

				PlayerPrefs.SetInt ("coins",Coins-AccelerationPrice );
					PlayerPrefs.SetInt ("AccLevel", AccelerationLevel + 1);
					PriceDialogue.SetActive (false);
				AccelerationTxt.text = "" + PlayerPrefs.GetInt ("AccLevel");
				Acceleration.value = 33 + (PlayerPrefs.GetInt ("AccLevel") - 1) * 15;
				AccelerationLevel = PlayerPrefs.GetInt ("AccLevel");
					
				} else {
					NoCoins.SetActive (true);
					PriceDialogue.SetActive (false);
				}
			}

			if (btnName == "Handling") {
				if (Price <= Coins) {

				PlayerPrefs.SetInt ("coins",Coins-HandlingPrice );
					PlayerPrefs.SetInt ("HnLevel", HandlingLevel + 1);
					PriceDialogue.SetActive (false);
				HandlingTxt.text = "" + PlayerPrefs.GetInt ("HnLevel");
				Handling.value = 36 + (PlayerPrefs.GetInt ("HnLevel") - 1) * 15;
				HandlingLevel = PlayerPrefs.GetInt ("HnLevel");
					
				} else {
					NoCoins.SetActive (true);
					PriceDialogue.SetActive (false);
				}
			}
				
			if (btnName == "Front") {
			if (Price <= Coins) {
				PlayerPrefs.SetInt ("coins",Coins-FrontPrice );
				PlayerPrefs.SetInt ("Front", 1);
				PriceDialogue.SetActive (false);
				FrontLock.SetActive (false);

			} else {
				NoCoins.SetActive (true);
				// NoBuy closes the dialogue and removes the preview of every part that is not
				// owned.
				NoBuy ();
			}
			}

			if (btnName == "Back") {
				if (Price <= Coins) {
				PlayerPrefs.SetInt ("coins", Coins-BackPrice);
					PlayerPrefs.SetInt ("Back", 1);
					PriceDialogue.SetActive (false);
					BackLock.SetActive (false);

				} else {
					NoCoins.SetActive (true);
					NoBuy ();
				}

			}

			if (btnName == "Silencer") {
				if (Price <= Coins) {
				PlayerPrefs.SetInt ("coins", Coins-SilencerPrice);
					PlayerPrefs.SetInt ("Silencer", 1);
					PriceDialogue.SetActive (false);
					SilencerLock.SetActive (false);

				} else {
					NoCoins.SetActive (true);
					NoBuy ();
				}
			}
			if (btnName == "Engine") {
				if (Price <= Coins) {
				PlayerPrefs.SetInt ("coins", Coins-EnginePrice);
					PlayerPrefs.SetInt ("Engine", 1);
					PriceDialogue.SetActive (false);
					EngineLock.SetActive (false);

				} else {
					NoCoins.SetActive (true);
					NoBuy ();
				}
			}
		
			
		// Reloading from PlayerPrefs keeps the label correct whether or not a purchase happened.
		Coins = PlayerPrefs.GetInt ("coins");
		Coin.text = "" + Coins;
		}

		public void NoBuy()
		{
			PriceDialogue.SetActive (false);
			// Hides the preview that Unlock showed, unless the part is owned.
			Front.SetActive (PlayerPrefs.GetInt ("Front") == 1);
			Backs.SetActive (PlayerPrefs.GetInt ("Back") == 1);
			Silencer.SetActive (PlayerPrefs.GetInt ("Silencer") == 1);
			Engine.SetActive (PlayerPrefs.GetInt ("Engine") == 1);
		}


    public void LevelSelect()
    {
        Application.LoadLevel("LevelSelection");
    }
}
