using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Static state shared across scenes. The object survives scene loads.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;
	public static bool sound =true;
	public static bool GameRunning;
	public static bool paused;
	public static int CarNo;
	public static int coinsInaMatch;
	public static int Score;
	void Awake()
	{
		// A second manager, from loading its scene again, destroys its own object and keeps the first.
		if (instance != null) 
		{
			Destroy (gameObject);
		}
		else 
		{
			instance = this;
		}
		DontDestroyOnLoad (this);
	}
}
