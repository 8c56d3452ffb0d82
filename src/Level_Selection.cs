/*
 * Unlocks level buttons up to the saved level and starts a chosen open level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Level_Selection : MonoBehaviour
{
	public GameObject[] UnlockImg, Buttons;
	public GameObject Loading;
	private int temp;
	// Use this for initialization
	void Start ()
	{
		// With UnlockedLevel 2, the locks on levels 0 to 2 are hidden.
		for (int i = 0; i <= PlayerPrefs.GetInt ("UnlockedLevel"); i++) 
		{
			UnlockImg [i].SetActive (false);
			temp = i;
		}
	}
	public void Back()
	{
		Application.LoadLevel ("MainMenu");
	}
	public void Level_Select(int levelNo)
	{
		if (levelNo <= PlayerPrefs.GetInt ("UnlockedLevel")) {
			// UI_Controller reads SelectedLevel when the match starts.
			PlayerPrefs.SetInt ("SelectedLevel", levelNo);
			Loading.SetActive (true);
			Application.LoadLevel ("GamePlay");
			Destroy (GameObject.FindGameObjectWithTag ("sound"));
		}
	}
}
