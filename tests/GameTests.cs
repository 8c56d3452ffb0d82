/*
 * Plays the game through Program's text commands, with one fresh game per test: the constructor
 * resets GameManager's statics, sends console output into a StringWriter and calls Program.Start,
 * which loads the main menu. Run feeds commands to Program.Command, and Match first goes from the
 * menu into a started match on level 0. The checks read active objects through Program.Find, along
 * with PlayerPrefs and the captured output. Parallel runs are switched off because the engine,
 * PlayerPrefs and GameManager keep their state in statics that every test shares.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of ../shared/jobs.md, played through the start's scenes and commands.</summary>
public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// GameManager's statics outlive a test, so they are reset before Start builds the next
		// game.
		GameManager.Score = GameManager.coinsInaMatch = 0;
		GameManager.GameRunning = GameManager.paused = false;
		GameManager.sound = true;
		GameManager.instance = null;
		// Output is redirected before Start, so everything printed from the first frame on is
		// captured.
		System.Console.SetOut(output);
		Program.Start();
	}

	/// <summary>
	/// Returns everything printed since the constructor, not only what these commands printed.
	/// </summary>
	string Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Command(command);
		return output.ToString();
	}

	string Match(params string[] commands)
	{
		// The level is passed as the int 0, and StartGame is clicked in the GamePlay scene that
		// the click before it reaches.
		Run("click MainMenu.Play", "click CarCustomization.LevelSelect", "click Level_Selection.Level_Select 0", "click GamePlay.StartGame");
		return Run(commands);
	}

	/// <summary>
	/// Find sees only objects active in the hierarchy, so a child under an inactive parent counts
	/// as not shown.
	/// </summary>
	static bool Shown(string name) => Program.Find(name) != null;

	/// <summary>
	/// Throws NullReferenceException when no active object has that name.
	/// </summary>
	static T Get<T>(string name) => Program.Find(name).GetComponent<T>();

	static string Label(string name) => Get<Text>(name).text;

	[Fact]
	public void MenuMusicIsKeptOnceAndCashShowsSavedCoins()
	{
		Run("click MainMenu.Play");
		Assert.NotNull(GameObject.FindGameObjectWithTag("sound"));
		Run("click CarCustomization.Back");
		// Returning to the menu must not leave a second "sound" object among the active ones.
		Assert.Single(Engine.Active(), g => g.tag == "sound");
		PlayerPrefs.SetInt("coins", 250);
		Run("wait 0.1");
		Assert.Equal("250", Label("Cash"));
	}

	[Fact]
	public void PlayShowsLoadingAndOpensTheGarage()
	{
		// Called directly rather than through Click, so no frame runs and Loading can be seen
		// before the next frame loads the garage.
		Object.FindObjectOfType<MainMenu>().Play();
		Assert.True(Shown("Loading"));
		Run("wait 0.1");
		Assert.Equal("VehicleSelection", Engine.sceneName);
	}

	[Fact]
	public void SoundButtonTogglesListenerSpriteAndSetting()
	{
		Run("click MainMenu.Sound");
		Assert.True(AudioListener.pause);
		Assert.False(GameManager.sound);
		Assert.Equal("Sound_Off", Get<Image>("Sound_Btn").overrideSprite.name);
		Run("click MainMenu.Sound");
		Assert.False(AudioListener.pause);
		Assert.True(GameManager.sound);
		Assert.Equal("Sound_On", Get<Image>("Sound_Btn").overrideSprite.name);
	}

	[Fact]
	public void ExitDialogueOpensWithAnAdClosesAndQuits()
	{
		Assert.Contains("interstitial", Run("key Escape"));
		Assert.True(Shown("ExitDialogue"));
		Run("key Escape");
		Assert.False(Shown("ExitDialogue"));
		Run("click MainMenu.Exit_Dialogue", "click MainMenu.Exit_No");
		Assert.False(Shown("ExitDialogue"));
		Run("key Escape");
		Assert.True(Shown("ExitDialogue"));
		Run("click MainMenu.Exit_Yes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void LinksOpenTheStoreAndTheSceneAddresses()
	{
		string said = Run("click MainMenu.Rate_Us", "click MainMenu.MoreGames", "click MainMenu.Facebook");
		Assert.Contains("open https://play.google.com/store/apps/details?id=" + Application.identifier, said);
		Assert.Contains("open " + Object.FindObjectOfType<MainMenu>().MoreGames_Link, said);
		Assert.Contains("open " + Object.FindObjectOfType<MainMenu>().FB_Link, said);
	}

	[Fact]
	public void RewardAsksForAnAdAndGrantsNothing()
	{
		Assert.Contains("rewarded", Run("click MainMenu.Reward"));
		Assert.Empty(Engine.Prefs);
	}

	[Fact]
	public void EleventhFreeCoinsClickGivesCoinsTheGarageShows()
	{
		// Ten clicks grant nothing, so Cash stays "0". The eleventh must grant 1000000, which is
		// read from the garage's Coin label.
		for (int i = 0; i < 10; i++)
			Run("click MainMenu.FreeCoins");
		Assert.Equal("0", Label("Cash"));
		Run("click MainMenu.FreeCoins", "click MainMenu.Play");
		Assert.Equal("1000000", Label("Coin"));
	}

	[Fact]
	public void GarageShowsSavedLevelsPartsAndCoinsAndTurns()
	{
		PlayerPrefs.SetInt("SpLevel", 2);
		PlayerPrefs.SetInt("AccLevel", 3);
		PlayerPrefs.SetInt("HnLevel", 5);
		PlayerPrefs.SetInt("Engine", 1);
		PlayerPrefs.SetInt("coins", 700);
		Run("click MainMenu.Play");
		Assert.Equal(new[] { "2", "3", "5", "700" }, new[] { "SpeedTxt", "AccelerationTxt", "HandlingTxt", "Coin" }.Select(Label));
		Assert.Equal(new[] { 55f, 63f, 96f }, new[] { "SpeedSlider", "AccelerationSlider", "HandlingSlider" }.Select(s => Get<Slider>(s).value));
		Assert.True(Shown("EnginePart"));
		Assert.False(Shown("FrontPart"));
		Run("click CarCustomization.Parts");
		Assert.False(Shown("EngineLock"));
		Assert.True(Shown("FrontLock"));
		float before = Get<Transform>("Turntable").eulerAngles.y;
		// "wait 1" is ten frames of 0.1 s, so the turntable, set to speed 20, should turn 20
		// degrees, compared to two decimal places.
		Run("wait 1");
		Assert.Equal(20, Get<Transform>("Turntable").eulerAngles.y - before, 2);
	}

	[Fact]
	public void UpgradeBuysBelowLevelFiveWithEnoughCoins()
	{
		PlayerPrefs.SetInt("coins", 1000);
		// With 1000 coins, Speed costs 500 and leaves 500, and Acceleration costs 500 and leaves
		// 0. Handling then finds too few coins and shows NoCoins.
		Run("click MainMenu.Play", "click CarCustomization.Unlock Speed");
		Assert.Equal("Price : 500", Label("PriceTxt"));
		Run("click CarCustomization.Buy");
		Assert.False(Shown("PriceDialogue"));
		Assert.Equal(1, PlayerPrefs.GetInt("SpLevel"));
		Assert.Equal(40, Get<Slider>("SpeedSlider").value);
		Run("click CarCustomization.Unlock Acceleration", "click CarCustomization.Buy");
		Assert.Equal(0, PlayerPrefs.GetInt("coins"));
		Assert.Equal("1", Label("AccelerationTxt"));
		Run("click CarCustomization.Unlock Handling", "click CarCustomization.Buy");
		Assert.True(Shown("NoCoins"));
		Assert.Equal(0, PlayerPrefs.GetInt("HnLevel"));
		Run("click CarCustomization.Unlock Handling", "click CarCustomization.NoBuy");
		Assert.False(Shown("PriceDialogue"));
		// At level 5 the upgrade is not offered. The garage is reloaded so it reads the changed
		// pref.
		PlayerPrefs.SetInt("SpLevel", 5);
		Run("click CarCustomization.Back", "click MainMenu.Play", "click CarCustomization.Unlock Speed");
		Assert.False(Shown("PriceDialogue"));
	}

	[Fact]
	public void PartIsPreviewedBoughtOnceAndUnlocked()
	{
		PlayerPrefs.SetInt("coins", 300);
		// Parts is clicked first because the Front button sits under PartsBar, which starts
		// inactive and so cannot be named in a click.
		Run("click MainMenu.Play", "click CarCustomization.Parts", "click CarCustomization.Unlock Front");
		Assert.True(Shown("FrontPart"));
		Assert.Equal("Price : 300", Label("PriceTxt"));
		Run("click CarCustomization.Buy");
		Assert.Equal(1, PlayerPrefs.GetInt("Front"));
		Assert.Equal(0, PlayerPrefs.GetInt("coins"));
		Assert.False(Shown("FrontLock"));
		Run("click CarCustomization.Unlock Front");
		Assert.False(Shown("PriceDialogue"));
		// Nos costs 1000 with 0 coins left, so NoCoins shows and its lock stays.
		Run("click CarCustomization.Unlock Nos", "click CarCustomization.Buy");
		Assert.True(Shown("NoCoins"));
		Assert.True(Shown("NosLockImg"));
	}

	[Fact]
	public void PartsButtonTogglesTheBars()
	{
		Run("click MainMenu.Play", "click CarCustomization.Parts");
		Assert.False(Shown("FrontBar"));
		Assert.True(Shown("PartsBar"));
		Run("click CarCustomization.Parts");
		Assert.True(Shown("FrontBar"));
		Assert.False(Shown("PartsBar"));
	}

	[Fact]
	public void GarageBackAndLevelSelectLoadTheirScenes()
	{
		Run("click MainMenu.Play", "click CarCustomization.Back");
		Assert.Equal("MainMenu", Engine.sceneName);
		Run("click MainMenu.Play", "click CarCustomization.LevelSelect");
		Assert.Equal("LevelSelection", Engine.sceneName);
	}

	[Fact]
	public void UnlockedLevelStartsAMatchAndStopsTheMusicLockedDoesNothing()
	{
		// With UnlockedLevel 2, level 3 is still locked, so clicking it leaves both the scene and
		// the music as they are.
		PlayerPrefs.SetInt("UnlockedLevel", 2);
		Run("click MainMenu.Play", "click CarCustomization.LevelSelect");
		Assert.False(Shown("Lock2"));
		Assert.True(Shown("Lock3"));
		Run("click Level_Selection.Level_Select 3");
		Assert.Equal("LevelSelection", Engine.sceneName);
		Assert.NotNull(GameObject.FindGameObjectWithTag("sound"));
		// Called directly so Loading can be checked before the next frame loads GamePlay, where
		// the music object no longer exists.
		Object.FindObjectOfType<Level_Selection>().Level_Select(2);
		Assert.True(Shown("Loading"));
		Run("wait 0.1");
		Assert.Equal("GamePlay", Engine.sceneName);
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedLevel"));
		Assert.Null(GameObject.FindGameObjectWithTag("sound"));
		Run("click UI_Controller.MainMenu", "click MainMenu.Play", "click CarCustomization.LevelSelect", "click Level_Selection.Back");
		Assert.Equal("MainMenu", Engine.sceneName);
	}

	[Fact]
	public void StartShowsTheUpgradedCarAndRunsTheMatch()
	{
		PlayerPrefs.SetInt("SpLevel", 3);
		PlayerPrefs.SetInt("HnLevel", 2);
		PlayerPrefs.SetInt("AccLevel", 5);
		PlayerPrefs.SetInt("Silencer", 1);
		Match();
		RCC_CarControllerV3 car = Get<RCC_CarControllerV3>("Car");
		Assert.Equal(new[] { 250f, 39, 2450, 3000 }, new[] { car.maxspeed, car.steerAngle, car.brakeTorque, car.engineTorque });
		Assert.True(Shown("Silencer"));
		Assert.False(Shown("Back"));
		Assert.Same(car.gameObject, Get<RCC_Camera>("Camera").target);
		Assert.Same(car.transform, Get<DriftManager>("DriftManager").raycastSpot);
		Assert.True(Shown("AllCoins"));
		Assert.False(Shown("ObjectiveDG"));
		// The 60 s timer drops one second over the ten frames of "wait 1".
		Assert.Equal("01 : 00", Label("Timer"));
		Run("wait 1");
		Assert.Equal("00 : 59", Label("Timer"));
	}

	[Fact]
	public void BeepsComeFasterAtLowerSpeed()
	{
		Match();
		// Each sample sets the speed and counts "beep" clips over 100 frames. The ranges leave
		// slack for where a beep falls against the 0.1 s frame steps.
		int Beeps(string kmh)
		{
			AudioSource audios = Get<AudioSource>("GamePlay");
			audios.played.Clear();
			Run("speed " + kmh, "wait 10");
			return audios.played.Count(c => c.name == "beep");
		}
		Assert.InRange(Beeps("60"), 4, 6);
		Assert.InRange(Beeps("40"), 9, 11);
		Assert.InRange(Beeps("20"), 18, 26);
	}

	[Fact]
	public void StallAfterMovingBlowsUpAndFailsTheLevel()
	{
		// Standing still from the start for 2 s does not fail the level. The test then drives,
		// scores 50 with a near miss and drops to 4 km/h; one frame later the car has blown up and
		// the 50 is saved as the high score.
		Match("wait 2");
		Assert.False(Shown("LevelFailedDG"));
		Assert.Equal(0, PlayerPrefs.GetInt("highscore"));
		Run("speed 30", "hit NearMiss", "speed 4", "wait 0.1");
		Assert.False(GameManager.GameRunning);
		Assert.Equal("black", Get<MeshRenderer>("Body").material.name);
		Assert.True(Get<ParticleSystem>("Bomb").isPlaying);
		Assert.NotNull(Get<Rigidbody>("Bumper"));
		Assert.Equal(50, PlayerPrefs.GetInt("highscore"));
		// The failed dialogue and an interstitial must appear 17 or 18 frames after the frame that
		// blew the car up, with the game paused from then on.
		Run("wait 1.6");
		Assert.False(Shown("LevelFailedDG"));
		Assert.Contains("interstitial", Run("wait 0.2"));
		Assert.True(Shown("LevelFailedDG"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void CrashIntoTrafficBlowsUpTheCar()
	{
		Match("speed 80", "hit TrafficCar");
		Assert.False(GameManager.GameRunning);
		Assert.Equal("black", Get<MeshRenderer>("Body").material.name);
		Assert.Contains(Get<AudioSource>("GamePlay").played, c => c.name == "bomb");
		Run("wait 2");
		Assert.True(Shown("LevelFailedDG"));
	}

	[Fact]
	public void NearMissScoresFiftyWithAPopup()
	{
		Match("speed 80", "hit NearMiss");
		Assert.Equal(50, GameManager.Score);
		Assert.True(Shown("Fifty"));
		Assert.Equal("SCORE : 50", Label("Score"));
		Assert.Equal("TOTAL SCORE :50", Label("TotalScore"));
	}

	[Fact]
	public void CoinAddsToSavedCoinsAndRespawns()
	{
		// "hit Coin" finds the first active Coin, the one under CoinSpawner0, so that spawner's
		// AudioSource plays once. The three coins drop to two and are back to three after the 5 s
		// respawnTime, which is 50 frames.
		Match("speed 80", "hit Coin");
		Assert.Equal(100, PlayerPrefs.GetInt("coins"));
		Assert.Equal("COINS COLLECTED : 100", Label("CoinsCollected"));
		Assert.True(Shown("Hundered"));
		Assert.Single(Get<AudioSource>("CoinSpawner0").played);
		Assert.Equal(2, Engine.Active().Count(g => g.name == "Coin"));
		Run("wait 5");
		Assert.Equal(3, Engine.Active().Count(g => g.name == "Coin"));
		Run("click UI_Controller.MainMenu", "click MainMenu.Play");
		Assert.Equal("100", Label("Coin"));
	}

	[Fact]
	public void PauseStopsAndResumesAndControlsResume()
	{
		// The pause sets timeScale to 0, which makes deltaTime 0, so the timer must not move over
		// 20 frames.
		Assert.Contains("interstitial", Match("key Escape"));
		Assert.True(Shown("PauseDG"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		string timer = Label("Timer");
		Run("wait 2");
		Assert.Equal(timer, Label("Timer"));
		Run("key Escape");
		Assert.False(Shown("PauseDG"));
		Assert.Equal(1, Time.timeScale);
		// Each control button, picked from a fresh pause, sets the mobile controller and resumes
		// the game.
		foreach (var (button, input) in new[] { ("Steering", RCC_Settings.MobileController.SteeringWheel), ("Buttons", RCC_Settings.MobileController.TouchScreen), ("Gyro", RCC_Settings.MobileController.Gyro) }) {
			Run("click UI_Controller.Pause", "click GamePlay." + button);
			Assert.Equal(input, RCC.mobileController);
			Assert.False(Shown("PauseDG"));
			Assert.False(AudioListener.pause);
		}
	}

	[Fact]
	public void LevelCompletesWhenTimeRunsOutAndUnlocksOnlyFromTheNewest()
	{
		// After 598 frames at 80 km/h the 60 s are not yet up; two more frames end the level and
		// unlock level 1.
		Match("speed 80", "wait 59.8");
		Assert.False(Shown("LevelCompleteDG"));
		Run("wait 0.2");
		Assert.True(Shown("LevelCompleteDG"));
		Assert.False(GameManager.GameRunning);
		Assert.Equal("00 : 00", Label("Timer"));
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
		Run("click UI_Controller.MainMenu", "click MainMenu.Play", "click CarCustomization.LevelSelect");
		Assert.False(Shown("Lock1"));
		// Replaying level 0 leaves UnlockedLevel at 1, and finishing level 1 raises it to 2. Level
		// 9, the last of Level0..Level9, shows the game-complete dialogue instead.
		Run("click Level_Selection.Level_Select 0", "click GamePlay.StartGame", "wait 60");
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
		Run("click UI_Controller.MainMenu", "click MainMenu.Play", "click CarCustomization.LevelSelect", "click Level_Selection.Level_Select 1", "click GamePlay.StartGame", "wait 60");
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
		PlayerPrefs.SetInt("UnlockedLevel", 9);
		PlayerPrefs.SetInt("SelectedLevel", 9);
		Run("click UI_Controller.Restart", "click GamePlay.StartGame", "wait 60");
		Assert.True(Shown("GameCompleteDG"));
		Assert.False(Shown("LevelCompleteDG"));
	}

	[Fact]
	public void DialogueButtonsRestartFreshLeaveWithAnAdAndRate()
	{
		// Restart rebuilds GamePlay, so the objective dialogue returns and the score starts at 0,
		// while the saved high score of 50 remains.
		Match("speed 80", "hit NearMiss", "hit TrafficCar", "wait 2", "click UI_Controller.Restart");
		Assert.Equal("GamePlay", Engine.sceneName);
		Assert.True(Shown("ObjectiveDG"));
		Run("click GamePlay.StartGame", "speed 80", "hit TrafficCar");
		Assert.Equal("SCORE : 0", Label("Score"));
		Assert.Equal(50, PlayerPrefs.GetInt("highscore"));
		Assert.Contains("open https://play.google.com/store/apps/details?id=" + Application.identifier, Run("click UI_Controller.RateUs"));
		Assert.Contains("AdMob interstitial", Run("click UI_Controller.MainMenu"));
		Assert.Equal("MainMenu", Engine.sceneName);
	}

	[Fact]
	public void PedestrianGoesLimpOnTouch()
	{
		Match("speed 80", "hit Pedestrian");
		Assert.False(Get<CapsuleCollider>("Pedestrian").enabled);
		Assert.False(Get<Animator>("Pedestrian").enabled);
	}

	[Fact]
	public void PopupsAreRemovedAndTheHudTextHidesAgain()
	{
		Match();
		GameObject message = Program.Find("Message");
		// The Fifty popup must last 48 frames and be gone at 50, and by then the message, given 3
		// s, is hidden too. Once shown again, the message stays through 29 frames and is gone
		// after 31.
		Run("speed 80", "hit NearMiss", "wait 4.8");
		Assert.True(Shown("Fifty"));
		Run("wait 0.2");
		Assert.False(Shown("Fifty"));
		Assert.False(Shown("Message"));
		message.SetActive(true);
		Run("wait 2.9");
		Assert.True(Shown("Message"));
		Run("wait 0.2");
		Assert.False(Shown("Message"));
	}
}
