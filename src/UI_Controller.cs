/*
 * Runs a match's HUD and dialogues: the 60 second timer, coin and score labels, and the complete,
 * failed and pause screens. Other scripts reach it through instance, which is set in Start. The
 * timer runs on a private copy of GameRunning, taken by UpdateVariables when GamePlay.StartGame
 * runs. When the timer runs out, LevelCompleted is called; when the car blasts, LevelFailed is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Controller : MonoBehaviour {
	public static UI_Controller instance;
	public Text Cash,Timer,CoinsCollected,Score,HighScore,TotalScore;
	private int SelectedLevels;
	private float totaltime;
	private bool gamerunning;
	public GameObject LevelCompleteDG,GameCompleteDG, LevelFailedDG,TimeOverDG,PauseDG,ObjectiveDG;
    AdCalls AdCall;
    // Use this for initialization
    void Start ()
	{
        AdCall = FindObjectOfType<AdCalls>();
        // Resets the run's coin count and score whenever a match scene starts.
        GameManager.coinsInaMatch = 0;
        GameManager.Score = 0;
        SelectedLevels = PlayerPrefs.GetInt ("SelectedLevel");
        totaltime = 60;
		Cash.text = GameManager.coinsInaMatch.ToString ();
		instance = this;
	}
	public void Cash_Update()
	{
		Cash.text = GameManager.coinsInaMatch.ToString ();
        CoinsCollected.text = "COINS COLLECTED : " + GameManager.coinsInaMatch;
		Score.text = "SCORE : " + GameManager.Score;
		TotalScore.text = "TOTAL SCORE :" + (GameManager.coinsInaMatch + GameManager.Score);
		HighScore.text = "HIGH SCORE :" + PlayerPrefs.GetInt ("highscore");
	}
	public void UpdateVariables()
	{
		gamerunning = GameManager.GameRunning;
	}
	void Update()
	{
		// gamerunning stays false until UpdateVariables copies GameManager.GameRunning, so the
		// countdown waits for StartGame.
		if (gamerunning)
		{
			totaltime -= Time.deltaTime;
			UpdateTimer (Mathf.Max (totaltime, 0));
			if (totaltime <= 0)
			{
				gamerunning = GameManager.GameRunning = false;
				LevelCompleted ();
			}
		}
	}
	void UpdateTimer(float secs)
	{
		// Seconds are rounded, so 59.6 gives 60, which is carried into the minutes and shows as
		// "01 : 00".
		int Minutes = Mathf.FloorToInt(secs / 60f);
		int Seconds = Mathf.RoundToInt(secs % 60f);
		if(Seconds == 60)
		{
			Seconds = 0;
			Minutes+= 1;
		}
		Timer.text = Minutes.ToString("00") + " : " +Seconds.ToString("00");
	}
		public void LevelCompleted()
		{
				// The last level is index 9; completing it shows the game complete dialogue instead.
				if (SelectedLevels < 9) {
					// Only beating the highest unlocked level unlocks the next one; replaying an
					// earlier level does not advance progress.
					if (SelectedLevels == PlayerPrefs.GetInt ("UnlockedLevel")) {
						PlayerPrefs.SetInt ("UnlockedLevel", PlayerPrefs.GetInt ("UnlockedLevel") + 1);
					}
					LevelCompleteDG.SetActive (true);
				} else {
					GameCompleteDG.SetActive (true);
			}

		}
	public IEnumerator LevelFailed(float duration)
	{
		// WaitForSeconds uses scaled time, so the wait runs while timeScale is still 1, before
		// this method sets it to 0.
		yield return new WaitForSeconds(duration);
        AdCall.UnityInterstitial();
        GameManager.GameRunning = false;
		gamerunning = false;
		LevelFailedDG.SetActive (true);
		Time.timeScale =0;
		AudioListener.pause = true;
	}
	public  void Pause()
	{
        AdCall.AdmobInterstitial();
        Time.timeScale = 0;
		AudioListener.pause = true;
		PauseDG.SetActive (true);
		GameManager.paused = true;
	}
	public void Start_Game()
	{
		Time.timeScale = 1;
		ObjectiveDG.SetActive (false);
	}
	public void Resume()
	{
				Time.timeScale = 1;
				// Audio resumes only when sound is on, so a muted game stays muted after a pause.
				if (GameManager.sound) {
					AudioListener.pause = false;
				}
				GameManager.paused = false;
				PauseDG.SetActive (false);
	}
	public void Restart()
	{
		if (GameManager.sound) {
			AudioListener.pause = false;
		}
        SceneManager.LoadScene("GamePlay");
	}
	public void MainMenu()
	{
		Time.timeScale = 1;
		if (GameManager.sound) {
			AudioListener.pause = false;
		}
        AdCall.AdmobInterstitial();
        SceneManager.LoadScene("MainMenu");
	}
	public void RateUs()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id="+Application.identifier);
	}
}
