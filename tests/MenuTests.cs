using System;
using UnityEngine;
using Xunit;

/// <summary>What a menu scene file holds, made small: the camera and clickable text items.</summary>
static class Menus
{
	public static void Camera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
	}

	public static T Item<T>(string text, float y, string sceneName = "") where T : Component
	{
		GameObject g = new GameObject(text);
		g.transform.position = new Vector3(0, y, 0);
		g.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 1);
		g.AddComponent<tk2dTextMesh>().text = text;
		T item = g.AddComponent<T>();
		item.GetType().GetField("sceneName")?.SetValue(item, sceneName);
		return item;
	}

	/// <summary>A mouse press at the object's point on the screen of the orthographic main camera.</summary>
	public static void Click(Component item)
	{
		Camera cam = UnityEngine.Camera.main;
		Vector3 d = item.transform.position - cam.transform.position;
		float h = 2 * cam.orthographicSize, w = h * Screen.width / Screen.height;
		Input.Click(new Vector3((d.x / w + 0.5f) * Screen.width, (d.y / h + 0.5f) * Screen.height, 0));
	}

	/// <summary>Frames run until the scene changes (at most 600).</summary>
	public static int FramesUntilLoad()
	{
		string scene = Application.loadedLevelName;
		int n = 0;
		while (Application.loadedLevelName == scene && n < 600) { Engine.Frame(); n++; }
		return n;
	}
}

public class MenuTests : GameTest
{
	IntroAnimatedText intro;
	MainMenuFromIntroScript skip;

	void InstallIntro()
	{
		LevelScene.Install();
		Engine.SceneBuilders["Intro_1"] = () =>
		{
			Menus.Camera();
			GameObject music = new GameObject("MusicManager");
			music.AddComponent<AudioSource>();
			music.AddComponent<MusicManager>().tracks = new[] { new AudioClip() };
			music.AddComponent<DontDestrOnLoadScript>();
			intro = new GameObject("Intro").AddComponent<IntroAnimatedText>();
			intro.textBounds = new GameObject("Bounds").AddComponent<tk2dSlicedSprite>();
			intro.introText = new GameObject("Text").AddComponent<tk2dTextMesh>();
			intro.introText.text = "ONCE UPON";
			intro.blackSprite = new GameObject("Black").AddComponent<tk2dSprite>();
			intro.blackSprite.color = Color.black;
			intro.nextSceneName = "MainMenu";
			skip = Menus.Item<MainMenuFromIntroScript>("SKIP", -4, "MainMenu");
		};
	}

	[Fact]
	public void IntroFadesInTypesHoldsAndMovesOn()
	{
		InstallIntro();
		Engine.LoadScene("Intro_1");
		Engine.RunFrames(30);
		Assert.Equal("", intro.introText.text);
		Assert.InRange(intro.blackSprite.color.a, 0.45f, 0.55f);
		int frames = 30;
		while (intro.introText.text == "") { Engine.Frame(); frames++; }
		Assert.InRange(frames, 119, 123);
		Assert.Equal(1f, intro.textBounds.color.a, 1);
		string[] shown = new string[4];
		int[] steps = { 3, 21, 175, 10 };
		for (int i = 0; i < 4; i++) { Engine.RunFrames(steps[i]); shown[i] = intro.introText.text; }
		Assert.Equal(new[] { "ON", "ONCE UPON", "ONCE UPON", "" }, shown);
		Assert.InRange(Menus.FramesUntilLoad(), 110, 130);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkippingMarksTheIntroShownAndAReturningPlayerGoesToTheMainMenu()
	{
		InstallIntro();
		Engine.LoadScene("Intro_1");
		tk2dTextMesh text = skip.GetComponent<tk2dTextMesh>();
		float[] alpha = new float[4];
		for (int i = 0; i < 4; i++) { Engine.RunFrames(30); alpha[i] = text.color.a; }
		Assert.Equal(new[] { 0.5f, 0f, 0.5f, 1f }, alpha, (a, b) => Math.Abs(a - b) < 0.05f);
		Menus.Click(skip);
		Assert.Equal(1, Menus.FramesUntilLoad());
		Assert.Equal(1, PlayerPrefs.GetInt("WasAlreadyShown"));
		Assert.Null(GameObject.Find("MusicManager"));

		// Coming back from the main menu plays the intro.
		Application.LoadLevel("Intro_1");
		Engine.RunFrames(5);
		Assert.Equal("Intro_1", Application.loadedLevelName);

		// The next start (the engine writes the prefs on quit) skips it.
		PlayerPrefs.Save();
		Engine.Reset();
		PlayerPrefs.Reload();
		InstallIntro();
		Engine.LoadScene("Intro_1");
		Assert.Equal(1, Menus.FramesUntilLoad());
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("MusicManager"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MenuItemsLoadTheirSceneHalfASecondAfterTheClick()
	{
		LevelScene.Install();
		ContinueMenuItemScript resume = null;
		MenuItemSript scores = null;
		MenuItemScriptSceneDependant again = null;
		Color grey = new Color(0.5f, 0.5f, 0.5f, 1);
		Engine.SceneBuilders["MainMenu"] = () =>
		{
			Menus.Camera();
			resume = Menus.Item<ContinueMenuItemScript>("CONTINUE", 1, "Level");
			resume.GetComponent<tk2dTextMesh>().color = grey;
			scores = Menus.Item<MenuItemSript>("SCORES", -1, "GameOver");
			new GameObject("Keeper").AddComponent<DontDestrOnLoadScript>();
		};
		Engine.SceneBuilders["GameOver"] = () =>
		{
			Menus.Camera();
			again = Menus.Item<MenuItemScriptSceneDependant>("PLAY AGAIN", 0, "Level");
		};
		PlayerGameData.Instance.gameOn = false;
		Engine.LoadScene("MainMenu");
		Menus.Click(resume);
		Engine.RunFrames(60);
		Assert.Equal(grey, resume.GetComponent<tk2dTextMesh>().color);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Menus.Click(scores);
		Assert.InRange(Menus.FramesUntilLoad(), 30, 32);
		Assert.Equal("GameOver", Application.loadedLevelName);
		Engine.Frame();
		Assert.Equal("Back", again.GetComponent<tk2dTextMesh>().text);
		Assert.NotNull(GameObject.Find("Keeper"));

		PlayerGameData.Instance.gameOn = true;
		Menus.Click(again);
		Assert.InRange(Menus.FramesUntilLoad(), 30, 32);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Engine.Frame();
		Assert.Equal(Color.white, resume.GetComponent<tk2dTextMesh>().color);
		Assert.Empty(Engine.Exceptions);
		Menus.Click(resume);
		Assert.InRange(Menus.FramesUntilLoad(), 30, 32);
		Assert.Equal("Level", Application.loadedLevelName);

		// Reached from the game, the item keeps its own text and scene.
		Application.LoadLevel("GameOver");
		Engine.RunFrames(2);
		Assert.Equal("PLAY AGAIN", again.GetComponent<tk2dTextMesh>().text);
	}
}
