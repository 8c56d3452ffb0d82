// Stand-in for the vehicle-physics asset (the RCC_* classes and DriftManager): the members that
// src/ calls, keeping what they are given. There is no physics: the start sets the car's speed.
using UnityEngine;

public static class RCC
{
	public static RCC_Settings.MobileController mobileController;

	public static void SetMobileController(RCC_Settings.MobileController controller)
	{
		mobileController = controller;
	}
}

public class RCC_Settings
{
	public enum MobileController { TouchScreen, Gyro, SteeringWheel }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
	public float engineTorque, steerAngle, brakeTorque, maxspeed, speed;
}

public class RCC_Camera : MonoBehaviour
{
	public GameObject target;

	public void SetTarget(GameObject target)
	{
		this.target = target;
	}
}

public class RCC_Chassis : MonoBehaviour { }

public class DriftManager : MonoBehaviour
{
	public Transform raycastSpot;
}
