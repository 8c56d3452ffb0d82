/*
 * Runs a match around the car in Player chosen by "SelectedVehicle": it watches that car's speed
 * while the run lasts and ends the run with CarBlast. StartGame activates the car and starts
 * UI_Controller's timer. CarBlast, called from here or by CarCollision, saves the high score and
 * has UI_Controller show the failure dialogue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GamePlay : MonoBehaviour {
	public GameObject[] Player;
	public GameObject AllCoins;
	private RCC_Camera Cam;
	private int VehicleNo;
	public AudioSource audios;
	private AudioClip BeepSound;
	float beepDelay,beeptemp;
	public AudioClip BombSound;
	private float carSpeed;
	private bool onetime;
	public Material blackMaterial;
	private DriftManager manager;
	private void Awake()
	{
		 // This is read in Awake so VehicleNo is set before Start and Update use it to index
		 // Player.
		 VehicleNo = PlayerPrefs.GetInt ("SelectedVehicle");

	}
	// Use this for initialization
	void Start () 
	{
		manager = FindObjectOfType<DriftManager> ();
		manager.raycastSpot = Player[VehicleNo].transform;
		BeepSound = audios.clip;
		Cam = FindObjectOfType<RCC_Camera> ();
		Cam.SetTarget (Player [VehicleNo]);
	}

	// Update is called once per frame
	void Update ()
	{
		if (GameManager.GameRunning)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if(!GameManager.paused)
				{
					UI_Controller.instance.Pause();
				}
				else
				{
					UI_Controller.instance.Resume();
				}
			}
			carSpeed = Player [VehicleNo].GetComponent<RCC_CarControllerV3> ().speed;
			// onetime arms the stall check once the car passes speed 5, so a run can begin from
			// rest.
			if (carSpeed > 5 && !onetime) {
				onetime = true;
			}
			// The beep interval shortens as speed falls: one beep every 2 seconds above 50, every
			// second between 30 and 50, and every 0.3 seconds below 30.
			if (carSpeed > 50) {
				beeptemp = 2;
			} else if (carSpeed < 50 && carSpeed > 30) {
				beeptemp = 1;
			} else if (carSpeed < 30) {
				beeptemp = 0.3f;
			}
			// Once the check is armed, dropping below speed 5 ends the run.
			if (carSpeed < 5 && onetime) {
				CarBlast ();
				GameManager.GameRunning = false;
			}
			if (beepDelay <= 0) {
				audios.PlayOneShot (BeepSound);
				beepDelay = beeptemp;
			} else {
				beepDelay -= Time.deltaTime;
			}
		}
	}
	public void CarBlast()
	{
		audios.PlayOneShot (BombSound);
		GameObject.FindGameObjectWithTag ("bombparticles").GetComponent<ParticleSystem> ().Play ();
		GameObject.FindGameObjectWithTag ("body").GetComponent<MeshRenderer> ().material = blackMaterial;
		// The first chassis child gets its own Rigidbody, pushed up and spun, while the car's
		// Rigidbody is made kinematic.
		FindObjectOfType<RCC_Chassis>().transform.GetChild(0).gameObject.AddComponent<Rigidbody>();
		FindObjectOfType<RCC_Chassis>().transform.GetChild(0).gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 400);
		FindObjectOfType<RCC_Chassis>().transform.GetChild(0).gameObject.GetComponent<Rigidbody>().AddTorque(Vector3.right*100);
		FindObjectOfType<RCC_Chassis>().transform.GetChild(0).transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
		Player [VehicleNo].GetComponent<Rigidbody> ().isKinematic = true;
		// The high score is coins plus score. It is saved before Cash_Update, which displays the
		// saved value.
		if (GameManager.coinsInaMatch + GameManager.Score >  PlayerPrefs.GetInt ("highscore") )
		{
			PlayerPrefs.SetInt("highscore", GameManager.coinsInaMatch + GameManager.Score);
		}
		UI_Controller.instance.Cash_Update ();
		UI_Controller.instance.StartCoroutine("LevelFailed",1.8f);
	}
	public void StartGame()
	{
        Player[VehicleNo].SetActive (true);
		// GameRunning must be set before UpdateVariables copies it, or the UI timer will not
		// start.
		GameManager.GameRunning = true;
		Time.timeScale=1;
		UI_Controller.instance.UpdateVariables();
        UI_Controller.instance.Start_Game();
        AllCoins.SetActive (true);
	}

	public void Steering()
	{
		RCC.SetMobileController (RCC_Settings.MobileController.SteeringWheel);
		UI_Controller.instance.Resume();
	}

	public void Buttons()
	{
		RCC.SetMobileController (RCC_Settings.MobileController.TouchScreen);
		UI_Controller.instance.Resume();
	}

	public void Gyro()
	{
		RCC.SetMobileController (RCC_Settings.MobileController.Gyro);
		UI_Controller.instance.Resume();
	}
}
