/*
 * Applies the saved upgrade levels to the race car at scene start. Acceleration sets engine
 * torque, handling sets steer angle and brake torque, speed sets top speed, and owned parts are
 * switched on.
 */
using UnityEngine;

public class Customization_GP : MonoBehaviour {
	public RCC_CarControllerV3 Car;
	public GameObject Silencer,Back,Front,Engine;
	private int SpeedLevel,HandlingLevel,AccelerationLevel;

	// Use this for initialization
	void Start () {
		SpeedLevel = PlayerPrefs.GetInt ("SpLevel");
		HandlingLevel = PlayerPrefs.GetInt ("HnLevel");
		AccelerationLevel = PlayerPrefs.GetInt ("AccLevel");

		// Levels 1 to 5 map to fixed values, for example acceleration 4 gives torque 2700. Any
		// other level, such as 0 from a missing key, leaves the car's own settings.
		if (AccelerationLevel == 1) {
			Car.engineTorque = 2300;
		} else if (AccelerationLevel == 2) {
			Car.engineTorque = 2400;
		} else if (AccelerationLevel == 3) {
			Car.engineTorque = 2500;
		} else if (AccelerationLevel == 4) {
			Car.engineTorque = 2700;
		} else if (AccelerationLevel == 5) {
			Car.engineTorque = 3000;
		}

		if (HandlingLevel == 1) {
			Car.steerAngle = 37;
			Car.brakeTorque = 2400;
		} else if (HandlingLevel == 2) {
			Car.steerAngle = 39;
			Car.brakeTorque = 2450;
		} else if (HandlingLevel == 3) {
			Car.steerAngle = 40;
			Car.brakeTorque = 2500;
		} else if (HandlingLevel == 4) {
			Car.steerAngle = 41;
			Car.brakeTorque = 2550;
		} else if (HandlingLevel == 5) {
			Car.steerAngle = 42;
			Car.brakeTorque = 2600;
		}

		if (SpeedLevel == 1) {
			Car.maxspeed = 200;
		} else if (SpeedLevel == 2) {
			Car.maxspeed = 220;
		} else if (SpeedLevel == 3) {
			Car.maxspeed = 250;
		} else if (SpeedLevel == 4) {
			Car.maxspeed = 280;
		} else if (SpeedLevel == 5) {
			Car.maxspeed = 300;
		}


		// These are the same part flags that CarCustomization writes when a part is bought.
		if (PlayerPrefs.GetInt ("Silencer") == 1) {
			Silencer.SetActive (true);
		} 
		if (PlayerPrefs.GetInt ("Front") == 1) {
			Front.SetActive (true);
		} 
		if(PlayerPrefs.GetInt ("Back") == 1) {
			Back.SetActive (true);
		} 
		if (PlayerPrefs.GetInt ("Engine") == 1) {
			Engine.SetActive (true);
		}
	}
}
