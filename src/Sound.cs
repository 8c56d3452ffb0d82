using UnityEngine;

/// <summary>
/// Keeps its object alive across scene loads.
/// </summary>
public class Sound : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
	}
	
}
