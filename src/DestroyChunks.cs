using UnityEngine;

/// <summary>
/// Destroys the parent object five seconds after this component starts.
/// </summary>
public class DestroyChunks : MonoBehaviour {
	float time = 5;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		time -= Time.deltaTime;
		if (time <= 0)
		{
			Destroy (this.transform.parent.gameObject);
		}
	}
}
