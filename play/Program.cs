// The start: does the host's part of the engine. It builds the game's four scenes in code from the
// real classes of src/ (blank placeholders for the art), then plays them from typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Runs until Application.Quit sets Engine.quit, input ends, or a line reads "quit" once
	/// trimmed; every other line is handled as one command.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Command(line);
	}

	/// <summary>Registers the scenes and prefabs, loads "MainMenu" and runs its first frame.</summary>
	public static void Start()
	{
		// Clears whatever an earlier Start left behind, so the registrations below begin with
		// empty dictionaries. The tests call Start once per test.
		Engine.Reset();
		// The music object leaves the scene list at once, so it lives only as a template that the
		// menu is given. Its "sound" tag is what FindGameObjectWithTag looks for.
		GameObject music = Prefab("MM_Sound", "sound");
		music.AddComponent<Sound>();
		music.AddComponent<AudioSource>().clip = new AudioClip { name = "menu music" };
		GameObject coinPrefab = Prefab("Coin");
		// A trigger collider makes Hit send OnTriggerEnter to the car and the coin instead of
		// OnCollisionEnter.
		coinPrefab.AddComponent<BoxCollider>().isTrigger = true;
		coinPrefab.AddComponent<coin>().cash = 100;
		// Each popup is stored under its own name in Engine.resources, which is where
		// Resources.Load looks. Engine.Prefab also takes the Popup child out of the scene list.
		foreach (string name in new[] { "Fifty", "Hundered" }) {
			GameObject popup = Obj(name);
			Obj("Popup", popup.transform).AddComponent<DestroyChunks>();
			Engine.resources[name] = Engine.Prefab(popup);
		}

		// Each scene is a builder that Engine.Load runs after removing the roots that were not
		// kept, so every load, a restart included, builds new objects. The captured music and coin
		// templates survive loads because they are not in the scene list.
		Engine.scenes["MainMenu"] = () => {
			Obj("GameManager").AddComponent<GameManager>();
			Obj("AdCalls").AddComponent<AdCalls>();
			Transform ui = Obj("Menu").transform;
			MainMenu menu = ui.gameObject.AddComponent<MainMenu>();
			menu.ExitDialogue = Obj("ExitDialogue", ui, active: false);
			menu.Loading = Obj("Loading", ui, active: false);
			menu.Sound_Btn = Obj("Sound_Btn", ui).AddComponent<Image>();
			menu.Sound_On = new Sprite { name = "Sound_On" };
			menu.Sound_Off = new Sprite { name = "Sound_Off" };
			menu.Cash = Label("Cash", ui);
			menu.MoreGames_Link = "https://example.com/more-games";
			menu.FB_Link = "https://example.com/facebook";
			menu.MM_Sound = music;
		};

		Engine.scenes["VehicleSelection"] = () => {
			Transform ui = Obj("Garage").transform;
			CarCustomization shop = ui.gameObject.AddComponent<CarCustomization>();
			Transform car = Obj("Turntable").transform;
			car.gameObject.AddComponent<CarCameraAnim>().speed = 20;
			shop.FrontBar = Obj("FrontBar", ui);
			// Objects made inactive here are skipped by Find, Show and Update until the code being
			// played activates them.
			shop.PartsBar = Obj("PartsBar", ui, active: false);
			// The button names double as click arguments, as in "click CarCustomization.Unlock
			// Front": Click turns the word into that object's Button. Find sees only active
			// objects, so a parts button can be named only after PartsBar is shown.
			foreach (string name in new[] { "Speed", "Acceleration", "Handling" })
				Obj(name, shop.FrontBar.transform).AddComponent<Button>();
			foreach (string name in new[] { "Nos", "Front", "Back", "Silencer", "Engine" })
				Obj(name, shop.PartsBar.transform).AddComponent<Button>();
			shop.Speed = Obj("SpeedSlider", shop.FrontBar.transform).AddComponent<Slider>();
			shop.Acceleration = Obj("AccelerationSlider", shop.FrontBar.transform).AddComponent<Slider>();
			shop.Handling = Obj("HandlingSlider", shop.FrontBar.transform).AddComponent<Slider>();
			shop.SpeedTxt = Label("SpeedTxt", shop.FrontBar.transform);
			shop.AccelerationTxt = Label("AccelerationTxt", shop.FrontBar.transform);
			shop.HandlingTxt = Label("HandlingTxt", shop.FrontBar.transform);
			shop.NosLockImg = Obj("NosLockImg", shop.PartsBar.transform);
			shop.FrontLock = Obj("FrontLock", shop.PartsBar.transform);
			shop.BackLock = Obj("BackLock", shop.PartsBar.transform);
			shop.SilencerLock = Obj("SilencerLock", shop.PartsBar.transform);
			shop.EngineLock = Obj("EngineLock", shop.PartsBar.transform);
			shop.Coin = Label("Coin", ui);
			shop.PriceDialogue = Obj("PriceDialogue", ui, active: false);
			shop.PriceTxt = Label("PriceTxt", shop.PriceDialogue.transform);
			shop.NoCoins = Obj("NoCoins", ui, active: false);
			shop.Front = Obj("FrontPart", car, active: false);
			shop.Backs = Obj("BackPart", car, active: false);
			shop.Silencer = Obj("SilencerPart", car, active: false);
			shop.Engine = Obj("EnginePart", car, active: false);
			shop.SpeedPrice = shop.AccelerationPrice = shop.HandlingPrice = 500;
			shop.NosPrice = 1000;
			shop.FrontPrice = shop.BackPrice = 300;
			shop.SilencerPrice = 200;
			shop.EnginePrice = 800;
		};

		Engine.scenes["LevelSelection"] = () => {
			Transform ui = Obj("Levels").transform;
			Level_Selection levels = ui.gameObject.AddComponent<Level_Selection>();
			// Ten locks and ten buttons, Lock0..Lock9 and Level0..Level9, in index order.
			levels.UnlockImg = Enumerable.Range(0, 10).Select(i => Obj("Lock" + i, ui)).ToArray();
			levels.Buttons = Enumerable.Range(0, 10).Select(i => Obj("Level" + i, ui)).ToArray();
			foreach (GameObject button in levels.Buttons)
				button.AddComponent<Button>();
			levels.Loading = Obj("Loading", ui, active: false);
		};

		Engine.scenes["GamePlay"] = () => {
			Obj("AdCalls").AddComponent<AdCalls>();
			Obj("Camera").AddComponent<RCC_Camera>();
			Obj("DriftManager").AddComponent<DriftManager>();
			// The car starts inactive, so until something activates it Car() finds no controller
			// and "speed" and "hit" are answered as unknown.
			GameObject car = Obj("Car", tag: "Player", active: false);
			RCC_CarControllerV3 controller = car.AddComponent<RCC_CarControllerV3>();
			car.AddComponent<Rigidbody>();
			car.AddComponent<BoxCollider>();
			car.AddComponent<CarCollision>();
			GameObject chassis = Obj("Chassis", car.transform);
			chassis.AddComponent<RCC_Chassis>();
			Obj("Wheel", Obj("Bumper", chassis.transform).transform);
			// The third argument of Obj is the tag, so Body is tagged "body" and Bomb
			// "bombparticles".
			Obj("Body", car.transform, "body").AddComponent<MeshRenderer>().material = new Material { name = "paint" };
			Obj("Bomb", car.transform, "bombparticles").AddComponent<ParticleSystem>();

			GamePlay game = Obj("GamePlay").AddComponent<GamePlay>();
			game.Player = new[] { car };
			game.audios = game.gameObject.AddComponent<AudioSource>();
			game.audios.clip = new AudioClip { name = "beep" };
			game.BombSound = new AudioClip { name = "bomb" };
			game.blackMaterial = new Material { name = "black" };
			game.AllCoins = Obj("AllCoins", active: false);
			// Instantiate registers a root copy of the coin template with fresh Awake and Start
			// flags. Setting its parent then moves it under its spawner, so each of the three
			// spawners starts with one coin.
			for (int i = 0; i < 3; i++) {
				GameObject spawner = Obj("CoinSpawner" + i, game.AllCoins.transform);
				spawner.AddComponent<AudioSource>().clip = new AudioClip { name = "coin" };
				CoinsRespawn respawn = spawner.AddComponent<CoinsRespawn>();
				respawn.respawnTime = 5;
				respawn.CoinPrefab = coinPrefab;
				((GameObject)UnityEngine.Object.Instantiate(coinPrefab)).transform.parent = spawner.transform;
			}

			Customization_GP parts = Obj("Customization").AddComponent<Customization_GP>();
			parts.Car = controller;
			parts.Silencer = Obj("Silencer", car.transform, active: false);
			parts.Back = Obj("Back", car.transform, active: false);
			parts.Front = Obj("Front", car.transform, active: false);
			parts.Engine = Obj("Engine", car.transform, active: false);

			Obj("TrafficCar", tag: "TrafficCar").AddComponent<BoxCollider>();
			Obj("NearMiss", tag: "nearmiss").AddComponent<BoxCollider>().isTrigger = true;
			GameObject pedestrian = Obj("Pedestrian");
			pedestrian.AddComponent<Ragdoll>();
			pedestrian.AddComponent<CapsuleCollider>().isTrigger = true;
			pedestrian.AddComponent<Animator>();

			Transform ui = Obj("HUD").transform;
			UI_Controller hud = ui.gameObject.AddComponent<UI_Controller>();
			hud.Cash = Label("Cash", ui);
			hud.Timer = Label("Timer", ui);
			hud.CoinsCollected = Label("CoinsCollected", ui);
			hud.Score = Label("Score", ui);
			hud.HighScore = Label("HighScore", ui);
			hud.TotalScore = Label("TotalScore", ui);
			hud.ObjectiveDG = Obj("ObjectiveDG", ui);
			hud.LevelCompleteDG = Obj("LevelCompleteDG", ui, active: false);
			hud.GameCompleteDG = Obj("GameCompleteDG", ui, active: false);
			hud.LevelFailedDG = Obj("LevelFailedDG", ui, active: false);
			hud.TimeOverDG = Obj("TimeOverDG", ui, active: false);
			hud.PauseDG = Obj("PauseDG", ui, active: false);
			Text message = Label("Message", ui);
			message.text = "Keep moving or the bomb goes off!";
			message.gameObject.AddComponent<deactivetext>().deactiveTime = 3;
		};

		// This first frame runs the menu's Awake, Start and Update before any command is read.
		Engine.Load("MainMenu");
		Frame();
	}

	/// <summary>Runs one typed command; an unknown command or name prints one line that says so.</summary>
	public static void Command(string line)
	{
		// RemoveEmptyEntries lets extra spaces pass. An empty line gives the verb "" and falls
		// through to the unknown message.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		string arg = words.Length > 1 ? words[1] : "";
		// Looked up before dispatch; it is null outside GamePlay or while the car is inactive.
		RCC_CarControllerV3 car = Car();
		// An argument such as "CarCustomization.Unlock" splits at the dots into a type and a
		// method. A third word becomes the method's argument.
		if (verb == "click" && words.Length is 2 or 3 && arg.Contains('.'))
			Click(arg.Split('.')[0], arg.Split('.')[1], words.Length == 3 ? words[2] : null);
		else if (verb == "key" && Enum.TryParse(arg, out KeyCode key)) {
			// Engine.Frame clears pressed at its end, so Input.GetKeyDown sees the key during this
			// one frame only.
			Engine.pressed = key;
			Frame();
		} else if (verb == "wait" && float.TryParse(arg, out float seconds)) {
			// Time passes in frames of 0.1 s, rounded to even: "wait 1" runs 10 frames, "wait
			// 0.25" runs Math.Round(2.5) = 2, and "wait 0.04" runs none.
			for (int i = 0; i < Math.Round(seconds * 10); i++)
				Frame();
		} else if (verb == "speed" && float.TryParse(arg, out float kmh) && car != null)
			car.speed = kmh;
		else if (verb == "hit" && Find(arg) is GameObject other && car != null)
			Hit(car.gameObject, other);
		else if (verb == "show")
			Show();
		else
			Console.WriteLine("unknown command or name: " + line);
	}

	/// <summary>The active scene object of that name, or null.</summary>
	public static GameObject Find(string name)
	{
		// Objects are searched in creation order, so when several share a name, such as the three
		// coins, the earliest active one is returned.
		return Engine.Active().FirstOrDefault(g => g.name == name);
	}

	/// <summary>
	/// When a frame ends by loading a scene, a second frame runs so that the new scene's Awake,
	/// Start and first Update happen before the next command. A load asked for during that second
	/// frame waits for the next frame.
	/// </summary>
	static void Frame()
	{
		if (Engine.Frame(0.1f))
			Engine.Frame(0.1f);
	}

	static RCC_CarControllerV3 Car()
	{
		return UnityEngine.Object.FindObjectOfType<RCC_CarControllerV3>();
	}

	/// <summary>What a UI button does: calls the public METHOD of the active TYPE component, then runs a frame.</summary>
	static void Click(string type, string method, string arg)
	{
		// value is an int when the word parses as one, else the Button on the active object of
		// that name, else null. A null value fails the parameter check below, so a missing name is
		// reported as an unknown button.
		Component target = Engine.Components().FirstOrDefault(c => c.GetType().Name == type);
		object value = arg == null ? null : int.TryParse(arg, out int number) ? number : Find(arg)?.GetComponent<Button>();
		System.Reflection.MethodInfo m = target?.GetType().GetMethod(method);
		System.Reflection.ParameterInfo[] parameters = m?.GetParameters();
		// Without an argument the method must take no parameters. With one, it must take exactly
		// one parameter whose type accepts the value, so "Level_Select 3" needs an int parameter
		// and "Unlock Speed" a Button parameter.
		if (m == null || (arg == null ? parameters.Length != 0 : parameters.Length != 1 || !parameters[0].ParameterType.IsInstanceOfType(value))) {
			Console.WriteLine("unknown button: " + type + "." + method + " " + arg);
			return;
		}
		m.Invoke(target, arg == null ? null : new[] { value });
		Frame();
	}

	/// <summary>Reports a contact as the physics engine does: triggers when either collider is one, else a collision.</summary>
	static void Hit(GameObject car, GameObject other)
	{
		// GetComponent<Collider> also finds BoxCollider and CapsuleCollider, the types the scenes
		// add.
		Collider a = car.GetComponent<Collider>(), b = other.GetComponent<Collider>();
		if (a == null || b == null || !a.enabled || !b.enabled)
			Console.WriteLine("no contact with " + other.name);
		else if (a.isTrigger || b.isTrigger) {
			car.SendMessage("OnTriggerEnter", b);
			other.SendMessage("OnTriggerEnter", a);
		} else {
			car.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
			other.SendMessage("OnCollisionEnter", new Collision { gameObject = car });
		}
		Frame();
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.sceneName);
		foreach (GameObject root in Engine.Roots())
			Show(root.transform, "  ");
		Console.WriteLine("timeScale " + Time.timeScale + ", AudioListener.pause " + AudioListener.pause);
		foreach (var pref in Engine.Prefs)
			Console.WriteLine("PlayerPrefs " + pref.Key + " = " + pref.Value);
	}

	/// <summary>
	/// An inactive object hides its whole subtree. A Text shows its text; otherwise a Slider shows
	/// its value.
	/// </summary>
	static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeSelf)
			return;
		string value = t.GetComponent<Text>()?.text ?? t.GetComponent<Slider>()?.value.ToString();
		Console.WriteLine(indent + t.gameObject.name + (value == null ? "" : ": " + value));
		foreach (Transform child in t.children)
			Show(child, indent + "  ");
	}

	/// <summary>
	/// Setting parent through Transform also adds the object to the parent's child list, which
	/// Show, Clone and Remove walk.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, string tag = "Untagged", bool active = true)
	{
		GameObject g = new GameObject(name) { tag = tag, activeSelf = active };
		g.transform.parent = parent;
		return g;
	}

	static GameObject Prefab(string name, string tag = "Untagged")
	{
		return Engine.Prefab(Obj(name, tag: tag));
	}

	static Text Label(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<Text>();
	}
}
