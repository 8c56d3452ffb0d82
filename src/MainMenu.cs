/*
 * Runs the main menu: scene changes, links, the exit dialogue, the sound toggle and ad calls made
 * through AdCalls. The coin label is refreshed every frame from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	public GameObject ExitDialogue;
	public string MoreGames_Link;
	public string FB_Link;
	private bool check = false;
	public Image Sound_Btn;
    public Sprite Sound_On,Sound_Off;
	private bool Sound_Check=true;
	public GameObject MM_Sound,Loading;
	public Text Cash;
	private int clicks;
    AdCalls AdCall;
    // Use this for initialization
    void Start ()
	{
        AdCall = FindObjectOfType<AdCalls>();

        // Creates the menu music object only when no object tagged sound exists, so returning to
        // the menu does not stack copies.
        if (GameObject.FindGameObjectWithTag ("sound") == null) {
			Instantiate (MM_Sound);
		}
		if (GameObject.FindGameObjectWithTag ("sound") == null) {
			Instantiate (MM_Sound);
		}
		Time.timeScale = 1;
		// The button starts from GameManager.sound, as sound stays off when this scene loads again.
		Sound_Check = GameManager.sound;
		if (!Sound_Check) {
			Sound_Btn.overrideSprite = Sound_Off;
		}
	}
    void Update()
    {
        // Reading PlayerPrefs every frame shows coins from rewards or FreeCoins straight away.
        Cash.text = PlayerPrefs.GetInt("coins").ToString();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit_Dialogue();
        }
    }
	public void Play()
	{
		Loading.SetActive (true);
		SceneManager.LoadScene("VehicleSelection");
	}

	public void Rate_Us()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id="+Application.identifier);
	}

	public void MoreGames()
	{
		Application.OpenURL (MoreGames_Link);
	}

	public void Exit_Dialogue()
	{
		// Escape and the button both toggle the dialogue through check. Each opening also shows an
		// interstitial.
		if (check) {
			ExitDialogue.SetActive (false);
			check = false;
		} else {
            AdCall.UnityInterstitial();
            ExitDialogue.SetActive (true);
			check = true;
        }
	}

	public void Exit_No()
	{
		ExitDialogue.SetActive (false);
		check = false;
	}

	public void Exit_Yes()
	{
		Application.Quit ();
		Debug.Log (ExitDialogue.GetType ());
	}
		
	/// <summary>
	/// Saving the state in GameManager.sound lets UI_Controller keep audio paused on Resume,
	/// Restart and MainMenu when sound is off.
	/// </summary>
	public void Sound()
	{
		if (Sound_Check ==false) 
		{
			AudioListener.pause = false;
			Sound_Check = true;
            Sound_Btn.overrideSprite = Sound_On;
            GameManager.sound = true;
		}
		else 
		{
			AudioListener.pause = true;
			Sound_Check = false;
            Sound_Btn.overrideSprite = Sound_Off;
            GameManager.sound = false;
        }
	}

	public void Facebook()
	{
		Application.OpenURL (FB_Link);
	}

	public void Reward()
	{
		AdCall.AdMobRewarded ();
	}
	public void FreeCoins()
	{
		clicks++;
		// The eleventh and later clicks overwrite "coins" with 1000000.
		if (clicks > 10) {
			PlayerPrefs.SetInt ("coins", 1000000);
		}
	}



}
