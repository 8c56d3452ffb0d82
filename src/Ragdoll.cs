/*
 * When the player enters the trigger, turns off its collider and Animator.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {

	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.tag == "Player") 
		{
			GetComponent<CapsuleCollider> ().enabled = false;
			transform.GetComponent<Animator>().enabled = false;
		}

	}
}
