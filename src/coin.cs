using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Pickup worth cash coins; adds to both the saved "coins" total and this run's count.
/// </summary>
public class coin : MonoBehaviour 
{
    public int cash;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") 
		{
			PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins")+cash);
			GameManager.coinsInaMatch+=cash;
            GameObject HunderedFX = Resources.Load("Hundered") as GameObject;
            Instantiate(HunderedFX);
            UI_Controller.instance.Cash_Update();

            // The parent spawner is flagged before this coin is destroyed so it can start its
            // respawn countdown.
            this.GetComponentInParent<CoinsRespawn>().destroyed = true;
			this.GetComponentInParent<CoinsRespawn>().playSound ();
			GameObject.Destroy (this.gameObject);
		}
	}
}
