// The scene, built in code as the scene file would be: blank placeholder art (meshes, clips,
// textures) and plain Inspector values that let every script run.
using UnityEngine;

public partial class Scene {
	/// <summary>
	/// Layer numbers are named in Build. GroundController aims its tap ray only at the Touch layer,
	/// so the ground and piece geometry take taps, while Abism and Pit on the Ground layer do not.
	/// </summary>
	const int Touch = 8, Ground = 9, MeshLayer = 10;

	public SceneController sc;
	public GUIController guiC;
	public Mover mover;
	public EasyJoystick move, altitude;
	public Camera cam;
	public GameObject statue, scroll, randomRock, water, music;
	public GameObject[] panels;

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, int layer = 0) {
		GameObject g = new GameObject(name) { layer = layer };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// centerY lifts the box; passing y/2 puts its bottom face at the object's origin.
	/// </summary>
	static BoxCollider Box(GameObject g, float x, float y, float z, float centerY = 0f, bool trigger = false) {
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		box.center = new Vector3(0f, centerY, 0f);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Named by index, so Meshes("low", 2) gives low0 and low1.
	/// </summary>
	static Mesh[] Meshes(string name, int n) {
		Mesh[] meshes = new Mesh[n];
		for (int i = 0; i < n; i++)
			meshes[i] = new Mesh { name = name + i };
		return meshes;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>
	/// Builds a piece prefab. The root holds the tag, PieceController and a trigger box. Its
	/// Geometry child on the Touch layer is what a tap ray hits, so GroundController finds the
	/// controller on the hit's parent. Types below 3 get a mesh collider and a centred trigger;
	/// others get boxes raised by y/2, so Tower (2, 3, 2) is centred 1.5 up. Host.Prefab then takes
	/// the tree out of the scene, leaving only copies to update.
	/// </summary>
	static PieceController Piece(string name, string tag, int type, float x, float y, float z) {
		GameObject root = Make(name);
		root.tag = tag;
		PieceController pc = root.AddComponent<PieceController>();
		pc.type = type;
		Box(root, x, y, z, type < 3 ? 0f : y / 2f, true);
		GameObject geometry = Make("Geometry", root.transform, 0f, 0f, 0f, Touch);
		geometry.AddComponent<Renderer>();
		if (type < 3) {
			geometry.AddComponent<MeshFilter>();
			geometry.AddComponent<MeshCollider>();
		} else {
			Box(geometry, x, y, z, y / 2f);
		}
		pc.geometry = geometry.transform;
		Host.Prefab(root);
		return pc;
	}

	/// <summary>
	/// The texture comes first because setting isSelected writes its alpha, 0.5 for false.
	/// </summary>
	ButtonParameters Button(string name, GameObject menu, bool isColour, int colour, int type) {
		GameObject g = Make(name, menu.transform);
		g.AddComponent<UITexture>();
		ButtonParameters b = g.AddComponent<ButtonParameters>();
		b.isColour = isColour;
		b.colour = colour;
		b.type = type;
		b.sc = sc;
		b.isSelected = false;
		return b;
	}

	public static Scene Build() {
		// Reset clears any earlier scene and stops the host running. No Awake or OnEnable reaches
		// these scripts until the first Host.Frame, so the wiring below may be done in any order.
		Host.Reset();
		LayerMask.layers[Touch] = "Touch";
		LayerMask.layers[Ground] = "Ground";
		LayerMask.layers[MeshLayer] = "Mesh";
		Scene s = new Scene();

		GameObject uiRoot = Make("UI Root");
		UIPanel ui = uiRoot.AddComponent<UIPanel>();
		ui.width = 800f;
		ui.height = 480f;
		GameObject white = Make("WhiteScreen", uiRoot.transform);
		white.AddComponent<Renderer>();
		UITexture whiteTexture = white.AddComponent<UITexture>();
		whiteTexture.alpha = 0f;
		GameObject alpha = Make("AlphaScreen", uiRoot.transform);
		alpha.AddComponent<Renderer>();
		GameObject gui = Make("GUI", uiRoot.transform);
		GameObject mainGUI = Make("MainGUI", gui.transform);
		GameObject loading = Make("LoadingScreen", uiRoot.transform);
		GameObject editMenu = Make("EditMenu", mainGUI.transform);
		// The order is relied on: entries 1 to 4 become the menus, 6 the alert and 7 the saved
		// notice. The last loop hides 1 to 7, leaving MainGUI and EditMenu shown.
		s.panels = new[] { mainGUI, Make("PauseMenu", gui.transform), Make("ExitMenu", gui.transform), Make("ColorMenu", gui.transform),
			Make("TypeMenu", gui.transform), loading, Make("Alert", gui.transform), Make("Saved", gui.transform), editMenu };

		GameObject scObject = Make("SceneController");
		SceneController sc = s.sc = scObject.AddComponent<SceneController>();
		GUIController guiC = s.guiC = scObject.AddComponent<GUIController>();
		sc.guiC = guiC;
		sc.ac = scObject.AddComponent<AnimatedController>();
		scObject.AddComponent<AudioSource>().clip = Clip("shutter");
		sc.endLoading = Make("EndLoading", scObject.transform).AddComponent<AudioSource>();
		sc.endLoading.clip = Clip("endLoading");
		sc.whiteScreen = white;
		sc.alphaScreen = alpha;
		// Three colours, one per colour button made below.
		sc._colours = new[] { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f) };
		sc.mainGUI = mainGUI;
		sc.pauseMenu = s.panels[1];
		sc.exitMenu = s.panels[2];
		sc.colorMenu = s.panels[3];
		sc.typeMenu = s.panels[4];
		sc.loadingBar = Make("LoadingBar", loading.transform).transform;
		sc.gui = gui;
		sc.ui = ui;
		sc._highestY = 10f;
		// Five textures, matching the five piece buttons made below.
		sc._guiT = new[] { new Texture2D { name = "low" }, new Texture2D { name = "mid" }, new Texture2D { name = "high" }, new Texture2D { name = "special" }, new Texture2D { name = "unique" } };
		sc._blockLimit = 100;
		sc.low = Meshes("low", 2);
		sc.mid = Meshes("mid", 2);
		sc.high = Meshes("high", 2);
		sc._RandomMesh = Meshes("rock", 3);
		// Blocks carry tag N and specials tag R; Status counts both tags among live objects, which
		// leaves out these prefabs.
		sc._piecePrefab = Piece("Block", "N", 0, 1f, 1f, 1f).gameObject;
		sc.spc = new[] { Piece("Tower", "R", 3, 2f, 3f, 2f).gameObject };
		sc.spcUnique = new[] { Piece("Temple", "R", 4, 3f, 4f, 3f).gameObject };
		// One limit, for the single Tower prefab in spc.
		sc.spcLimit = new[] { 2 };
		guiC.loadingScreen = loading.AddComponent<UIPanel>();
		guiC.alerts = new[] { s.panels[6] };
		guiC.saveNotice = s.panels[7];
		guiC.selector = Make("Selector", mainGUI.transform).AddComponent<UITexture>();
		guiC.numBar = Make("NumBar", mainGUI.transform).AddComponent<UILabel>();

		for (int i = 0; i < 3; i++)
			s.Button("Colour" + i, sc.colorMenu, true, i, 0);
		string[] pieces = { "Low0", "Mid0", "High0", "Special0", "Unique0" };
		for (int i = 0; i < pieces.Length; i++)
			s.Button(pieces[i], sc.typeMenu, false, 0, i);
		// Find only sees active objects, so these lookups must come before the menus are hidden at
		// the end of Build. Colour0 and Mid0 start selected, at full alpha.
		sc.bpC = GameObject.Find("Colour0").GetComponent<ButtonParameters>();
		sc.bp = GameObject.Find("Mid0").GetComponent<ButtonParameters>();
		sc.bpC.isSelected = sc.bp.isSelected = true;

		SwitchMode modeSwitch = Make("ModeSwitch", mainGUI.transform).AddComponent<SwitchMode>();
		modeSwitch.editMenu = editMenu;
		modeSwitch.senitButton = Make("ZenithButton", mainGUI.transform);
		modeSwitch.actionButton = Make("ActionButton", mainGUI.transform);
		modeSwitch.animButton = Make("AnimationButton", mainGUI.transform);

		sc.et = Make("EasyTouch").AddComponent<EasyTouch>();
		sc.joystic = Make("Joysticks");
		s.move = Make("Move", sc.joystic.transform).AddComponent<EasyJoystick>();
		s.move.gameObject.AddComponent<SwitchMode>().isEasyTouch = true;
		s.altitude = Make("Altitude", sc.joystic.transform).AddComponent<EasyJoystick>();

		// Starts 2 above the ground's top face, which is at y 0.
		GameObject player = Make("Player", null, 0f, 2f, 0f);
		player.AddComponent<CharacterController>();
		Mover m = s.mover = player.AddComponent<Mover>();
		m.audioSources = new[] { player.AddComponent<AudioSource>(), player.AddComponent<AudioSource>(), player.AddComponent<AudioSource>() };
		m.moveSpeed = 4f;
		m.moveBoost = 2f;
		m.flySpeed = 6f;
		m.flyBoost = 2f;
		m.gravity = 10f;
		m.altitudeSpeed = 3f;
		m.altitudeBoost = 2f;
		m.dangerHeight = 3f;
		// Step probes sit 0.7 below and 0.9 above the player's origin.
		m.stepMinHeight = Make("StepMinHeight", player.transform, 0f, -0.7f, 0f).transform;
		m.stepMaxHeight = Make("StepMaxHeight", player.transform, 0f, 0.9f, 0f).transform;
		m.whiteScreen = whiteTexture;
		m.toFlyClip = Clip("toFly");
		m.toGroundClip = Clip("toGround");
		m.jumpClip = Clip("jump");
		m.toZenithClip = Clip("toZenith");
		m.stepsClips = new[] { Clip("step0"), Clip("step1") };
		m.guiC = guiC;
		m.flyButton = Box(Make("FlyButton", player.transform, 0f, 50f, 0f), 1f, 1f, 1f);
		GameObject camera = Make("Camera", player.transform, 0f, 0.8f, 0f);
		s.cam = camera.AddComponent<Camera>();
		camera.AddComponent<Looker>();

		// A 20 by 1 by 20 box centred at y -0.5: its top is at y 0 and it spans -10 to 10 in x and
		// z.
		GameObject ground = Make("Ground", null, 0f, -0.5f, 0f, Touch);
		Box(ground, 20f, 1f, 20f);
		GroundController gc = m.gc = ground.AddComponent<GroundController>();
		gc._safeAreas = new[] { new Rect(-2f, -2f, 4f, 4f) };
		gc.mover = m;
		gc.guiC = guiC;
		// Spans x 10 to 20, just past the ground's edge, with its top at y -1.
		GameObject abism = Make("Abism", null, 15f, -1.5f, 0f, Ground);
		abism.tag = "Abism";
		Box(abism, 10f, 1f, 20f);
		// Spans z -20 to -10, beyond the ground's far side, with its top at y -10.
		Box(Make("Pit", null, 0f, -10.5f, -15f, Ground), 20f, 1f, 10f);
		// Centred 0.75 up with height 1.5, so it stands on the ground.
		s.statue = Make("Statue", null, 0f, 0.75f, 6.5f, MeshLayer);
		Box(s.statue, 1f, 1.5f, 1f);
		Make("Figure", s.statue.transform).AddComponent<Animator>();

		// A child of the camera, so it follows the view; its limits are also camera children.
		s.scroll = Make("Scroll", camera.transform, -2f, 0f, 5f);
		Box(s.scroll, 1f, 1f, 0.2f);
		s.scroll.AddComponent<Rigidbody>();
		Scroll scrollScript = s.scroll.AddComponent<Scroll>();
		scrollScript.topLimit = Make("ScrollTop", camera.transform, -2f, -0.5f, 5f).transform;
		scrollScript.bottomLimit = Make("ScrollBottom", camera.transform, -2f, 0.5f, 5f).transform;

		s.randomRock = Make("RandomRock", null, -8f, 0.5f, -8f);
		s.randomRock.AddComponent<MeshFilter>();
		s.randomRock.AddComponent<MeshCollider>();
		RandomMesh random = s.randomRock.AddComponent<RandomMesh>();
		random.i = 0;
		random.s = 3;
		s.water = Make("Water", null, 8f, 0f, 8f);
		s.water.AddComponent<Renderer>().materials = new[] { new Material(), new Material() };
		s.water.AddComponent<SetRenderQueue>();
		s.music = Make("Music");
		s.music.AddComponent<AudioSource>();
		s.music.AddComponent<TestAudio>();
		GameObject templates = Make("Templates");
		templates.AddComponent<J_EasyButtonTemplate>();
		templates.AddComponent<J_EasyJoystickTemplate>();
		templates.AddComponent<J_EasyTouchTemplate>();
		templates.AddComponent<Rola>();

		// Hides PauseMenu through Saved; index 0, MainGUI, and index 8, EditMenu, stay active.
		for (int i = 1; i < 8; i++)
			s.panels[i].SetActive(false);
		return s;
	}
}
