/*
 * Builds the two scenes in code. Register records the vehicle type and registers BuildSplash and
 * BuildGame with Engine, so the type is fixed before scene 1 is built. The splash carries a
 * LoadingScreen and a Loader pointed at scene 1. BuildGame creates the managers, eleven levels,
 * ground, cameras, UI panels, HUD prefabs, three vehicle prefabs, minimap, parking area and timer,
 * and wires each component's fields to the objects it needs. BuildUI must run before the timer
 * setup, because the timer takes its label and star sprites from the "Game" panel that BuildUI
 * adds to panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's scenes, built in code: 0 is the splash, 1 the game with its levels, menus, HUD and
/// vehicles of one type.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Every panel made by Panel, in creation order; Program.Look lists the active ones.
	/// </summary>
	public static readonly List<GameObject> panels = new List<GameObject>();
	/// <summary>
	/// The GUI camera made in BuildGame, handed to TouchSteering.
	/// </summary>
	public static Camera guiCamera;
	/// <summary>
	/// UI Root; Panel parents to it and Button targets it by default, so it must be set before
	/// either runs.
	/// </summary>
	static GameObject ui;
	/// <summary>
	/// Set by Register and read by BuildGame, BuildLevels and the vehicle builders.
	/// </summary>
	static VehicleManager.VehicleTypes type;

	public static void Register(VehicleManager.VehicleTypes vehicleType) {
		type = vehicleType;
		Engine.RegisterScene(0, BuildSplash);
		Engine.RegisterScene(1, BuildGame);
	}

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		// SetParent with false keeps the local transform, so x, y, z are local to the parent; with
		// no parent they are world coordinates.
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
	/// <summary>
	/// cy raises the collider centre; the ground's height of 1 and cy of -0.5 put its top face at y
	/// = 0.
	/// </summary>
	static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false, float cy = 0) {
		BoxCollider b = Add<BoxCollider>(go);
		b.size = new Vector3(sx, sy, sz);
		b.center = new Vector3(0, cy, 0);
		b.isTrigger = trigger;
		return b;
	}

	static void BuildSplash() {
		GameObject splash = Obj("Splash");
		Add<LoadingScreen>(splash).splash = Add<GUITexture>(splash);
		Add<Loader>(splash);
		// Scene 1 is the game scene registered by Register.
		Loader.levelToLoad = 1;
	}

	static void BuildGame() {
		// Clearing first keeps a rebuild of scene 1 from listing panels of the previous build.
		panels.Clear();
		GameObject gm = Obj("GameManager");
		GameManager manager = Add<GameManager>(gm);
		MaxRangeBlocker range = Add<MaxRangeBlocker>(gm);
		range.maxRange = 300;
		manager.musicSound = new AudioClip();
		manager.winSound = new AudioClip();
		// Gives 11 values, 30, 40 … 130, as many as BuildLevels makes levels.
		manager.targetTimes = Enumerable.Range(0, 11).Select(i => 30f + 10f * i).ToArray();
		manager.levelsContainer = BuildLevels().transform;

		GameObject ground = Obj("Ground");
		Box(ground, 4000, 1, 4000, false, -0.5f);

		GameObject mainCamera = Obj("MainCamera", null, 0, 5, -10);
		// The MainCamera tag is what makes this camera Camera.main.
		mainCamera.tag = "MainCamera";
		Add<Camera>(mainCamera);
		Add<CamSmoothFollow>(mainCamera);

		GameObject guiCam = Obj("GUICamera", null, 0, 500, 0);
		guiCamera = Add<Camera>(guiCam);
		Obj("GUI", guiCam.transform);

		BuildUI();

		GameObject steering = Obj("TouchSteering");
		TouchSteering touch = Add<TouchSteering>(steering);
		touch.guiCamera = guiCamera;
		// Each tuple is child name, tag and screen x offset; gas sits at -0.08 and brake at -0.22,
		// turn buttons at 0.08 and 0.22.
		touch.gasBrakePrefab = Hud("GasBrake", Tuple.Create("GasPedal", "gasPedal", -0.08f), Tuple.Create("BrakePedal", "breakPedal", -0.22f));
		touch.steeringWheelPrefab = Hud("SteeringWheel");
		touch.steeringButtonsPrefab = Hud("SteeringButtons", Tuple.Create("TurnLeft", "turnLeft", 0.08f), Tuple.Create("TurnRight", "turnRight", 0.22f));

		GameObject vm = Obj("VehicleManager");
		VehicleManager vehicles = Add<VehicleManager>(vm);
		vehicles.vehicleType = type;
		GameObject prefab = type == VehicleManager.VehicleTypes.choppers ? Chopper() : type == VehicleManager.VehicleTypes.planes ? Plane() : null;
		// Choppers and planes reuse one prefab in all three slots. For cars the prefab is null, so
		// ?? calls Car(i) and builds three distinct cars.
		vehicles.vehiclePrefabs = Enumerable.Range(0, 3).Select(i => prefab ?? Car(i)).ToArray();

		GameObject map = Obj("Map");
		Map minimap = Add<Map>(map);
		minimap.checkpointPrefab = Engine.MakePrefab(Obj("MapCheckpoint"));
		minimap.parkingAreaPointer = Obj("ParkingMarker", map.transform).transform;
		minimap.playerPointer = Obj("PlayerMarker", map.transform).transform;
		minimap.myCamera = Obj("MapCamera", map.transform).transform;

		GameObject parking = Obj("ParkingArea");
		ParkingArea area = Add<ParkingArea>(parking);
		area.minimap = minimap;
		// The parking area measures from its own transform.
		area.parkingAreaCenter = parking.transform;

		Timer timer = Add<Timer>(Obj("Timer"));
		// First throws if BuildUI made no "Game" panel. Time and Star1–3 are found by name, so
		// renaming those children in BuildUI breaks this wiring.
		Transform hud = panels.First(p => p.name == "Game").transform.Find("Content");
		timer.timerMesh = hud.Find("Time").GetComponent<UILabel>();
		timer.star1 = hud.Find("Star1").GetComponent<UISprite>();
		timer.star2 = hud.Find("Star2").GetComponent<UISprite>();
		timer.star3 = hud.Find("Star3").GetComponent<UISprite>();

		GameObject photo = Obj("GameOverCamera");
		Add<Camera>(photo);
		Add<AudioSource>(photo);
		Add<GameOverCamera>(photo);

		Add<ShopController>(Obj("ShopController"));
		Add<AdsManager>(Obj("AdsManager"));
		Add<Skidmarks>(Obj("Skidmarks"));
		Add<UnityTracking>(Obj("UnityTracking"));
	}

	// ---------------------------------------------------------------- levels

	static GameObject BuildLevels() {
		GameObject levels = Obj("Levels");
		// Builds Level00 to Level10.
		for (int i = 0; i <= 10; i++) {
			GameObject level = Obj("Level" + i.ToString("00"), levels.transform);
			// Checkpoint count is 1 on level 0, then 2 on levels 1–3, 3 on 4–6, 4 on 7–9 and 5 on
			// level 10.
			int count = i == 0 ? 1 : 2 + (i - 1) / 3;
			// Spacing along z and flying height depend on the vehicle: planes 150 and 40, choppers
			// 40 and 15, cars 25 and 0.
			float step = type == VehicleManager.VehicleTypes.planes ? 150 : type == VehicleManager.VehicleTypes.choppers ? 40 : 25;
			float height = type == VehicleManager.VehicleTypes.planes ? 40 : type == VehicleManager.VehicleTypes.choppers ? 15 : 0;
			Obj("SpawnPoint", level.transform, 0, height, 0).tag = TagManager.spawnArea;
			GameObject checkpoints = Obj("Checkpoints", level.transform);
			for (int c = 1; c <= count; c++) {
				// From level 4 on, even-numbered checkpoints move 6 to the side, giving a zigzag.
				float x = i >= 4 && c % 2 == 0 ? 6 : 0;
				// Checkpoint c sits at z = step × c; for cars on level 5 that is 25, 50 and 75,
				// with x 0, 6, 0.
				GameObject cp = Obj("Checkpoint" + c.ToString("00"), checkpoints.transform, x, height, step * c);
				cp.tag = TagManager.checkpoint;
				// Cars get a low gate-shaped trigger raised by 1; flying vehicles get a 30 × 30
				// trigger centred on the point.
				if (type == VehicleManager.VehicleTypes.cars) Box(cp, 10, 4, 2, true, 1);
				else Box(cp, 30, 30, 4, true);
				Obj("Idle", cp.transform);
				Add<ParticleSystem>(Obj("Death", cp.transform));
			}
			// The parking spot lies one step past the last checkpoint, e.g. z = 100 for the
			// level-5 car example.
			GameObject spot = Obj("ParkingSpot", level.transform, 0, height, step * (count + 1));
			GroupSetup group = Add<GroupSetup>(spot);
			group.parkingTarget = true;
			group.projector = Obj("Projector", spot.transform);
			// The projector starts inactive.
			group.projector.SetActive(false);
			group.groupPivot = Obj("Pivot", spot.transform, 0, 0, 6).transform;
			spot.tag = TagManager.parkingArea;
			// The spot trigger is 3 × 40 × 5 for cars and 40 × 40 × 20 otherwise.
			Box(spot, type == VehicleManager.VehicleTypes.cars ? 3 : 40, 40, type == VehicleManager.VehicleTypes.cars ? 5 : 20, true);

			// Cars that leave the road meet an obstacle on the right, grass on the left, then water
			// and quicksand further out.
			Obstacle(Obj("Obstacle", level.transform, 14, 1.5f, 20), 4, 3, 4);
			GameObject grass = Obj("Grass", level.transform, -14, 0.5f, 20);
			// The grass is a solid box on the obstacle layer; touching it respawns the vehicle at
			// the spawn point.
			Obstacle(grass, 6, 1, 30).tag = "Grass";
			Add<CollisionRespawn>(grass).respawnType = CollisionRespawn.RespawnTypes.spawnPoint;
			GameObject water = Obj("Water", level.transform, 30, 0.5f, 20);
			water.tag = "WaterDestroyer";
			Box(water, 10, 1, 40, true);
			GameObject sand = Obj("QuickSand", level.transform, -30, 0.5f, 20);
			sand.tag = "QuickSand";
			sand.layer = 27;
			Box(sand, 10, 1, 40, true);
			if (type == VehicleManager.VehicleTypes.choppers)
				Add<ChopperLevelSetup>(level).parkingAreaType = i % 2 == 1 ? ParkingArea.ParkingAreaTypes.collider : ParkingArea.ParkingAreaTypes.passThrough;
			if (type == VehicleManager.VehicleTypes.planes) {
				PlaneLevelSetup setup = Add<PlaneLevelSetup>(level);
				// Planes use the reverse pattern from choppers: pass-through on odd levels, solid
				// on even.
				setup.parkingAreaType = i % 2 == 1 ? ParkingArea.ParkingAreaTypes.passThrough : ParkingArea.ParkingAreaTypes.collider;
				setup.planeStarThrotle = 20;
				setup.fuelTime = 40;
			}
		}
		return levels;
	}

	static GameObject Obstacle(GameObject go, float sx, float sy, float sz) {
		// Returns the object so the caller can tag it, as the grass does.
		go.layer = TagManager.obstacleLayer;
		Box(go, sx, sy, sz);
		return go;
	}

	// ---------------------------------------------------------------- vehicles

	static AudioSource Sound(GameObject go) {
		// Every sound gets its own new clip.
		AudioSource a = Add<AudioSource>(go);
		a.clip = new AudioClip();
		return a;
	}

	static GameObject Car(int index) {
		GameObject car = Engine.MakePrefab(Obj("Car" + index));
		car.layer = 18;
		Rigidbody body = Add<Rigidbody>(car);
		body.mass = 1000;
		// The body box is raised by 1 so it sits above the wheels, whose centres are at y = 0.4.
		Box(car, 2, 1, 4.2f, false, 1);
		CarControl control = Add<CarControl>(car);
		control.engineSound = Sound(car);
		control.crashSound = Sound(car);
		control.ForwardWheelFriction = new CarWheel.CarFrictionCurve();
		// Forward friction keeps the curve's defaults; only sideways slip limits are set.
		control.SidewaysWheelFriction = new CarWheel.CarFrictionCurve { peakSlip = 5, maxSlip = 10 };
		control.mudParticle = Obj("Mud", car.transform);
		control.CenterOfMass = Obj("CenterOfMass", car.transform, 0, 0.6f, 0).transform;
		CarCameras cameras = Add<CarCameras>(car);
		// Each car index views from a little farther and higher: index 0 uses 8 and 3.5, index 2
		// uses 10 and 4.5.
		cameras.viewDistance = 8 + index;
		cameras.viewHeight = 3.5f + 0.5f * index;
		Obj("Front", car.transform, 0, 1.3f, 2.2f);
		Add<MeshRenderer>(Obj("Body", car.transform, 0, 1, 0));
		CarWheel[] wheels = new CarWheel[4];
		string[] names = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };
		for (int w = 0; w < 4; w++) {
			// Even w is on the left (-0.9) and w below 2 is at the front (+1.4), so the positions
			// follow the names array: FL, FR, RL, RR.
			GameObject wheel = Obj(names[w], car.transform, w % 2 == 0 ? -0.9f : 0.9f, 0.4f, w < 2 ? 1.4f : -1.4f);
			WheelCollider collider = Add<WheelCollider>(wheel);
			collider.radius = 0.4f;
			collider.suspensionDistance = 0.2f;
			wheels[w] = Add<CarWheel>(wheel);
			Add<MeshRenderer>(wheel);
		}
		// Index order matches names, so each control field gets its own corner.
		control.WheelFL = wheels[0];
		control.WheelFR = wheels[1];
		control.WheelRL = wheels[2];
		control.WheelRR = wheels[3];
		control.AntiRollFront = AntiRoll(car, "AntiRollFront", wheels[0], wheels[1]);
		control.AntiRollRear = AntiRoll(car, "AntiRollRear", wheels[2], wheels[3]);
		return car;
	}

	static CarAntiRollBar AntiRoll(GameObject car, string name, CarWheel left, CarWheel right) {
		// The bar links the WheelColliders of the wheel pair it is given.
		CarAntiRollBar bar = Add<CarAntiRollBar>(Obj(name, car.transform));
		bar.WheelL = left.GetComponent<WheelCollider>();
		bar.WheelR = right.GetComponent<WheelCollider>();
		return bar;
	}

	static GameObject Explosion() {
		// Each call builds a new prefab, so the chopper and the plane each get their own
		// explosion.
		GameObject explosion = Engine.MakePrefab(Obj("Explosion"));
		Sound(explosion);
		Add<ParticleSystem>(explosion);
		return explosion;
	}

	static GameObject Chopper() {
		GameObject chopper = Engine.MakePrefab(Obj("Chopper"));
		Add<Rigidbody>(chopper).drag = 1;
		Box(chopper, 3, 3, 8);
		ChopperControl control = Add<ChopperControl>(chopper);
		control.engineSound = Sound(chopper);
		control.mainRotor = Obj("MainRotor", chopper.transform, 0, 1.6f, 0);
		control.tailRotor = Obj("TailRotor", chopper.transform, 0, 1, -4);
		// Both curves fall across 0 to 1: turning from 30 to 20, strafing from 20 to 10.
		control.turnMultiplier = new AnimationCurve(new Keyframe(0, 30), new Keyframe(1, 20));
		control.strafeMultiplier = new AnimationCurve(new Keyframe(0, 20), new Keyframe(1, 10));
		control.explosionPrefab = Explosion();
		Add<ChopperCamera>(chopper);
		Obj("Front", chopper.transform, 0, 0, 4);
		Add<MeshRenderer>(chopper);
		return chopper;
	}

	static GameObject Plane() {
		GameObject plane = Engine.MakePrefab(Obj("Plane"));
		Add<Rigidbody>(plane);
		Box(plane, 10, 2, 8);
		PlaneControl control = Add<PlaneControl>(plane);
		control.engineSound = Sound(plane);
		// Throttle ranges from 5 to 30 and starts at 20, the same value PlaneLevelSetup sets per
		// level.
		control.minThrotle = 5;
		control.maxThrotle = 30;
		control.startThrotle = 20;
		control.propellers = new[] { Obj("Propeller", plane.transform, 0, 0, 4).transform };
		control.engineParticles = new ParticleSystem[0];
		control.explosionPrefab = Explosion();
		// The wreck prefab holds one child "Part" with its own Rigidbody.
		control.destroyedPrefab = Engine.MakePrefab(Obj("Wreck"));
		Add<Rigidbody>(Obj("Part", control.destroyedPrefab.transform));
		Add<PlaneCamera>(plane);
		Obj("Front", plane.transform, 0, 0.5f, 4.5f);
		Add<MeshRenderer>(plane);
		return plane;
	}

	// ---------------------------------------------------------------- HUD

	/// <summary>A HUD prefab whose children (name, tag, x offset) are screen-aligned buttons; with none, the root is the wheel.</summary>
	static GameObject Hud(string name, params Tuple<string, string, float>[] children) {
		GameObject root = Engine.MakePrefab(Obj(name));
		// With no children the root itself becomes the untagged element at (0.2, 0.3), sized 0.1.
		if (children.Length == 0) HudElement(root, "", 0.2f, 0.3f, 0.1f);
		for (int i = 0; i < children.Length; i++) {
			GameObject child = Obj(children[i].Item1, root.transform);
			// Children all sit at y = 0.15 with size 0.06, differing only in x.
			HudElement(child, children[i].Item2, children[i].Item3, 0.15f, 0.06f);
			// Only the steering buttons get TurnButtons: the first child turns left, the second
			// right.
			if (name == "SteeringButtons")
				Add<TurnButtons>(child).turnDirection = i == 0 ? TurnButtons.TurnDirections.left : TurnButtons.TurnDirections.right;
		}
		return root;
	}

	static void HudElement(GameObject go, string tag, float x, float y, float size) {
		// An empty tag leaves the object's default tag.
		if (tag != "") go.tag = tag;
		HudElementController element = Add<HudElementController>(go);
		element.IsScreenAligned = true;
		element.ScreenPositionOffset = new Vector3(x, y, 0);
		element.ZdistanceOffset = 0.5f;
		// The collider is square on screen and thin in depth.
		Box(go, size, size, 0.05f);
	}

	// ---------------------------------------------------------------- menus

	static GameObject Panel(string name, bool active = true, PanelAnimation.AnimationDirections direction = PanelAnimation.AnimationDirections.left) {
		// Needs ui set by BuildUI. Each panel gets a PanelAnimation and an empty "Content" child,
		// which PathOf and Content rely on; deactivating the panel also hides that child.
		GameObject panel = Obj(name, ui.transform);
		Add<PanelAnimation>(panel).animationDirection = direction;
		Obj("Content", panel.transform);
		panel.SetActive(active);
		panels.Add(panel);
		return panel;
	}
	static Transform Content(GameObject panel) { return panel.transform.Find("Content"); }
	static GameObject Button(Transform parent, string name, string function, GameObject target = null) {
		GameObject button = Obj(name, parent);
		UIButtonMessage message = Add<UIButtonMessage>(button);
		// Without an explicit target, the message goes to UI Root, which carries the
		// GUIController.
		message.target = target ?? ui;
		message.functionName = function;
		return button;
	}
	static UILabel Label(Transform parent, string name, string text = "") {
		UILabel label = Add<UILabel>(Obj(name, parent));
		label.text = text;
		return label;
	}
	static UISprite Sprite(Transform parent, string name, string sprite) {
		UISprite s = Add<UISprite>(Obj(name, parent));
		s.spriteName = sprite;
		return s;
	}
	static T Pressable<T>(Transform parent, string name) where T : MonoBehaviour {
		// Every such object also gets a UIPlaySound alongside the T component.
		GameObject go = Obj(name, parent);
		Add<UIPlaySound>(go);
		return Add<T>(go);
	}
	static void Shop(Transform parent, string name, PluginsConfiguration.ShopItems product) {
		Add<ShopButtons>(Obj(name, parent)).product = product;
	}

	static void BuildUI() {
		// ui must exist before the first Panel or Button call below.
		ui = Obj("UI Root");
		Add<UIRoot>(ui);
		GUIController gui = Add<GUIController>(ui);

		gui.panelChooseRide = Panel("ChooseRide");
		Transform c = Content(gui.panelChooseRide);
		// Makes Car0–Car2, each with its carIndex, a Stars label and a Lock sprite.
		for (int i = 0; i < 3; i++) {
			SelectCarButton car = Pressable<SelectCarButton>(c, "Car" + i);
			car.carIndex = i;
			car.stars = Label(car.transform, "Stars");
			Sprite(car.transform, "Lock", "Lock");
		}
		Button(c, "Settings", "EnterSettings");
		Button(c, "Shop", "EnterShop");
		Button(c, "MoreGames", "ShowMoreGames");

		gui.panelChooseMode = Panel("ChooseMode");

		gui.panelFirstSteering = Panel("FirstSteering");
		SteeringButtons(Content(gui.panelFirstSteering));
		Button(Content(gui.panelFirstSteering), "Next", "EnterLevels");

		gui.panelLevels = Panel("Levels");
		c = Content(gui.panelLevels);
		foreach (GameManager.GameModes mode in Enum.GetValues(typeof(GameManager.GameModes))) {
			// The name capitalises the mode's first letter, e.g. normal becomes "ModeNormal".
			// Every mode other than normal gets a LockMode sprite.
			SelectModeButton button = Pressable<SelectModeButton>(c, "Mode" + char.ToUpper(mode.ToString()[0]) + mode.ToString().Substring(1));
			button.mode = mode;
			if (mode != GameManager.GameModes.normal) Add<LockMode>(Sprite(button.transform, "Lock", "Lock").gameObject).mode = mode;
		}
		GameObject grid = Obj("Grid", c);
		gui.levelGrid = grid.transform;
		// Eleven level buttons Level00–Level10 all call SelectLevel. Each has a Number label and
		// an Info child holding a score label, a lock and Star1–Star3.
		for (int i = 0; i <= 10; i++) {
			GameObject level = Button(grid.transform, "Level" + i.ToString("00"), "SelectLevel");
			Label(level.transform, "Number", i.ToString());
			GameObject info = Obj("Info", level.transform);
			Label(info.transform, "Label - score", "0");
			Sprite(info.transform, "Lock", "Lock");
			GameObject stars = Obj("Stars", info.transform);
			for (int s = 1; s <= 3; s++) Sprite(stars.transform, "Star" + s, "Star");
		}
		Button(c, "Back", "BackFromLevels");
		Button(c, "LevelsSettings", "EnterSettings");
		Button(c, "LevelsShop", "EnterShop");
		Shop(c, "Ultimate", PluginsConfiguration.ShopItems.modeAll);
		// The lock is attached under the "Ultimate" object that Shop has just created.
		Add<UltimateLock>(Sprite(c.Find("Ultimate"), "Lock", "Lock").gameObject);

		gui.panelSettings = Panel("Settings");
		c = Content(gui.panelSettings);
		SteeringButtons(c);
		SettingsButton(c, "Music", SettingsButtons.SettingsButtonTypes.music);
		SettingsButton(c, "Effects", SettingsButtons.SettingsButtonTypes.sfx);
		UISprite right = SettingsButton(c, "RightHand", SettingsButtons.SettingsButtonTypes.rightHanded);
		UISprite left = SettingsButton(c, "LeftHand", SettingsButtons.SettingsButtonTypes.leftHanded);
		// SettingsButton first sets empty twin lists; these two lines overwrite them so each hand
		// option holds the other's sprite.
		c.Find("RightHand").GetComponent<SettingsButtons>().twinButtonsSprites = new[] { left };
		c.Find("LeftHand").GetComponent<SettingsButtons>().twinButtonsSprites = new[] { right };
		Button(c, "SensitivityUp", "SensitivityUp");
		Button(c, "SensitivityDown", "SensitivityDown");
		GameObject sensitivity = Obj("Sensitivity", c);
		// Ten sensitivity bars, named Bar01 to Bar10.
		gui.sensitivityGrid = Enumerable.Range(1, 10).Select(i => Sprite(sensitivity.transform, "Bar" + i.ToString("00"), "Bar")).ToArray();
		Button(c, "SettingsBack", "LeaveSettings");

		gui.panelShop = Panel("Shop");
		c = Content(gui.panelShop);
		Shop(c, "BuyInvincible", PluginsConfiguration.ShopItems.modeBaby);
		Shop(c, "BuyFun", PluginsConfiguration.ShopItems.modeFun);
		Shop(c, "BuyKids", PluginsConfiguration.ShopItems.modeKids);
		Shop(c, "BuyUltimate", PluginsConfiguration.ShopItems.modeAll);
		Shop(c, "RemoveAds", PluginsConfiguration.ShopItems.removeAds);
		Shop(c, "BuyProtection", PluginsConfiguration.ShopItems.protection);
		Shop(c, "UnlockLevels", PluginsConfiguration.ShopItems.unlockLevel);
		Shop(c, "UnlockVehicles", PluginsConfiguration.ShopItems.unlockCar);
		Shop(c, "UnlimitedProtection", PluginsConfiguration.ShopItems.unlimitedProtection);
		Button(c, "Restore", "RestorePruchases");
		Button(c, "ShopBack", "LeaveShop");

		gui.panelGame = Panel("Game");
		c = Content(gui.panelGame);
		Button(c, "Pause", "Pause");
		string[] cams = { "CamLeft", "CamRight", "CamTop", "CamFront", "CamAuto" };
		// Each camera button gets the enum value equal to its index in cams.
		for (int i = 0; i < cams.Length; i++) Add<CameraButtons>(Obj(cams[i], c)).button = (CameraButtons.CameraButtonTypes)i;
		gui.checkpointAmount = Label(c, "Checkpoints", "00/00");
		// The Time label and the star sprites are found by these names in BuildGame for the Timer.
		Label(c, "Time", "00:00 SEC");
		for (int s = 1; s <= 3; s++) Sprite(c, "Star" + s, "Star");
		gui.smallLevel = Label(c, "Level");
		gui.bigLevel = Label(Obj("LevelBanner", c).transform, "BigLevel");
		gui.checkpointTimer = Obj("CheckpointTimer", c);
		gui.checkpointTimerAmount = Sprite(gui.checkpointTimer.transform, "Amount", "Clock");
		gui.progressBar = Obj("ParkingBar", c);
		gui.progressBarValue = Sprite(gui.progressBar.transform, "Accuracy", "Bar");
		gui.parkingAcc = Label(gui.progressBar.transform, "AccuracyLabel");
		gui.parkingEngineWarning = Label(gui.progressBar.transform, "EngineWarning", "STOP THE ENGINE");
		gui.parkingSpeedLabel = Label(gui.progressBar.transform, "Speed");

		gui.panelPause = Panel("Pause");
		c = Content(gui.panelPause);
		Button(c, "Resume", "Resume");
		Button(c, "Help", "OpenHelp");
		Button(c, "PauseRetry", "Retry");
		Button(c, "PauseLevels", "EnterLevels");
		Button(c, "PauseSettings", "EnterSettings");
		Button(c, "PauseMenu", "LoadMainMenu");

		gui.panelsHelp = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// The three help pages start inactive.
			gui.panelsHelp[i] = Panel("Help" + (i + 1), false);
			c = Content(gui.panelsHelp[i]);
			Label(c, "Page", "Help page " + (i + 1));
			Button(c, "HelpNext", "HelpNextPage");
			Button(c, "HelpPrevious", "HelpPreviousPage");
			Button(c, "HelpClose", "CloseHelp");
		}

		gui.panelSummary = Panel("Summary");
		c = Content(gui.panelSummary);
		gui.summaryLevel = Label(c, "Mission");
		gui.summaryScore = Label(c, "Score");
		gui.summaryTime = Label(c, "YourTime");
		gui.summaryBestTime = Label(c, "BestTime");
		gui.summaryTargetTime = Label(c, "TargetTime");
		gui.summaryStars = Enumerable.Range(1, 3).Select(s => Sprite(c, "SummaryStar" + s, "Star")).ToArray();
		// An empty array rather than null.
		gui.worldRanks = new UILabel[0];
		Button(c, "SummaryNext", "NextLevel");
		Button(c, "SummaryRetry", "Retry");
		Button(c, "SummaryLevels", "EnterLevels");
		Button(c, "SummaryMenu", "LoadMainMenu");

		gui.panelSummaryPhotos = Panel("SummaryPhotos");
		// Makes Frame1–Frame3, each holding a "Photo" MeshRenderer.
		gui.summaryPhotos = Enumerable.Range(1, 3).Select(p => (Renderer)Add<MeshRenderer>(Obj("Photo", Obj("Frame" + p, Content(gui.panelSummaryPhotos)).transform))).ToArray();

		gui.panelSummaryFailed = Panel("SummaryFailed");
		c = Content(gui.panelSummaryFailed);
		gui.summaryFailedLevel = Label(c, "FailedMission");
		gui.summaryFailedBestTime = Label(c, "FailedBestTime");
		gui.summaryFailedTargetTime = Label(c, "FailedTargetTime");
		Button(c, "FailedRetry", "Retry");
		Button(c, "FailedLevels", "EnterLevels");
		Button(c, "FailedMenu", "LoadMainMenu");

		gui.panelContinue = Panel("Continue");
		c = Content(gui.panelContinue);
		gui.protectionsFromGameModeLabel = Label(c, "Protections");
		Button(c, "UseContinue", "UseContinue");
		Button(c, "CancelContinue", "CancelContinue");

		gui.panelBuyContinue = Panel("BuyContinue");
		c = Content(gui.panelBuyContinue);
		Shop(c, "BuyContinueProtection", PluginsConfiguration.ShopItems.protection);
		Button(c, "BuyContinueClose", "CloseBuyProtections");

		gui.panelUnlockLevel = Panel("UnlockLevel");
		c = Content(gui.panelUnlockLevel);
		Shop(c, "UnlockLevelBuy", PluginsConfiguration.ShopItems.unlockLevel);
		Button(c, "UnlockLevelClose", "CloseUnlockLevel");

		gui.panelAdNotAvailable = Panel("AdNotAvailable");
		Button(Content(gui.panelAdNotAvailable), "AdNotAvailableClose", "CloseVideoNotAvailable");

		gui.panelVideoUnlockLevels = Panel("VideoUnlockLevels");
		c = Content(gui.panelVideoUnlockLevels);
		gui.levelsToUnlock = Label(c, "LevelToUnlock");
		Button(c, "WatchVideo", "PlayVideo");
		Shop(c, "VideoUnlockLevelsBuy", PluginsConfiguration.ShopItems.unlockLevel);
		Button(c, "VideoUnlockLevelsClose", "CloseVideoPanels");

		gui.panelVideoUnlockCars = Panel("VideoUnlockCars");
		c = Content(gui.panelVideoUnlockCars);
		Button(c, "WatchCarVideo", "PlayVideo");
		Button(c, "VideoUnlockCarsClose", "CloseVideoPanels");

		gui.panelVideoAddProtection = Panel("VideoAddProtection");
		c = Content(gui.panelVideoAddProtection);
		Button(c, "WatchProtectionVideo", "PlayVideo");
		Shop(c, "OfferProtection", PluginsConfiguration.ShopItems.protection);
		Shop(c, "OfferUnlimited", PluginsConfiguration.ShopItems.unlimitedProtection);
		Button(c, "VideoAddProtectionClose", "CloseVideoPanels");
		GameObject clock = Obj("Clock", c);
		Add<CrashTimer>(clock);
		// Creates Count5 down to Count1 in that order.
		for (int s = 5; s >= 1; s--) Label(clock.transform, "Count" + s, s.ToString());

		gui.panelTutorial = Panel("Tutorial");
		TutorialController tutorial = Add<TutorialController>(gui.panelTutorial);
		c = Content(gui.panelTutorial);
		// Each hint's OK button sends its named method to the tutorial object instead of UI Root.
		tutorial.tutorialWelcome = Hint(c, "Welcome", "Drive through the checkpoints, then park in the marked spot.", "ShowCheckpoint", tutorial);
		tutorial.tutorialCheckpoint = Hint(c, "CheckpointHint", "Checkpoints show one at a time; take them in order.", "ShowParking", tutorial);
		tutorial.tutorialParking = Hint(c, "ParkingHint", "After the last checkpoint, stop straight in the spot.", "ShowStart", tutorial);
		tutorial.tutorialStart = Hint(c, "StartHint", "Gas on the right, steer on the left. Go!", "CloseStart", tutorial);
		tutorial.tutorialParkingStart = Hint(c, "ParkingStartHint", "Now park in the marked spot.", "CloseParkingStart", tutorial);
		tutorial.tutorialEnd = Hint(c, "TutorialEnd", "Tutorial complete!", "EndTutorial", tutorial);

		// MoreGames, ShopPaid and VideoAddProtectionPaid start inactive, as do the help pages; all
		// other panels start active.
		gui.panelMoreGames = Panel("MoreGames", false);
		Button(Content(gui.panelMoreGames), "MoreGamesClose", "CloseMoreGames");
		gui.panelShopPaid = Panel("ShopPaid", false);
		gui.panelVideoAddProtectionPaid = Panel("VideoAddProtectionPaid", false);
	}

	static GameObject Hint(Transform parent, string name, string text, string next, TutorialController tutorial) {
		// The label is named name + "Text" and the button name + "Ok".
		GameObject hint = Obj(name, parent);
		Label(hint.transform, name + "Text", text);
		Button(hint.transform, name + "Ok", next, tutorial.gameObject);
		return hint;
	}

	static UISprite SettingsButton(Transform parent, string name, SettingsButtons.SettingsButtonTypes type) {
		// Returns the "On" sprite so callers can link twin buttons; the twin list starts empty.
		SettingsButtons button = Add<SettingsButtons>(Obj(name, parent));
		button.button = type;
		button.buttonSprite = Sprite(button.transform, name + "On", "Check");
		button.twinButtonsSprites = new UISprite[0];
		return button.buttonSprite;
	}

	static void SteeringButtons(Transform parent) {
		// Used in both the FirstSteering and Settings panels, where PathOf gives each copy just
		// "Wheel", "Buttons" or "Tilt". Named therefore cannot tell the copies apart by path and
		// takes the first match, pressable ones first.
		UISprite wheel = SettingsButton(parent, "Wheel", SettingsButtons.SettingsButtonTypes.wheel);
		UISprite buttons = SettingsButton(parent, "Buttons", SettingsButtons.SettingsButtonTypes.buttons);
		UISprite tilt = SettingsButton(parent, "Tilt", SettingsButtons.SettingsButtonTypes.tilt);
		// Each steering choice holds the sprites of the other two.
		parent.Find("Wheel").GetComponent<SettingsButtons>().twinButtonsSprites = new[] { buttons, tilt };
		parent.Find("Buttons").GetComponent<SettingsButtons>().twinButtonsSprites = new[] { wheel, tilt };
		parent.Find("Tilt").GetComponent<SettingsButtons>().twinButtonsSprites = new[] { wheel, buttons };
	}
}
