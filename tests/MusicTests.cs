/*
 * Builds a bare music object and runs frames to check the track order, the 25 s loop per track,
 * the start volume and the music-off setting. A single track must loop without end, and the first
 * track must vary between starts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
	static AudioSource Music(params AudioClip[] tracks)
	{
		AudioSource source = null;
		// source is set inside the callback, so it is read only after Build has returned.
		Engine.Build(() =>
		{
			GameObject music = new GameObject("MusicManager");
			source = music.AddComponent<AudioSource>();
			music.AddComponent<MusicManager>().tracks = tracks;
		});
		return source;
	}

	[Fact]
	public void TracksPlayInTurnEachLoopedFor25sThenLeftToFinish()
	{
		List<AudioClip> tracks = new List<AudioClip> { LevelScene.Clip("A", 10), LevelScene.Clip("B", 10), LevelScene.Clip("C", 10) };
		AudioSource music = Music(tracks.ToArray());
		Assert.Equal(0.7f, music.volume);
		AudioClip first = music.clip;
		List<AudioClip> played = new List<AudioClip> { first };
		List<int> starts = new List<int> { 0 };
		for (int frame = 1; frame <= 60 * 100; frame++)
		{
			Engine.Frame();
			// Looping at 24 s and no longer at 27 s: the loop is dropped in between, and the track
			// plays on to its end.
			if (frame == 60 * 24) Assert.True(music.loop && music.isPlaying);
			if (frame == 60 * 27) Assert.True(!music.loop && music.isPlaying);
			if (music.clip != played[played.Count - 1]) { played.Add(music.clip); starts.Add(frame); }
		}
		// Three tracks in 100 s: one every 10 s pass after the 25 s loop ends (30 s), plus the 1 s gap.
		Assert.Equal(4, played.Count);
		for (int i = 1; i < played.Count; i++)
		{
			// Each track is the one after the last in the list, wrapping from C back to A.
			Assert.Equal((tracks.IndexOf(played[i - 1]) + 1) % tracks.Count, tracks.IndexOf(played[i]));
			// 31 to 32 s between starts: starts near frames 0, 1860, 3720 and 5580 give four clips
			// in 6000 frames.
			Assert.InRange(starts[i] - starts[i - 1], 60 * 31, 60 * 32 + 1);
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASingleTrackLoopsForGoodAndMusicOffIsSilent()
	{
		PlayerGameData.Instance.isMusicOn = false;
		PlayerGameData.Instance.SaveData();
		AudioClip only = LevelScene.Clip("Only", 10);
		AudioSource music = Music(only);
		Assert.Equal(0f, music.volume);
		for (int second = 1; second <= 100; second++)
		{
			Engine.RunFrames(60);
			Assert.True(music.clip == only && music.loop && music.isPlaying, "stopped at " + second + " s");
		}

		// The start is random: over a few starts more than one track comes first.
		HashSet<string> firsts = new HashSet<string>();
		for (int i = 0; i < 20; i++) firsts.Add(Music(LevelScene.Clip("A", 10), LevelScene.Clip("B", 10), LevelScene.Clip("C", 10)).clip.name);
		Assert.True(firsts.Count > 1);
	}
}
