/*
 * Drives the intro and menu scenes frame by frame and checks their timing, saved prefs and scene
 * changes. Menus counts frames until Application.loadedLevelName changes and finds a named
 * object's component. Each test installs the game's scenes, loads one, runs frames and clicks
 * items through LevelScene.
 */
using System;
using UnityEngine;
using Xunit;

static class Menus
{
	/// <summary>Frames run until the scene changes (at most 600).</summary>
	public static int FramesUntilLoad()
	{
		// The name is taken before any frame runs, so the count includes the frame on which the
		// load happens: a click that loads at once gives 1, and 600 means no scene changed.
		string scene = Application.loadedLevelName;
		int n = 0;
		while (Application.loadedLevelName == scene && n < 600) { Engine.Frame(); n++; }
		return n;
	}

	public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}

public class MenuTests : GameTest
{
	[Fact]
	public void IntroFadesInTypesHoldsAndMovesOn()
	{
		LevelScene.Install();
		Engine.LoadScene("Intro_1");
		IntroAnimatedText intro = UnityEngine.Object.FindObjectOfType<IntroAnimatedText>();
		Engine.RunFrames(30);
		Assert.Equal("", intro.introText.text);
		Assert.InRange(intro.blackSprite.color.a, 0.45f, 0.55f);
		// Starts at 30 because those frames already ran above.
		int frames = 30;
		while (intro.introText.text == "") { Engine.Frame(); frames++; }
		Assert.InRange(frames, 119, 123);
		Assert.Equal(1f, intro.textBounds.color.a, 1);
		string[] shown = new string[4];
		// Frames after the text first appears: the running totals 3, 27, 199 and 214 sample the
		// typing, the full line, the held line and its clearing.
		int[] steps = { 3, 24, 172, 15 };
		for (int i = 0; i < 4; i++) { Engine.RunFrames(steps[i]); shown[i] = intro.introText.text; }
		Assert.Equal(new[] { "IN", "INTRO TEXT", "INTRO TEXT", "" }, shown);
		Assert.InRange(Menus.FramesUntilLoad(), 110, 130);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The intro's music is kept: it plays beside the menu's own.
		Assert.Equal(2, Engine.ActiveComponents<MusicManager>().Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkippingMarksTheIntroShownAndAReturningPlayerGoesToTheMainMenu()
	{
		LevelScene.Install();
		Engine.LoadScene("Intro_1");
		tk2dTextMesh skip = Menus.Find<tk2dTextMesh>("Skip");
		float[] alpha = new float[4];
		for (int i = 0; i < 4; i++) { Engine.RunFrames(30); alpha[i] = skip.color.a; }
		// A tolerance of 0.05 allows for samples that land between fade steps; the four values
		// show Skip blinking in 30-frame steps.
		Assert.Equal(new[] { 0.5f, 0f, 0.5f, 1f }, alpha, (a, b) => Math.Abs(a - b) < 0.05f);
		LevelScene.Click(skip);
		Assert.Equal(1, Menus.FramesUntilLoad());
		Assert.Equal(1, PlayerPrefs.GetInt("WasAlreadyShown"));
		Assert.Single(Engine.ActiveComponents<MusicManager>());

		// Coming back from the main menu plays the intro.
		Application.LoadLevel("Intro_1");
		Engine.RunFrames(5);
		Assert.Equal("Intro_1", Application.loadedLevelName);

		// The next start (the engine writes the prefs on quit) skips it.
		PlayerPrefs.Save();
		Engine.Reset();
		PlayerPrefs.Reload();
		LevelScene.Install();
		Engine.LoadScene("Intro_1");
		Assert.Equal(1, Menus.FramesUntilLoad());
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Single(Engine.ActiveComponents<MusicManager>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MenuItemsLoadTheirSceneHalfASecondAfterTheClick()
	{
		LevelScene.Install();
		Color grey = new Color(0.5f, 0.5f, 0.5f, 1);
		// With gameOn false, Continue is greyed and its click loads nothing within 60 frames.
		PlayerGameData.Instance.gameOn = false;
		Engine.LoadScene("MainMenu");
		LevelScene.Click(Menus.Find<Transform>("Continue"));
		Engine.RunFrames(60);
		Assert.Equal(grey, Menus.Find<tk2dTextMesh>("Continue").color);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		LevelScene.Click(Menus.Find<Transform>("Scores"));
		Assert.InRange(Menus.FramesUntilLoad(), 30, 32);
		Assert.Equal("GameOver", Application.loadedLevelName);
		Engine.Frame();
		Assert.Equal("Back", Menus.Find<tk2dTextMesh>("MainMenu").text);

		PlayerGameData.Instance.gameOn = true;
		PlayerGameData.Instance.stageNumber = 5;
		LevelScene.Click(Menus.Find<Transform>("MainMenu"));
		Assert.InRange(Menus.FramesUntilLoad(), 30, 32);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Engine.Frame();
		Assert.Equal(Color.white, Menus.Find<tk2dTextMesh>("Continue").color);
		Assert.Empty(Engine.Exceptions);

		// A new game starts at once from stage 1; a script reading the GameManager while the level
		// loads, before the manager's Awake, gets the scene's manager.
		GameManager seen = null;
		// The += keeps the installed Level builder and runs this lambda after it, so seen holds
		// GameManager.Instance as it stands once the scene's objects are made.
		Engine.SceneBuilders["Level"] += () => seen = GameManager.Instance;
		LevelScene.Click(Menus.Find<Transform>("NewGame"));
		Assert.Equal(1, Menus.FramesUntilLoad());
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.Same(LevelScene.Manager, seen);
		Assert.Equal(1, PlayerGameData.Instance.stageNumber);

		// Reached from the game, the item keeps its own text and scene.
		Application.LoadLevel("GameOver");
		Engine.RunFrames(2);
		Assert.Equal("MAIN MENU", Menus.Find<tk2dTextMesh>("MainMenu").text);
		Assert.Empty(Engine.Exceptions);
	}
}
