/*
 * Ends the run when this car hits an object tagged TrafficCar, and adds 50 to the score, spawns a
 * "Fifty" popup and refreshes the UI when it passes through a nearmiss trigger.
 */
using UnityEngine;

public class CarCollision : MonoBehaviour {
	GamePlay game;
	// Use this for initialization
	void Start () {
		game = FindObjectOfType<GamePlay> ();
	}
	
	private void OnCollisionEnter (Collision collision)
	{
		// The GameRunning check means only the first hit of a run triggers the blast.
		if (collision.gameObject.CompareTag("TrafficCar") && GameManager.GameRunning)
		{
            
			game.CarBlast ();
			GameManager.GameRunning = false;
		}
	}
	void OnTriggerEnter(Collider c)
	{
     if(c.CompareTag("nearmiss"))
		{
            GameManager.Score += 50;

            GameObject FiftyAnim = Resources.Load("Fifty") as GameObject;
            Instantiate(FiftyAnim);
            UI_Controller.instance.Cash_Update();

        }
	}

}
