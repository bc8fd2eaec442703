/*
 * Loads the level-completed scene with a set level, coin count and best score, and records each
 * counter's number every frame for 75 frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoreScreenTests : GameTest
{
	[Fact]
	public void CountersRollUpFromZeroToTheStoredValues()
	{
		PlayerGameData.Instance.level = 7;
		PlayerGameData.Instance.coins = 80;
		PlayerPrefs.SetInt("bestScore", 4200);
		LevelScene.Install();
		Engine.LoadScene("LevelCompleted");
		AbstractScoreAnimator[] counters = { Menus.Find<LevelAnimator>("LevelAnimator"), Menus.Find<CoinsAnimator>("CoinsAnimator"), Menus.Find<BestScoreAnimator>("BestScoreAnimator") };
		int[] finals = { 7, 80, 4200 };
		List<int>[] shown = { new List<int>(), new List<int>(), new List<int>() };
		for (int frame = 0; frame < 75; frame++)
		{
			Engine.Frame();
			for (int i = 0; i < counters.Length; i++)
			{
				string text = counters[i].textMesh.text;
				Assert.StartsWith(counters[i].prefixText, text);
				shown[i].Add(int.Parse(text.Substring(counters[i].prefixText.Length)));
			}
		}
		for (int i = 0; i < counters.Length; i++)
		{
			// The first frame shows at most a sixtieth of the final value (0 for 7, 1 for 80, 70
			// for 4200); by frame 30 the number is strictly between, and it never goes down.
			Assert.InRange(shown[i][0], 0, finals[i] / 60);
			Assert.InRange(shown[i][30], 1, finals[i] - 1);
			for (int f = 1; f < shown[i].Count; f++)
				Assert.True(shown[i][f] >= shown[i][f - 1]);
			Assert.Equal(finals[i], shown[i][shown[i].Count - 1]);
		}
		Assert.Empty(Engine.Exceptions);
	}
}
