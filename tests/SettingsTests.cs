/*
 * Loads the main menu to check the music and sound switches and the rate-us reminder, with
 * restarts done by Engine.Reset and PlayerPrefs.Reload so that values come only from the saved
 * file. LoadSettings finds the music source and the four switch items by their object names.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	/// <summary>
	/// The colour of a switch that is not selected; the selected one is white.
	/// </summary>
	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1);
	MenuItemSetMusicOn musicOn;
	MenuItemSetMusicOff musicOff;
	MenuItemSetSoundOn soundOn;
	MenuItemSetSoundOff soundOff;
	AudioSource music;

	void LoadSettings()
	{
		LevelScene.Install();
		Engine.LoadScene("MainMenu");
		music = GameObject.Find("MusicManager").audio;
		musicOn = GameObject.Find("MusicOn").GetComponent<MenuItemSetMusicOn>();
		musicOff = GameObject.Find("MusicOff").GetComponent<MenuItemSetMusicOff>();
		soundOn = GameObject.Find("SoundOn").GetComponent<MenuItemSetSoundOn>();
		soundOff = GameObject.Find("SoundOff").GetComponent<MenuItemSetSoundOff>();
	}

	static void ClickAndWait(Component item) { LevelScene.Click(item); Engine.RunFrames(35); }

	[Fact]
	public void MusicAndSoundSwitchesSaveTheirFlagsForTheNextStart()
	{
		LoadSettings();
		Assert.Equal(0.7f, music.volume);
		ClickAndWait(musicOff);
		ClickAndWait(soundOff);
		Assert.False(PlayerGameData.Instance.isMusicOn);
		Assert.False(PlayerGameData.Instance.isSoundOn);
		Assert.Equal(0f, music.volume);
		Assert.Equal(Grey, musicOn.GetComponent<tk2dTextMesh>().color);
		Assert.Equal(Color.white, musicOff.GetComponent<tk2dTextMesh>().color);
		Assert.Equal(Grey, soundOn.GetComponent<tk2dTextMesh>().color);

		// A restart: the flags come back from the file; the music starts silent, the click sound too.
		Engine.Reset();
		PlayerPrefs.Reload();
		LoadSettings();
		Assert.False(PlayerGameData.Instance.isMusicOn);
		Assert.False(PlayerGameData.Instance.isSoundOn);
		Assert.Equal(0f, music.volume);
		ClickAndWait(musicOn);
		// Sound is still off, so the switch's own click sound plays at volume 0, while the music
		// comes back at 1 rather than the 0.7 of a first start.
		Assert.Equal(0f, musicOn.audio.volume);
		Assert.Equal(1f, music.volume);
		Assert.Equal(Grey, musicOff.GetComponent<tk2dTextMesh>().color);
		ClickAndWait(soundOn);
		Assert.True(PlayerGameData.Instance.isSoundOn);
		Assert.Equal(Grey, soundOff.GetComponent<tk2dTextMesh>().color);
		Assert.Empty(Engine.Exceptions);
	}

	static IOSRateUsPopUp Popup() { return Object.FindObjectOfType<IOSRateUsPopUp>(); }

	static int SavedAnswer()
	{
		PlayerPrefs.Reload();
		// 99 marks that no answer is saved, unlike the 0, 1 and -1 answers.
		return PlayerPrefs.HasKey("wasAlreadyRated") ? PlayerPrefs.GetInt("wasAlreadyRated") : 99;
	}

	[Fact]
	public void RateUsReminderAsksEvery300sOutsideScenes2And6AndSavesTheAnswer()
	{
		Engine.Scenes.AddRange(LevelScene.SceneNames);
		Engine.LoadScene("MainMenu");
		Assert.NotNull(PlayerGameData.Instance);
		Engine.RunFrames(300 * 60 - 2);
		Assert.Null(Popup());
		// Nothing appears at 300 s less 2 frames (17998 frames), and a popup is there 3 frames
		// later; REMIND saves 0.
		Engine.RunFrames(3);
		Popup().Answer(IOSDialogResult.REMIND);
		Assert.Equal(0, SavedAnswer());

		// Scene 2 holds it back; it comes within 5 s of leaving.
		Engine.LoadScene("Level");
		Engine.RunFrames(400 * 60);
		Assert.Null(Popup());
		Engine.LoadScene("GameOver");
		Engine.RunFrames(5 * 60 + 2);
		Popup().Answer(IOSDialogResult.RATED);
		Assert.Equal(1, SavedAnswer());
		// After RATED, another 300 s bring no popup.
		Engine.RunFrames(300 * 60 + 2);
		Assert.Null(Popup());

		// Declined on a fresh install: asked no more, on the next start either.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Engine.Reset();
		PlayerPrefs.Reload();
		Engine.Scenes.AddRange(LevelScene.SceneNames);
		Engine.LoadScene("MainMenu");
		Assert.Equal(0, PlayerGameData.Instance.wasAlreadyRated);
		Engine.RunFrames(300 * 60 + 2);
		Popup().Answer(IOSDialogResult.DECLINED);
		Assert.Equal(-1, SavedAnswer());
		Engine.Reset();
		PlayerPrefs.Reload();
		Assert.Equal(-1, PlayerGameData.Instance.wasAlreadyRated);
		// The declined answer, -1, came back after the restart, and 600 s bring no popup.
		Engine.RunFrames(600 * 60);
		Assert.Null(Popup());
	}
}
