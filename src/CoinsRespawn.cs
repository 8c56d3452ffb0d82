/*
 * Respawns this object's first child coin after respawnTime seconds, at the pose that coin had at
 * Start. A coin pickup sets destroyed and calls playSound. The sound plays from this parent
 * because the coin itself is destroyed. The new coin is parented here so the next pickup finds
 * this object again.
 */
using UnityEngine;

public class CoinsRespawn : MonoBehaviour {

    GameObject coin;
    Vector3 coinsPos;
    Quaternion coinRot;
	public GameObject CoinPrefab;
	[HideInInspector]
	public bool destroyed;
	public float respawnTime;
	private float tempTime;
	private AudioSource audios;
	private AudioClip clip;
	// Use this for initialization
	void Start () {
		audios = GetComponent<AudioSource> ();
		clip = audios.clip;
		tempTime = respawnTime;
		coin = transform.GetChild(0).gameObject;
		coinsPos = coin.transform.position;
		coinRot = coin.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if (destroyed) {
			respawnTime -= Time.deltaTime;
			if (respawnTime <= 0) {
				respawnTime = tempTime;
				destroyed = false;
				GameObject AddCoin = (GameObject)Instantiate (CoinPrefab, coinsPos, coinRot);
				AddCoin.transform.parent = this.transform;
				
			}
		}
	}
	public void playSound()
	{
		audios.PlayOneShot (clip);
	}
}
