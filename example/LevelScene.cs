// The editor's part of the game, made in code: the scenes in build order, each as its scene file
// would hold it, and the prefabs and resources they refer to. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class LevelScene
{
	/// <summary>The scenes the scripts load, in build order; GameManager expects "Level" at index 2.</summary>
	public static readonly string[] SceneNames = { "Intro_1", "MainMenu", "Level", "LevelCompleted", "GameOver" };

	/// <summary>World size of one tile (and of one cell of a room map).</summary>
	public const float Cell = 2;

	// Prefabs and clips (made by Install).
	public static GameObject StartRoom, Room, StepRoom, HiddenRoom;
	/// <summary>The boss rooms of stages 3, 7 and 11, each holding its boss and the exit door.</summary>
	public static readonly List<GameObject> BossRooms = new List<GameObject>();
	/// <summary>
	/// One LevelObjects prefab. MakePrefabs fills its tile fields by reflection, and Build adds
	/// this same object four times to LevelBuilder's levelObjects list.
	/// </summary>
	public static LevelObjects Theme;
	/// <summary>
	/// Coin must exist before any Destructible call, because each destructible adds Coin to its
	/// normal items. Key must exist before EnemyLoot and Boss read it. MakePrefabs makes both early
	/// for this reason.
	/// </summary>
	public static GameObject Enemy, Coin, Key, DamageBoost, Timer, AdventurerHat, AdventurerArmor, Decoration, Chest;
	/// <summary>
	/// OpenedDoor must be made before MakeDoor runs, because MakeDoor copies its scale and links
	/// it. That includes the door cells of room maps.
	/// </summary>
	public static GameObject ClosedDoor, OpenedDoor, NextLevelMenu;
	/// <summary>
	/// BossBullet is assigned when the enemies are made, not in MakePrefabs' own lines. The boss
	/// setups that read it therefore run after that point.
	/// </summary>
	public static GameObject PlayerBullet, BossBullet, PopupMessage, PopupMessage2, ActiveCheckpoint, InactiveCheckpoint, BlackSprite, StartupPlayerData;
	public static AudioClip HurtSound, DeathSound, LvlUpSound, MenuSelection, ShotSound;
	/// <summary>Blank effect prefabs by name (GameManager's and the object pools').</summary>
	public static readonly Dictionary<string, GameObject> Effects = new Dictionary<string, GameObject>();

	// Objects of the "Level" scene last built.
	public static GameObject Player, MainCamera, QuestGiver, ExchangeWindow;
	/// <summary>
	/// These three are overwritten by each Build call, so they refer only to the latest "Level"
	/// scene.
	/// </summary>
	public static PauseButton Pause;
	public static GameManager Manager;
	public static LevelBuilder Builder;

	/// <summary>Names the scenes, makes the prefabs and resources, and registers each scene's builder.</summary>
	public static void Install()
	{
		// The list is cleared and then refilled, so repeated installs keep the scene order exactly
		// as in SceneNames. That order gives each scene's build index.
		Engine.Scenes.Clear();
		Engine.Scenes.AddRange(SceneNames);
		// The prefabs and clips must exist before the resource entries below store them and before
		// any scene builder runs.
		MakePrefabs();
		MakeHintSign();
		// Four of the clips are also registered under "Audio/..." paths, so scripts can load them
		// by path as well as through the static fields.
		Engine.ResourceFiles["Audio/HurtSound"] = HurtSound;
		Engine.ResourceFiles["Audio/DeathSound"] = DeathSound;
		Engine.ResourceFiles["Audio/LvlUpSound"] = LvlUpSound;
		Engine.ResourceFiles["Audio/MenuSelection"] = MenuSelection;
		Engine.SceneBuilders["Intro_1"] = BuildIntro;
		Engine.SceneBuilders["MainMenu"] = BuildMainMenu;
		Engine.SceneBuilders["Level"] = Build;
		// LevelCompleted and GameOver share the same counters. They differ only in their item:
		// NEXT STAGE loads "Level", while MAIN MENU loads "MainMenu".
		Engine.SceneBuilders["LevelCompleted"] = () => { BuildScores(); Item<MenuItemSript>("NextStage", "NEXT STAGE", 0, -3, "Level"); };
		Engine.SceneBuilders["GameOver"] = () => { BuildScores(); Item<MenuItemScriptSceneDependant>("MainMenu", "MAIN MENU", 0, -3, "MainMenu"); };
	}

	/// <summary>A mouse press at the screen point where the main camera (orthographic) sees the object.</summary>
	public static void Click(Component target)
	{
		// Assumes an orthographic main camera that is not rotated. The object's depth offset (d.z)
		// is ignored.
		Camera cam = Camera.main;
		Vector3 d = target.transform.position - cam.transform.position;
		// h is the world height the camera shows and w is the world width. For example,
		// orthographicSize 5 on an 800x600 screen gives h = 10 and w = 13.33.
		float h = 2 * cam.orthographicSize, w = h * Screen.width / Screen.height;
		// The offset is divided by the view size and shifted from the centre to the corner. With
		// the numbers above, d = (3.33, 2.5) gives x = (0.25 + 0.5) * 800 = 600 and y = (0.25 +
		// 0.5) * 600 = 450.
		Input.Click(new Vector3((d.x / w + 0.5f) * Screen.width, (d.y / h + 0.5f) * Screen.height, 0));
	}

	/// <summary>Runs frames until LevelBuilder has switched the player's controller on; returns the frames run.</summary>
	public static int RunUntilBuilt(int maxFrames = 1200)
	{
		// Build must have run, since this reads Player. Build also leaves the controller switched
		// off until the builder turns it on.
		RaycastCharacterController controller = Player.GetComponent<RaycastCharacterController>();
		int frames = 0;
		// If the controller never becomes active, the loop stops after maxFrames and returns
		// maxFrames. A caller can compare the result with that limit.
		while (!controller.controllerActive && frames < maxFrames)
		{
			Engine.Frame();
			frames++;
		}
		return frames;
	}

	// ---- the menu scenes ----

	/// <summary>Intro_1: the music kept across scenes, the intro text and the blinking skip item.</summary>
	static void BuildIntro()
	{
		MenuCamera();
		Music().gameObject.AddComponent<DontDestrOnLoadScript>();
		IntroAnimatedText intro = Add<IntroAnimatedText>(new GameObject("Intro"));
		intro.textBounds = Add<tk2dSlicedSprite>(new GameObject("TextBounds"));
		intro.introText = Text("IntroText", null, 0, 0, "INTRO TEXT");
		// At z -1 it sits nearer the menu camera (at z -10) than the text at z 0.
		intro.blackSprite = Add<tk2dSprite>(Child("BlackSprite", null, 0, 0, -1));
		intro.blackSprite.color = Color.black;
		intro.nextSceneName = "MainMenu";
		Item<MainMenuFromIntroScript>("Skip", "SKIP", 0, -4, "MainMenu");
	}

	/// <summary>MainMenu: its music, the game items, the music and sound switches, the scores screen and the game services.</summary>
	static void BuildMainMenu()
	{
		MenuCamera();
		AudioSource music = Music();
		// Continue is added greyed, with colour 0.5 grey and full alpha.
		Item<ContinueMenuItemScript>("Continue", "CONTINUE", 0, 4, "Level").GetComponent<tk2dTextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1);
		Item<CreateANewGame>("NewGame", "NEW GAME", 0, 3);
		Item<MenuItemSript>("Scores", "SCORES", 0, 2, "GameOver");
		MenuItemSetMusicOn musicOn = Item<MenuItemSetMusicOn>("MusicOn", "MUSIC ON", -4, 0);
		MenuItemSetMusicOff musicOff = Item<MenuItemSetMusicOff>("MusicOff", "MUSIC OFF", -4, -1);
		MenuItemSetSoundOn soundOn = Item<MenuItemSetSoundOn>("SoundOn", "SOUND ON", 4, 0);
		MenuItemSetSoundOff soundOff = Item<MenuItemSetSoundOff>("SoundOff", "SOUND OFF", 4, -1);
		// Each on/off pair shares the same two text meshes, so whichever item is clicked can
		// change both.
		musicOn.onButton = musicOff.onButton = musicOn.GetComponent<tk2dTextMesh>();
		musicOn.offButton = musicOff.offButton = musicOff.GetComponent<tk2dTextMesh>();
		soundOn.onButton = soundOff.onButton = soundOn.GetComponent<tk2dTextMesh>();
		soundOn.offButton = soundOff.offButton = soundOff.GetComponent<tk2dTextMesh>();
		// Only the music pair gets the AudioSource. The sound items have no source set here.
		musicOn.musicSource = musicOff.musicSource = music;
		Item<GPSAchievments>("Achievements", "ACHIEVEMENTS", -4, -3);
		Item<GPSLeaderboards>("Leaderboards", "LEADERBOARDS", 0, -3);
		Item<GPSLogin>("Login", "LOGIN", 4, -3);
	}

	/// <summary>LevelCompleted's and GameOver's counters: the player's level, coins and best score.</summary>
	static void BuildScores()
	{
		MenuCamera();
		// The three arrays are paired by index: each counter type gets the prefix at the same
		// position.
		Type[] counters = { typeof(LevelAnimator), typeof(CoinsAnimator), typeof(BestScoreAnimator) };
		string[] prefixes = { "LEVEL: ", "COINS: ", "BEST SCORE: " };
		for (int i = 0; i < counters.Length; i++)
		{
			// Each counter's object is named after its type. Counters are stacked downward at y 2,
			// 1 and 0.
			GameObject g = Child(counters[i].Name, null, 0, 2 - i);
			Add<tk2dTextMesh>(g);
			// The counter is added by Type rather than through Add, so Add's empty-string and
			// empty-list defaults are not applied to it.
			AbstractScoreAnimator counter = (AbstractScoreAnimator)g.AddComponent(counters[i]);
			counter.prefixText = prefixes[i];
			counter.animationTime = 1;
		}
	}

	static void MenuCamera()
	{
		// The camera stands at z -10 and looks at the menu items, which stand at z 0.
		GameObject cam = Child("Main Camera", null, 0, 0, -10);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
	}

	static AudioSource Music()
	{
		GameObject music = new GameObject("MusicManager");
		AudioSource source = music.AddComponent<AudioSource>();
		// The menu has one 60-second track.
		Add<MusicManager>(music).tracks = new[] { Clip("MenuTheme", 60) };
		return source;
	}

	/// <summary>A clickable text item.</summary>
	static T Item<T>(string name, string text, float x, float y, string sceneName = "") where T : Component
	{
		// The object sits at the scene root at (x, y). A 3 by 0.8 trigger box is what receives the
		// clicks.
		GameObject g = Child(name, null, x, y);
		Box(g, 3, 0.8f, 1, true);
		Add<tk2dTextMesh>(g).text = text;
		T item = Add<T>(g);
		// An empty sceneName means no scene is set. When a scene is given, T must declare a public
		// field named sceneName. Otherwise GetField returns null and SetValue throws.
		if (sceneName != "") typeof(T).GetField("sceneName").SetValue(item, sceneName);
		return item;
	}

	// ---- the "Level" scene ----

	/// <summary>What the "Level" scene file holds: the player with the main camera (and HUD) on it, and the quest giver.</summary>
	public static void Build()
	{
		// The camera carries the game scripts. GameManager is added before ActiveBonuses so that
		// the bonuses can be stored on it at once.
		MainCamera = new GameObject("Main Camera");
		MainCamera.tag = "MainCamera";
		Add<Camera>(MainCamera);
		Manager = Add<GameManager>(MainCamera);
		Builder = Add<LevelBuilder>(MainCamera);
		ObjectPoolManager pools = Add<ObjectPoolManager>(MainCamera);
		Manager.activeBonuses = Add<ActiveBonuses>(MainCamera);

		Player = new GameObject("Player");
		Player.tag = "Player";
		// The body is kinematic and has no gravity. The capsule starts disabled, so the player
		// neither falls nor collides until the level is ready.
		Rigidbody body = Player.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		CapsuleCollider capsule = Player.AddComponent<CapsuleCollider>();
		capsule.radius = 0.5f;
		capsule.height = 1.6f;
		capsule.enabled = false;
		Player.AddComponent<AudioSource>();
		SimpleCharacterInput input = Add<SimpleCharacterInput>(Player);
		PlayerWeapons weapons = Add<PlayerWeapons>(Player);
		RaycastCharacterController controller = Add<RaycastCharacterController>(Player);
		Add<HitBox>(Player);
		controller.characterInput = input;
		// The controller starts off. LevelBuilder switches it on, and RunUntilBuilt waits for
		// exactly that.
		controller.controllerActive = false;
		controller.jumpVelocity = 12;
		weapons.controller = controller;
		weapons.CapCollider = capsule;
		weapons.currentBullet = PlayerBullet;
		weapons.bulletSound = ShotSound;
		weapons.pickupSound = MenuSelection;
		GameObject skeleton = Child("Skeleton", Player.transform);
		skeleton.AddComponent<Animation>();
		Add<PlayerSkelAnimator>(skeleton);
		// Only the head and body cloths get a WearableItem, typed HAT and ARMOR. Hands and legs
		// are plain sprites, with two children sharing each name.
		Manager.headCloth = Cloth("HeadCloth", skeleton, WearableItem.WearableType.HAT, "HEAD");
		Manager.bodyCloth = Cloth("BodyCloth", skeleton, WearableItem.WearableType.ARMOR, "BODY");
		Manager.hand1Cloth = Cloth("HandCloth", skeleton);
		Manager.hand2Cloth = Cloth("HandCloth", skeleton);
		Manager.leg1Cloth = Cloth("LegCloth", skeleton);
		Manager.leg2Cloth = Cloth("LegCloth", skeleton);

		// The camera rides on the player; the HUD rides on the camera.
		Transform cam = MainCamera.transform;
		// Parented to the player at local z -10, the camera follows every player move with no
		// script of its own.
		cam.parent = Player.transform;
		cam.localPosition = new Vector3(0, 0, -10);
		Manager.player = Player;
		Manager.startupPlayerData = StartupPlayerData;
		Manager.activeCheckpoint = ActiveCheckpoint;
		Manager.inactiveCheckpoint = InactiveCheckpoint;
		// These keys must already be in Effects, which MakePrefabs fills. If Build runs before
		// Install, the indexer throws KeyNotFoundException.
		Manager.levelUpEffect = Effects["LevelUpEffect"];
		Manager.deathEffect = Effects["DeathEffect"];
		Manager.questCompletedEffect = Effects["QuestCompletedEffect"];
		Manager.questFailedEffect = Effects["QuestFailedEffect"];
		Manager.bonusTakenEffect = Effects["BonusTakenEffect"];
		Manager.playerHitEffect = Effects["PlayerHitEffect"];
		Manager.popupMessage = PopupMessage;
		Manager.popupMessage2 = PopupMessage2;
		Manager.blackSprite = BlackSprite;
		Manager.objectPoolManager = pools;
		// The HUD counters form one row at y 5.5 in camera space, spread from x -7 to x 5.
		Manager.playerHealth = Text("HP", cam, -7, 5.5f);
		Manager.playerLives = Text("Lives", cam, -5, 5.5f);
		Manager.playerLevel = Text("PlayerLevel", cam, -2, 5.5f);
		Manager.playerCoins = Text("Coins", cam, 2, 5.5f);
		Manager.playerScore = Text("Score", cam, 5, 5.5f);
		Manager.upperLeftCorner = Child("UpperLeftCorner", cam, -7.5f, 5.5f);
		// The experience bar is a full-width frame 500 units wide. The current bar starts 40 wide
		// on top of it.
		Manager.maxExp = Add<tk2dSlicedSprite>(Child("MaxExp", cam, 0, 4.8f));
		Manager.maxExp.dimensions = new Vector2(500, 20);
		Manager.curExp = Add<tk2dSlicedSprite>(Child("CurExp", cam, 0, 4.8f));
		Manager.curExp.dimensions = new Vector2(40, 20);
		// The low-HP fog and the hit alerter begin inactive. The plain fog stays on.
		Manager.lowHpFog = Add<tk2dSprite>(Child("LowHpFog", cam, 0, 0, 1));
		Manager.lowHpFog.gameObject.SetActive(false);
		Add<tk2dSprite>(Child("Fog", cam, 0, 0, 1));
		Manager.onHitSpriteAlerter = Add<tk2dSprite>(Child("OnHitAlerter", cam, 0, 0, 1));
		Manager.onHitSpriteAlerter.gameObject.SetActive(false);
		// The quest lines hang from QuestText at y 0, -0.5 and -1. Hiding QuestText hides all
		// three at once.
		Manager.questText = Child("QuestText", cam, 4, 4);
		Manager.questDescriptionMesh = Text("QuestDescription", Manager.questText.transform, 0, 0);
		Manager.questDurationMesh = Text("QuestDuration", Manager.questText.transform, 0, -0.5f);
		Manager.questProgressMesh = Text("QuestProgress", Manager.questText.transform, 0, -1);
		Manager.questText.SetActive(false);
		// The chained assignment gives GameManager and the static field the same window object.
		Manager.exchangeWindow = ExchangeWindow = MakeExchangeWindow(cam);
		Pause = MakePauseScreen(cam);

		GameObject black = Child("BlackSprite", cam, 0, 0, 2);
		Add<tk2dSprite>(black).color = Color.black;
		// FadeOut gets the black sprite's object together with the "LOADING..." text, so both are
		// shown and faded as one pair.
		Builder.blackSpriteFadeOut = Add<FadeOut>(black);
		Builder.blackSpriteFadeOut.stageText = Text("StageText", cam, 0, 0, "LOADING...").gameObject;
		tk2dTextMesh fps = Text("FPS", cam, -7, 4.8f);
		Add<HUDFPS>(fps.gameObject).textMesh = fps;

		pools.bulletEffect = PlayerBullet;
		pools.bulletHitEffect = Effects["BulletHit"];
		pools.smokeEffect = Effects["Smoke"];
		pools.fireballEffect = Effects["Fireball"];

		Builder.startRoomPrefabs.Add(StartRoom);
		// The same four room prefabs go into each of the four difficulty lists, so every
		// difficulty draws from the same rooms.
		foreach (List<GameObject> rooms in new[] { Builder.easyRoomPrefabs, Builder.normalRoomPrefabs, Builder.hardRoomPrefabs, Builder.allRoomPrefabs })
			rooms.AddRange(new[] { Room, StepRoom, PitRoom, LadderRoom });
		Builder.hiddenRoomPrefabs.Add(HiddenRoom);
		// BossRooms is in creation order: Razor, Skull, then Yetti.
		Builder.bossRoomPrefabs.AddRange(BossRooms);
		FillEnemyLists(Builder);
		// Four identical theme entries are added, one per slot in levelObjects.
		for (int i = 0; i < 4; i++) Builder.levelObjects.Add(Theme);
		BuildTraps();
		Builder.chest = Chest;
		Builder.doorPrefab = ClosedDoor;
		// This must come after the player exists, because MakeQuestGiver stores Player.transform.
		Builder.questGiver = QuestGiver = MakeQuestGiver();
	}

	static GameObject MakeQuestGiver()
	{
		GameObject giver = new GameObject("QuestGiver");
		// The giver starts at y -100, well below the rooms, which span only a few cells around
		// their origin.
		giver.transform.position = new Vector3(0, -100, 0);
		Add<tk2dSprite>(giver);
		Animation animation = giver.AddComponent<Animation>();
		// A trigger 4 by 3 by 4 units around the giver.
		Box(giver, 4, 3, 4, true);
		QuestGiverScript script = Add<QuestGiverScript>(giver);
		script.exlamationIcon = Child("ExclamationIcon", giver.transform, 0, 1.5f);
		script.tiledIconSprite = Add<tk2dSprite>(script.exlamationIcon);
		// The quest window floats 3 units above the giver at z -3 and starts hidden.
		script.questWindow = Child("QuestWindow", giver.transform, 0, 3, -3);
		script.playerTransform = Player.transform;
		script.thisTransform = giver.transform;
		Transform window = script.questWindow.transform;
		AcceptQuestScript accept = Add<AcceptQuestScript>(Child("AcceptQuestButton", window, 0, -0.5f));
		Box(accept.gameObject, 1, 0.3f, 1, true);
		Add<tk2dTextMesh>(accept.gameObject).text = "ACCEPT";
		accept.questWindow = script.questWindow;
		accept.popupMessage = PopupMessage;
		accept.questGiver = script;
		// The accept button gets the giver's own Animation, so accepting can play on the giver.
		accept.questGiverAnimation = animation;
		accept.questDescriptionWindowMesh = Text("QuestOffer", window, 0, 0.4f);
		accept.questRewardWindowMesh = Text("QuestReward", window, 0, 0.2f);
		accept.questDurationWindowMesh = Text("QuestTime", window, 0, 0);
		script.questWindow.SetActive(false);
		return giver;
	}

	/// <summary>The pause button on the HUD and its two screens: the player's numbers with the menu buttons, and the worn items.</summary>
	static PauseButton MakePauseScreen(Transform cam)
	{
		// The pause button sits at (6, 4.5) on the HUD. Its two screens sit left (-4) and right
		// (3) at z 3.
		GameObject button = Child("PauseButton", cam, 6, 4.5f, 1);
		Box(button, 1, 1, 1, true);
		Add<tk2dTextMesh>(button).text = "PAUSE";
		PauseButton pause = Add<PauseButton>(button);
		GameObject screen = pause.pauseScreen = Child("PauseScreen", cam, -4, 0, 3);
		GameObject items = pause.pauseScreen2 = Child("PauseItems", cam, 3, 0, 3);
		// Each name must be a public PauseButton field that can hold a tk2dTextMesh, or GetField
		// returns null and SetValue throws.
		string[] stats = { "maxHP", "hp", "armor", "damage", "fireRate", "coins", "killed", "score", "lives", "level", "stage", "bulletRange", "bulletSpeed", "setBonusDescription" };
		for (int i = 0; i < stats.Length; i++)
			typeof(PauseButton).GetField(stats[i]).SetValue(pause, Text(stats[i], screen.transform, 0, 4 - 0.4f * i));
		pause.headItem = ItemPanel("HeadItem", items.transform, -1.5f);
		pause.chestItem = ItemPanel("ChestItem", items.transform, 1.5f);
		// Resume, Main Menu and New Game stack at y -2, -3 and -4 on the left screen. Resume gets
		// both screens so it can close both.
		GameObject resume = Child("ResumeButton", screen.transform, 0, -2);
		Box(resume, 3, 0.6f, 1, true);
		Add<tk2dTextMesh>(resume).text = "RESUME";
		ResumeFromPause toGame = Add<ResumeFromPause>(resume);
		toGame.pauseScreen = screen;
		toGame.pauseScreen2 = items;
		GameObject menu = Child("MainMenuButton", screen.transform, 0, -3);
		Box(menu, 3, 0.6f, 1, true);
		Add<tk2dTextMesh>(menu).text = "MAIN MENU";
		GoToMainMenuFromPause toMenu = Add<GoToMainMenuFromPause>(menu);
		toMenu.sceneName = "MainMenu";
		toMenu.pauseScreen = screen;
		GameObject newGame = Child("NewGameButton", screen.transform, 0, -4);
		Box(newGame, 3, 0.6f, 1, true);
		Add<tk2dTextMesh>(newGame).text = "NEW GAME";
		Add<CreateANewGame>(newGame).pauseScreen = screen;
		// Both screens start hidden, so the game shows only the HUD until pause is pressed.
		screen.SetActive(false);
		items.SetActive(false);
		return pause;
	}

	static GameObject MakeExchangeWindow(Transform cam)
	{
		// The window sits at z 5 in front of the camera. It shows the new item (x -4) against the
		// worn one (x 4).
		GameObject window = Child("ExchangeWindow", cam, 0, 0, 5);
		ExchangeMenu menu = Add<ExchangeMenu>(window);
		menu.newItemWindow = ItemPanel("NewItem", window.transform, -4);
		menu.dressedItemWindow = ItemPanel("DressedItem", window.transform, 4);
		GameObject take = Child("TakeItemButton", window.transform, 0, -4);
		Box(take, 4, 1, 1, true);
		Add<tk2dTextMesh>(take).text = "TAKE IT";
		// The take button closes this same window through its pauseScreen field.
		Add<ResumeWithItemChange>(take).pauseScreen = window;
		window.SetActive(false);
		return window;
	}

	/// <summary>A window that shows one item: its icon sprites, its stats and its name.</summary>
	static GameObject ItemPanel(string name, Transform parent, float x)
	{
		// Each panel has the same children: six icon sprites under "icon", five stat texts under
		// "score_box" at y -2, and the name under "title_box" at y 2.
		GameObject panel = Child(name, parent, x, 0);
		Transform icon = Child("icon", panel.transform).transform;
		foreach (string sprite in new[] { "itemSprite", "itemHeadSprite", "itemLHSprite", "itemRHSprite", "itemLLSprite", "itemRLSprite" })
			Add<tk2dSprite>(Child(sprite, icon));
		Transform stats = Child("score_box", panel.transform, 0, -2).transform;
		foreach (string stat in new[] { "armorValue", "damageValue", "healthValue", "levelValue", "bounusName" })
			Text(stat, stats, 0, 0);
		Text("itemName", Child("title_box", panel.transform, 0, 2).transform, 0, 0);
		return panel;
	}

	/// <summary>
	/// type is used only when itemName is given. Without a name the cloth is just a sprite, and the
	/// HAT default is unused.
	/// </summary>
	static GameObject Cloth(string name, GameObject skeleton, WearableItem.WearableType type = WearableItem.WearableType.HAT, string itemName = null)
	{
		GameObject cloth = Child(name, skeleton.transform);
		Add<tk2dSprite>(cloth);
		if (itemName != null)
		{
			WearableItem item = Add<WearableItem>(cloth);
			item.wearableType = type;
			item.itemName = itemName;
		}
		return cloth;
	}

	// ---- prefabs ----

	static void MakePrefabs()
	{
		// The clips come first because Destructible stores HurtSound and DeathSound on every
		// destructible it makes.
		HurtSound = Clip("HurtSound");
		DeathSound = Clip("DeathSound");
		LvlUpSound = Clip("LvlUpSound");
		MenuSelection = Clip("MenuSelection");
		ShotSound = Clip("ShotSound");

		// Clearing first lets repeated installs start over. Each effect name then gets a freshly
		// made blank prefab with a sprite and an animator.
		Effects.Clear();
		foreach (string effect in new[] { "LevelUpEffect", "DeathEffect", "QuestCompletedEffect", "QuestFailedEffect", "BonusTakenEffect", "PlayerHitEffect", "BulletHit", "Smoke", "Fireball" })
			Effects[effect] = Effect(effect);
		Effects["BulletHit"].AddComponent<AudioSource>();
		Add<BulletHit>(Effects["BulletHit"]);
		// The traps' pooled fireball: flies by its velocity, hurts the player, passes other enemy bullets.
		GameObject fireball = Effects["Fireball"];
		// Tagged "enemyBullet" and given a 1-deep trigger box. It moves only by the velocity set
		// on it, since gravity is off.
		fireball.tag = "enemyBullet";
		fireball.AddComponent<Rigidbody>().useGravity = false;
		Box(fireball, 0.5f, 0.5f, 1, true);
		Add<BulletWithGunfire>(fireball);
		// The popups are made before Key, the destructibles and the wearables, all of which store
		// PopupMessage.
		PopupMessage = Popup<PopupMessageScript>("PopupMessage");
		PopupMessage2 = Popup<PupupStaticMessageScript>("PopupMessage2");
		BlackSprite = Engine.Prefab("BlackSprite");
		Add<tk2dSprite>(BlackSprite).color = Color.black;
		ActiveCheckpoint = MakeCheckpoint(Engine.Prefab("ActiveCheckpoint"));
		InactiveCheckpoint = MakeCheckpoint(Engine.Prefab("InactiveCheckpoint"));
		StartupPlayerData = Engine.Prefab("StartupPlayerData");
		// The startup player data is a bare prefab holding only a RaycastCharacterController.
		Add<RaycastCharacterController>(StartupPlayerData);
		Timer = Engine.Prefab("Timer");
		Add<tk2dTextMesh>(Timer);

		// The player's shot is a trigger 0.5 wide by 0.25 high, tagged "bullet".
		PlayerBullet = Shot<Bullet, tk2dSprite>("PlayerBullet", "bullet", 0.5f, 0.25f);

		Coin coin = Pickup<Coin>("Coin", PickableObject.PickableType.DISAPPEAR_IMMEDIATE);
		// Each coin is worth 100.
		coin.coinValue = 100;
		Coin = coin.gameObject;
		KeyDrop key = Pickup<KeyDrop>("Key", PickableObject.PickableType.PERMANENT);
		key.itemName = "KEY";
		key.popupMessage = PopupMessage;
		Key = key.gameObject;
		// MakeLoot runs after Coin, Key and PopupMessage exist. RareLoot, EpicLoot and LevelUpDrop
		// are read only after this call.
		MakeLoot();

		// A vase has 7 health and is worth 10 score. It drops one normal item, a coin.
		DestructableObject vase = Destructible("Vase", "backgrounds", 1, 7, 10);
		vase.normalItemsCount = 1;
		vase.rareItems.AddRange(RareLoot);
		// Epic loot whose name the roll reads: it drops only for a player on his last life.
		vase.epicItems.Add(LevelUpDrop);
		Decoration = vase.gameObject;
		// A chest has 14 health and is worth 100. Its epic drop chance is set to 50.
		DestructableObject chest = Destructible("Chest", "backgrounds", 1, 14, 100);
		chest.rareItems.AddRange(RareLoot);
		chest.epicItems.AddRange(EpicLoot);
		chest.epicDropChance = 50;
		Chest = chest.gameObject;

		// The enemies come after the loot and the key, because EnemyLoot copies both onto every
		// enemy and miniboss.
		MakeEnemies();

		NextLevelMenu = Engine.Prefab("NextLevelMenu");
		Text("Title", NextLevelMenu.transform, 0, 1, "STAGE COMPLETED");
		GameObject next = Child("NextLevelButton", NextLevelMenu.transform);
		Box(next, 4, 1, 1, true);
		Add<tk2dTextMesh>(next).text = "NEXT STAGE";
		Add<GotoNextLevelButtonScript>(next);
		OpenedDoor = Engine.Prefab("OpenedDoor");
		// The door is Cell by 1.5 Cell, which is 2 by 3 world units. Its 1 by 1 by 4 box scales to
		// the same face, 4 deep.
		OpenedDoor.transform.localScale = new Vector3(Cell, 1.5f * Cell, 1);
		Add<tk2dSprite>(OpenedDoor);
		Box(OpenedDoor, 1, 1, 4, true);
		Add<GotoNextLevelScript>(OpenedDoor).gotoNextLevelMenu = NextLevelMenu;
		// The closed door copies the opened door's scale and stores the opened prefab to swap in.
		ClosedDoor = MakeDoor(Engine.Prefab("Door"));

		Theme = Add<LevelObjects>(Engine.Prefab("Theme"));
		// Each public GameObject field starting with "tile", except tileDoor, gets a fresh tile
		// prefab. A field named tileX gets a prefab named "TileX", because its first letter is
		// replaced by "T".
		foreach (FieldInfo field in typeof(LevelObjects).GetFields())
			if (field.Name.StartsWith("tile") && field.Name != "tileDoor" && field.FieldType == typeof(GameObject))
				field.SetValue(Theme, Tile("T" + field.Name.Substring(1)));
		// The theme's door tile is the closed-door prefab, not a blank tile.
		Theme.tileDoor = ClosedDoor;
		Theme.tiledBackground = Engine.Prefab("Background");
		Add<tk2dTiledSprite>(Theme.tiledBackground);
		Theme.parallaxLayers = Engine.Prefab("ParallaxLayers");
		Theme.decorations.Add(Decoration);

		// Map cells: blank tiles # ^ v > < =, doorways l r u d, player spawn S, enemy E,
		// decoration D, checkpoint K, exit door X; traps and platforms (TrapCell): obstacle O, pit F, kill box k,
		// ladder H and its top step T, passthrough platform -, brick B, brick that goes on touch b, respawn point R.
		StartRoom = RoomPrefab("StartRoom",
			"#vvvvvvvvvv#",
			">..........<",
			">..........<",
			">..........<",
			"l.S.D.D.DK.r",
			"#^^^^^^^^^^#");
		// The maps here are 12 columns by 6 rows, so each room spans 24 by 12 world units.
		Room = RoomPrefab("Room",
			"#vvvvvvvvvv#",
			">..........<",
			">..........<",
			">..........<",
			"lD.EODDOE.Dr",
			"#^^^^^^^^^^#");
		// The ^ in the floor row raises a blank tile one cell above the floor, forming a step.
		StepRoom = RoomPrefab("StepRoom",
			"#vvvvvvvvvv#",
			">..........<",
			">..........<",
			">..........<",
			"lDODE.^DEOKr",
			"#^^^^^^^^^^#");
		MakeTraps();
		// The boss rooms of stages 3, 7 and 11 (LevelBuilder places no door on those stages).
		BossRooms.Clear();
		// Skull is placed at y 1 and is therefore flying. Razor and Yetti, at y -3, are ground
		// bosses.
		Razor(Boss<RazorBossController>("Razor", -3));
		Skull(Boss<SkullBossController>("Skull", 1));
		Yetti(Boss<YettiBossController>("Yetti", -3));
		// An 8 by 5 map, which is 16 by 10 world units.
		HiddenRoom = RoomPrefab("HiddenRoom",
			"#vvvvvv#",
			">......<",
			">......<",
			"l.D..D.r",
			"#^^^^^^#");
		GameObject fog = Child("HiddenRoomFog", HiddenRoom.transform);
		Add<tk2dTiledSprite>(fog);
		// The fog is 6 by 3 cells, or 12 by 6 units, centred on the room. That exactly covers the
		// open inner cells: columns 1 to 6 centre at x 0 and rows 1 to 3 centre at y 0.
		Box(fog, 6 * Cell, 3 * Cell, 4, true);
		Add<HiddenRoomScript>(fog).popupMessage = PopupMessage;
		HiddenRoom.GetComponent<RoomInfo>().hiddenRoomFog = fog;
	}

	/// <summary>
	/// These are the map characters that become solid blank tiles, each mapped to its tile prefab
	/// name.
	/// </summary>
	static readonly Dictionary<char, string> Blanks = new Dictionary<char, string>
	{
		{ '#', "BlankCenter" }, { '^', "BlankUp" }, { 'v', "BlankDown" }, { '>', "BlankRight" }, { '<', "BlankLeft" }, { '=', "BlankHorisAlone" },
	};

	/// <summary>A room from a map, top row first: blank tiles and markers in cells of Cell units, bounds round the whole map.</summary>
	static GameObject RoomPrefab(string name, params string[] map)
	{
		GameObject room = Engine.Prefab(name);
		// The width comes from the first row, so every row must be at least that long, or indexing
		// throws.
		int w = map[0].Length, h = map.Length;
		// The renderer's bounds frame the whole map. For 12 by 6 cells that is 24 by 12 units,
		// centred on the room.
		room.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(w * Cell, h * Cell, 1));
		RoomInfo info = Add<RoomInfo>(room);
		for (int row = 0; row < h; row++)
			for (int col = 0; col < w; col++)
			{
				char c = map[row][col];
				if (c == '.') continue;
				// Cells are centred on the room's origin, with the top row first. With w = 12 and
				// h = 6, column 0 gives x = -11, column 11 gives x = 11, row 0 gives y = 5 and row
				// 5 gives y = -5.
				Vector3 at = new Vector3((col - w / 2f + 0.5f) * Cell, (h / 2f - row - 0.5f) * Cell, 0);
				string blank;
				if (Blanks.TryGetValue(c, out blank))
				{
					// Tiles are deep: the ground shooters look for ground and walls at z 3.
					GameObject tile = CellObject(blank, room, at, "generatingTerrain");
					Box(tile, 1, 1, 8, false);
				}
				else if ("lrud".IndexOf(c) >= 0)
				{
					GameObject entry = CellObject("Entry", room, at, "Untagged");
					Add<tk2dSprite>(entry);
					if (c == 'l') info.entryLeft = entry;
					if (c == 'r') info.entryRight = entry;
					if (c == 'u') info.entryUp = entry;
					if (c == 'd') info.entryDown = entry;
				}
				else if (c == 'S') info.spawnPoint = CellObject("SpawnPoint", room, at, "generatingSpawnPoints");
				else if (c == 'E') CellObject("EnemySpawn", room, at, "generatingEnemies");
				else if (c == 'D') CellObject("DecorationSpawn", room, at, "generatingDecorations");
				else if (c == 'K') MakeCheckpoint(Child("Checkpoint", room.transform, at.x, at.y));
				else if (c == 'X') MakeDoor(Child("Door", room.transform, at.x, at.y));
				else if (!TrapCell(c, room, at)) throw new ArgumentException("room map cell '" + c + "'");
			}
		return room;
	}

	/// <summary>One map cell: an object of the cell's size with a mesh box, tagged for LevelBuilder.</summary>
	static GameObject CellObject(string name, GameObject room, Vector3 at, string tag)
	{
		GameObject g = Child(name, room.transform, at.x, at.y, at.z);
		g.tag = tag;
		// Scaling by Cell makes a 1 by 1 box on this object cover exactly one map cell.
		g.transform.localScale = new Vector3(Cell, Cell, 1);
		g.AddComponent<MeshRenderer>();
		return g;
	}

	static GameObject Tile(string name)
	{
		GameObject tile = Engine.Prefab(name);
		tile.transform.localScale = new Vector3(Cell, Cell, 1);
		Add<tk2dSprite>(tile);
		// Theme tiles use the same 8-deep solid box as the map's blank tiles.
		Box(tile, 1, 1, 8, false);
		return tile;
	}

	static GameObject MakeDoor(GameObject g)
	{
		// The closed door takes the opened door's scale, so the swap keeps the same size.
		g.transform.localScale = OpenedDoor.transform.localScale;
		Add<tk2dSprite>(g);
		Add<ClosedDoorScript>(g).openedDoor = OpenedDoor;
		return g;
	}

	/// <summary>A boss room with its boss at height y, whose loot holds the key, and the exit door.</summary>
	static T Boss<T>(string name, float y) where T : MonoBehaviour
	{
		// The exit door X stands in column 9, right of centre. The boss stands at x Cell / 2 = 1.
		GameObject room = RoomPrefab(name + "BossRoom",
			"#vvvvvvvvvv#",
			">..........<",
			">..........<",
			">..........<",
			"l.D......X.r",
			"#^^^^^^^^^^#");
		// The room is registered before its boss is made and placed inside it.
		BossRooms.Add(room);
		// A boss placed above the room's centre (y > 0) is made flying. Flying bosses get a
		// trigger box, no gravity and more drag.
		T controller = BossPrefab<T>(name, y > 0);
		DestructableObject boss = controller.GetComponent<DestructableObject>();
		boss.transform.parent = room.transform;
		boss.transform.localPosition = new Vector3(Cell / 2, y, 0);
		boss.rareItems.Add(Key);
		boss.rarelDropChance = 0;
		return controller;
	}

	static GameObject MakeCheckpoint(GameObject g)
	{
		// A checkpoint is 1 wide and Cell tall. Its 1 by 1 by 4 trigger scales to 1 by 2 by 4
		// world units.
		g.transform.localScale = new Vector3(1, Cell, 1);
		Add<tk2dSprite>(g);
		Add<tk2dSpriteAnimator>(g);
		Box(g, 1, 1, 4, true);
		Add<Checkpoint>(g);
		return g;
	}

	static GameObject Popup<T>(string name) where T : PopupMessageScript
	{
		GameObject popup = Engine.Prefab(name);
		Add<tk2dTextMesh>(popup);
		Add<T>(popup);
		return popup;
	}

	static GameObject Effect(string name)
	{
		GameObject effect = Engine.Prefab(name);
		Add<tk2dSprite>(effect);
		Add<tk2dSpriteAnimator>(effect);
		return effect;
	}

	/// <summary>A small falling pickup; its box reaches the player's depth from the z of 1 drops are made at.</summary>
	static T Pickup<T>(string name, PickableObject.PickableType type) where T : PickableObject
	{
		GameObject g = Engine.Prefab(name);
		// Pickups are half a unit across, so their 1 by 1 box covers 0.5 by 0.5 world units.
		g.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		Add<tk2dSprite>(g);
		// Drag stills the player's pull once he is out of reach (Kill clears it as the pickup flies off).
		g.AddComponent<Rigidbody>().drag = 2;
		Box(g, 1, 1, 2, false);
		T pickup = Add<T>(g);
		pickup.pickableType = type;
		return pickup;
	}

	/// <summary>A wearable pickup; the item it gives is its child, so the level rolled on pickup goes with it.</summary>
	static GameObject Wearable<T>(string name, WearableItem.WearableType type, string itemName, string setName) where T : WearableItem
	{
		WearablePickableObject pickup = Pickup<WearablePickableObject>(name, PickableObject.PickableType.WEARABLE);
		pickup.popupMessage = PopupMessage;
		// The child keeps its item script, so whatever is set on the item travels with the pickup
		// object.
		pickup.pickableItem = Child(name + "Item", pickup.transform);
		Add<tk2dSprite>(pickup.pickableItem);
		T item = Add<T>(pickup.pickableItem);
		item.wearableType = type;
		item.itemName = itemName;
		item.setName = setName;
		// Every wearable made here gives +10 health and +1 armor.
		item.healthBonus = 10;
		item.armorBonus = 1;
		return pickup.gameObject;
	}

	/// <summary>A shot: a trigger of w by h flying by its velocity, with its look (sprite or sound) and its script T.</summary>
	static GameObject Shot<T, L>(string name, string tag, float w, float h) where T : Component where L : Component
	{
		GameObject g = Engine.Prefab(name);
		g.tag = tag;
		Add<L>(g);
		// Gravity is off and the box is a trigger, so a shot moves only by the velocity given to
		// it.
		g.AddComponent<Rigidbody>().useGravity = false;
		Box(g, w, h, 1, true);
		Add<T>(g);
		return g;
	}

	/// <summary>Something bullets break; it drops coins.</summary>
	static DestructableObject Destructible(string name, string tag, float size, int health, int score)
	{
		GameObject g = Engine.Prefab(name);
		g.tag = tag;
		// The size value scales x and y only. The unit trigger box therefore covers size by size
		// world units, 1 deep.
		g.transform.localScale = new Vector3(size, size, 1);
		Add<tk2dSprite>(g);
		Box(g, 1, 1, 1, true);
		DestructableObject d = Add<DestructableObject>(g);
		d.maxHealth = health;
		d.scoreValue = score;
		d.popupMessage = PopupMessage;
		d.hurtSound = HurtSound;
		d.deathSound = DeathSound;
		// Every destructible starts with Coin as its normal drop, so Coin must already exist.
		d.normalItems.Add(Coin);
		return d;
	}

	/// <summary>What every enemy drops: coins, the loot lists, and the stage's key on its roll.</summary>
	static void EnemyLoot(DestructableObject enemy)
	{
		// Enemies drop three normal items, against the vase's one.
		enemy.normalItemsCount = 3;
		enemy.rareItems.AddRange(RareLoot);
		enemy.epicItems.AddRange(EpicLoot);
		enemy.key = Key;
	}

	// ---- small helpers ----

	public static AudioClip Clip(string name, float length = 0.5f)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		// The default length is half a second. The menu music passes 60.
		clip.length = length;
		return clip;
	}

	static GameObject Child(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		// A null parent leaves the object at the scene root, where its local position is its world
		// position.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "")
	{
		tk2dTextMesh mesh = Add<tk2dTextMesh>(Child(name, parent, x, y));
		mesh.text = text;
		return mesh;
	}

	static BoxCollider Box(GameObject g, float x, float y, float z, bool trigger)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		// The size is in local units, so the object's scale multiplies it. Cell-scaled objects
		// therefore get Cell-sized boxes.
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>Adds a component as the editor does: serialized lists and arrays start empty, strings "".</summary>
	static T Add<T>(GameObject g) where T : Component
	{
		T c = g.AddComponent<T>();
		// Walks from T up its base types. It stops at MonoBehaviour or at any type from the
		// engine's own assembly, so only game script classes are touched. DeclaredOnly lets each
		// type's private fields be reached at its own level.
		for (Type t = typeof(T); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Fields are skipped if marked NonSerialized, readonly, private without
				// SerializeField, or already holding a value. Initialized fields are therefore
				// kept.
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null)
					continue;
				// Only strings, arrays and List<> fields are filled in. Other reference fields
				// stay null. For example, a public List<GameObject> left null becomes an empty
				// list, so later AddRange calls on it work.
				if (f.FieldType == typeof(string))
					f.SetValue(c, "");
				else if (f.FieldType.IsArray)
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		return c;
	}
}
