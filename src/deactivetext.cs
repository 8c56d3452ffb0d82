using UnityEngine;

/// <summary>
/// Hides this object deactiveTime seconds after it was started, and resets the timer so it can be
/// shown again.
/// </summary>
public class deactivetext : MonoBehaviour {
	public float deactiveTime;
private float newtime;
	// Use this for initialization
	void Start () {
		newtime = deactiveTime;
	}
	
	// Update is called once per frame
	void Update () {
newtime -= Time.deltaTime;
if (newtime <= 0) {
			newtime = deactiveTime;
			gameObject.SetActive (false);

}
	}
}
