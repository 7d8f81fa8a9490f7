// Does the Unity editor's part: builds the game scene from the real components of src/ with the
// references that their fields name, as build index 0, and plays the touch screen and the stick.
// Placeholders (sounds, meshes, materials) are blank.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ControlFreak2;
using Kirnu;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All members are static; build() refills panels, labels and bars on each load for screen() to
/// read, and player is set only by build(), so stick and screen need start() to have run first.
/// </summary>
public static class scene {
	public static readonly List<GameObject> panels = new List<GameObject>();
	public static readonly List<TextMeshProUGUI> labels = new List<TextMeshProUGUI>();
	public static readonly List<Image> bars = new List<Image>();
	static Transform player;

	/// <summary>Registers the builder as build index 0 and loads it, as the game's launch does.</summary>
	public static void start() {
		// The builder has to be registered under index 0 before LoadScene(0) asks for that build
		// index.
		Engine.scenes[0] = build;
		SceneManager.LoadScene(0);
	}

	static GameObject make(string name, Transform parent = null, bool active = true) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Panels start inactive unless asked otherwise, and screen() names only panels that are active
	/// in the hierarchy, so a panel under an inactive parent is not listed either.
	/// </summary>
	static GameObject panel(string name, Transform parent, bool active = false) {
		var g = make(name, parent, active);
		panels.Add(g);
		return g;
	}

	static TextMeshProUGUI label(string name, Transform parent, string text = "0") {
		var l = make(name, parent).AddComponent<TextMeshProUGUI>();
		l.text = text;
		labels.Add(l);
		return l;
	}

	static Image bar(string name, Transform parent, float fill) {
		var b = make(name, parent).AddComponent<Image>();
		b.fillAmount = fill;
		bars.Add(b);
		return b;
	}

	/// <summary>A settings button with its on (child 0) and off (child 1) icons.</summary>
	static GameObject toggle(string name, Transform parent) {
		var t = make(name, parent);
		make("on", t.transform, false);
		make("off", t.transform);
		return t;
	}

	/// <summary>
	/// An effect is built inactive, so its TimedDespawner gets no Start or Update while it stays
	/// that way.
	/// </summary>
	static Transform effect(string name) {
		var fx = make(name, null, false);
		fx.AddComponent<TimedDespawner>();
		return fx.transform;
	}

	/// <summary>
	/// The holder sits at its parent's position, and each point gets the world position (x, 0, z)
	/// at build time; with the camera at (0, 40, -30), the point (-60, 60) lands 60 left, 40 below
	/// and 90 ahead of it, and from then on moves with it.
	/// </summary>
	static Transform points(string name, Transform parent, params (float x, float z)[] at) {
		var holder = make(name, parent).transform;
		foreach (var (x, z) in at) {
			make("point", holder).transform.position = new Vector3(x, 0, z);
		}
		return holder;
	}

	static void build() {
		panels.Clear();
		labels.Clear();
		bars.Clear();
		var clip = new AudioClip();
		// Every sound slot gets the same blank clip; clips(7), for example, is an array of seven
		// references to it.
		AudioClip[] clips(int count) => Enumerable.Repeat(clip, count).ToArray();

		var music = make("music");
		music.AddComponent<bgmusic>();
		for (int i = 0; i < 4; i++) {
			music.AddComponent<AudioSource>();
		}

		// The car: child 0 the skins, 1 its lights, 2 the damage, 3 the fever trigger.
		var car = make("Player");
		car.tag = "Player";
		player = car.transform;
		var movement = car.AddComponent<playerMovement>();
		movement.speed = 15;
		var stick = car.AddComponent<SingleJoystickPlayerController>();
		// The controller turns the car itself in joystick mode; it starts disabled, and the swipe
		// button is the one built as selected further down.
		stick.rotationObject = player;
		stick.enabled = false;
		// Radii decide contact: the car and a cop, both radius 2, touch once their centres are 4
		// apart or less, and the fever trigger (15) reaches a cop at 17.
		car.AddComponent<Collider>().radius = 2;
		var skins = make("skins", player);
		for (int i = 0; i < 2; i++) {
			var material = make("skin" + i, skins.transform, false).AddComponent<MeshRenderer>().material;
			material.SetFloat("_Alpha", 1);
			material.SetFloat("_MainTexPower", 1);
		}
		make("lights", player);
		var damage = make("damage", player);
		make("smoke", damage.transform, false);
		make("fire", damage.transform, false);
		var trigger = make("fever", player);
		trigger.AddComponent<Collider>().radius = 15;
		var fever = trigger.AddComponent<fever>();

		var steering = make("steering").AddComponent<BasicJoystick>();
		steering.smoothness = 5;
		steering.target = make("steeringTarget").transform;
		// In swipe mode playerMovement copies the steering object's rotation onto the car on every
		// running frame, so the steering object is what turns it.
		movement.basicJoystickScript = steering;

		var cam = make("camera");
		cam.transform.position = new Vector3(0, 40, -30);
		cam.AddComponent<Camera>();
		cam.AddComponent<cameraFollow>().target = player;
		var bloom = cam.AddComponent<MarvelousBloom>();
		bloom.intensity = 0.5f;

		var ground = make("ground");
		ground.AddComponent<uvScroll>().mr = ground.AddComponent<MeshRenderer>();
		var lamps = make("lamps");
		lamps.AddComponent<MeshRenderer>();
		lamps.AddComponent<colorChanger>().colors = new[] { Color.magenta, Color.white };

		// Prefabs: inactive objects that PoolBoss copies.
		var coinPrefab = make("coin", null, false);
		var coin = coinPrefab.AddComponent<coin>();
		coin.coinFx = effect("coinFx");
		coin.coinSfx = clip;
		coinPrefab.AddComponent<Collider>().radius = 1.5f;
		coinPrefab.AddComponent<SimpleRotator>().speed = 90;

		var copPrefab = make("cop", null, false);
		copPrefab.tag = "Enemy";
		var cop = copPrefab.AddComponent<enemy>();
		cop.minSpeed = 17;
		cop.maxSpeed = 24;
		cop.health = 5;
		cop.score = 10;
		cop.hitFx = effect("hitFx");
		cop.explosionFx = effect("explosionFx");
		copPrefab.AddComponent<Rigidbody>();
		copPrefab.AddComponent<Collider>().radius = 2;
		var copDamage = make("damage", copPrefab.transform);
		make("smoke", copDamage.transform, false);
		make("fire", copDamage.transform, false);
		cop.sireLights = new[] { make("red", copPrefab.transform), make("blue", copPrefab.transform) };
		cop.tireTrails = new[] { make("tires", copPrefab.transform).AddComponent<TrailRenderer>() };

		// The manager; its spawner wakes when the game starts. Spawn points follow the camera.
		var manager = make("manager");
		manager.tag = "manager";
		var game = manager.AddComponent<gameManager>();
		var spawner = manager.AddComponent<spawner>();
		spawner.enabled = false;
		// One AudioSource on the manager is shared by gameManager, spawner and fever, so all their
		// sounds go through it.
		game._speaker = spawner._speaker = fever._speaker = manager.AddComponent<AudioSource>();
		spawner.copPrefab = copPrefab.transform;
		spawner.coinPrefab = coinPrefab.transform;
		spawner.maxCops = 4;
		spawner.maxCoins = 3;
		spawner.coinsPooled = 6;
		spawner.copSpawnSfx = clips(7);
		// Four cop points lie at the corners around the camera, and six coin points form a column
		// ahead of it, from z 40 to 140, alternating left and right.
		spawner.spawnPoints = points("spawnPoints", cam.transform, (-60, 60), (60, 60), (-60, -40), (60, -40));
		spawner.coinSpawnPoints = points("coinSpawnPoints", cam.transform, (0, 40), (-12, 60), (12, 80), (-20, 100), (20, 120), (0, 140));
		game._cam = cam.transform;
		game.player = car;
		game.feverScript = fever;
		game.reviveSfx = game.gameStartSfx = game.highscoreSfx = clip;

		fever.fillSpeed = 0.3f;
		fever.bloomScript = bloom;
		fever.gameManagerScript = game;
		fever.feverSfx = clips(2);
		fever.gridMat = ground.GetComponent<MeshRenderer>();
		fever.feverGridColor = Color.magenta;

		var canvas = make("canvas");
		var ui = canvas.AddComponent<menu>();
		ui.gameManagerScript = game;
		ui.basicJoystickScript = steering;
		ui.btnSfx = clips(3);
		// The best-score label hangs on the canvas rather than on a panel, so it is listed
		// whichever panel is showing.
		game.highScoreLabel = label("best", canvas.transform);

		// Only the menu panel is built active, so the first screen lists just menu among the
		// panels.
		var menuPanel = ui.menuPanel = panel("menu", canvas.transform, true);
		menuPanel.AddComponent<Image>();
		var menuCoins = label("coins", menuPanel.transform);
		var challenges = make("challenges").AddComponent<challengeManager>();
		challenges.gameManagerScript = game;
		game.challengeManagerScript = challenges;
		challenges.sfx = clip;
		challenges.numberText = label("challenge", menuPanel.transform, "Challenge 1");
		challenges.desc = label("task", menuPanel.transform, "");
		challenges.bar = bar("challenge", menuPanel.transform, 0);
		challenges.skip = panel("skip", menuPanel.transform);

		var settings = ui.settingPanel = panel("settings", canvas.transform);
		ui.soundBtn = toggle("sound", settings.transform);
		ui.musicBtn = toggle("music", settings.transform);
		ui.hapticBtn = toggle("haptic", settings.transform);
		ui.controlBtn = make("control", settings.transform);
		foreach (var (mode, swipe) in new[] { ("swipe", true), ("joystick", false) }) {
			var button = make(mode, ui.controlBtn.transform);
			button.AddComponent<Button>().interactable = swipe;
			make("icon", button.transform);
			make("selected", button.transform, swipe);
		}

		// The touch panel is one object shared by menu and gameManager; its swipe hint starts
		// shown and its stick hint hidden.
		var touch = ui.cfPanel = game.cfPanel = panel("touch", canvas.transform);
		ui.gameControlVisuals = new[] { make("swipeHint", touch.transform), make("stickHint", touch.transform, false) };
		game.joystickController = new[] { panel("stick", touch.transform) };

		var play = ui.gamePanel = game.gamePanel = panel("game", canvas.transform);
		game.gameScoreLabel = label("score", play.transform);
		var gameCoins = label("coins", play.transform);
		// There are three pips, and giveDamage shrinks the pip at the new health index: the first
		// hit, 3 to 2, takes pip 2, and screen() stops counting a pip once its x scale is 0.99 or
		// less.
		movement.hpMeter = make("hp", play.transform).transform;
		for (int i = 0; i < 3; i++) {
			make("pip", movement.hpMeter);
		}
		fever.barImage = bar("fever", play.transform, 0);
		fever.rangeCircle = make("range", play.transform).AddComponent<Image>();
		game.feverLabel = label("fever", play.transform, "FEVER");
		var multiplier = label("multiplier", game.feverLabel.transform, "X1");
		// All three start fully transparent, so screen() leaves the fever and multiplier labels
		// out until their alpha rises above zero.
		fever.rangeCircle.color = game.feverLabel.color = multiplier.color = new Color(1, 1, 1, 0);

		var revive = ui.revivePanel = game.revivePanel = panel("revive", canvas.transform);
		game.reviveBar = bar("revive", revive.transform, 1);
		game.reviveVideo = panel("reviveVideo", revive.transform);
		game.reviveDone = panel("reviveDone", revive.transform);

		var over = ui.gameoverPanel = game.gameoverPanel = panel("gameOver", canvas.transform);
		game.goScoreLabel = label("finalScore", over.transform);
		panel("coinGift", over.transform);
		game.scoreLabel = new[] { game.gameScoreLabel, game.goScoreLabel };
		game.coinLabel = new[] { menuCoins, gameCoins };

		challenges.notificationPopup = panel("challengeDone", canvas.transform);
		challenges.challengeSkippedPopup = panel("challengeSkipped", canvas.transform);
		challenges.fx = panel("challengeFx", canvas.transform);
		fever.feverOverlay = panel("feverOverlay", canvas.transform);
	}

	/// <summary>A button press: calls a public method of the scene's component, with an int or an
	/// object's name as its argument.</summary>
	public static void tap(string button, string argument) {
		// The button is written as component.method; a name without a dot throws on name[1], and
		// the exception surfaces as the command loop's "cannot" message.
		var name = button.Split('.');
		// Only a component on an object that is active in the hierarchy counts, and the first in
		// object order is taken; if none matches, First throws.
		var component = Engine.objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).First(c => c.GetType().Name == name[0] && c.gameObject.activeInHierarchy);
		var method = component.GetType().GetMethod(name[1]);
		var parameters = method.GetParameters();
		// With no parameters no argument is passed; an int parameter parses the argument, and any
		// other type gets the first object with that name, so a missing argument or name throws.
		object value = parameters.Length == 0 ? null
			: parameters[0].ParameterType == typeof(int) ? int.Parse(argument)
			: Engine.objects.First(g => g.name == argument);
		// Invoke wraps what the method throws in a TargetInvocationException, which is why the
		// command loop prints the inner exception's message.
		method.Invoke(component, value == null ? null : new[] { value });
	}

	/// <summary>The touch screen: press, drag by (dx, dy) pixels over ten frames, release.</summary>
	public static void swipe(float dx, float dy) {
		// The pointer goes down before the first frame and up only after the last; swipe 100 0
		// moves it through x 200, 210 … 300 over eleven frames, then runs one released frame.
		CF2Input.pressed = true;
		for (int i = 0; i <= 10; i++) {
			CF2Input.mousePosition = new Vector3(200 + dx * i / 10, 400 + dy * i / 10, 0);
			Engine.frame();
		}
		CF2Input.pressed = false;
		Engine.frame();
	}

	/// <summary>The on-screen stick's direction; (0, 0) lets go.</summary>
	public static void stick(float x, float y) => player.GetComponent<SingleJoystickPlayerController>().input = new Vector2(x, y);

	public static string screen() {
		var hp = player.GetComponent<playerMovement>().hpMeter;
		// The heading is measured in the x-z plane, clockwise from +z: forward (1, 0, 0) gives 90,
		// (-1, 0, 0) gives -90 + 360 = 270, and the modulo turns 360 back into 0.
		var heading = (Mathf.Atan2(player.forward.x, player.forward.z) * Mathf.Rad2Deg + 360) % 360;
		return string.Join("\n",
			"panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)),
			"labels: " + string.Join(", ", labels.Where(l => l.gameObject.activeInHierarchy && l.color.a > 0).Select(l => l.name + " \"" + l.text + "\"")),
			"bars: " + string.Join(", ", bars.Where(b => b.gameObject.activeInHierarchy).Select(b => b.name + " " + b.fillAmount.ToString("0.00", CultureInfo.InvariantCulture))),
			string.Format(CultureInfo.InvariantCulture, "hp {0}, cops {1}, coins {2}, player at {3} heading {4:0}",
				Enumerable.Range(0, hp.childCount).Count(i => hp.GetChild(i).localScale.x > 0.99f),
				PoolBoss.PoolItemInfoByName("cop").SpawnedClones.Count, PoolBoss.PoolItemInfoByName("coin").SpawnedClones.Count, player.position, heading));
	}
}
