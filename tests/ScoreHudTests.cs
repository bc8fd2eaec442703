/*
 * Runs a level to check the score threshold for levelling up and the HUD pieces that follow the
 * score, frame rate, parallax, masks and stage messages.
 */
using System.Linq;
using ThinksquirrelSoftware.Thinkscroller;
using UnityEngine;
using Xunit;

public class ScoreHudTests : GameTest
{
	static bool Shown(string text) { return Engine.ActiveComponents<tk2dTextMesh>().Any(t => t.text == text); }

	[Fact]
	public void ShootingAVasePastTheThresholdLevelsUpAndTheHudFollows()
	{
		// Starting 5 below 50000, the vase shot must add at least 10 points and bring level 2.
		GameManager gm = NewRun.Level(d => d.score = 49995);
		NewRun.Put(LevelScene.Decoration, 2);
		Input.Press("left shift");
		Engine.RunFrames(20);
		Input.Release("left shift");

		Assert.True(gm.Score >= 50005);
		Assert.Equal(gm.Score.ToString(), gm.playerScore.text);
		Assert.Equal("Level: 2", gm.playerLevel.text);
		Assert.Equal(40f, gm.curExp.dimensions.x);
		Assert.True(Shown("LEVEL UP!"));
		NewRun.Seconds(2);
		Assert.False(Shown("LEVEL UP!"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ThresholdGrowsWithTheLevelAndTheHudPiecesRun()
	{
		GameManager gm = NewRun.Level(d => d.level = 2);
		gm.IncreaseScore(75000);
		Assert.Equal(50f, gm.curExp.dimensions.x);
		// From level 2, 75000 + 24999 = 99999 points keep level 2, and the next point, reaching
		// 100000, gives level 3.
		gm.IncreaseScore(24999);
		Assert.Equal(2, gm.Level);
		gm.IncreaseScore(1);
		Assert.Equal(3, gm.Level);

		HUDFPS counter = GameObject.Find("FPS").GetComponent<HUDFPS>();
		GameObject parent = new GameObject("Panel");
		parent.AddComponent<MeshRenderer>();
		parent.transform.position = new Vector3(3, 4, 5);
		parent.transform.localScale = new Vector3(6, 2, 1);
		GameObject mask = new GameObject("Mask");
		mask.transform.parent = parent.transform;
		mask.transform.position = new Vector3(0, 0, -1);
		mask.AddComponent<GetMaskWidthByParent>();
		mask.AddComponent<tk2dUIMask>();
		Engine.RunFrames(1);
		Vector2 scrolled = Parallax.offset;
		// Moving the player 1.5 to the right must scroll the parallax offset by 1.5.
		LevelScene.Player.transform.position += new Vector3(1.5f, 0, 0);
		Engine.RunFrames(1);
		// The stage message sits in front of the camera; the black sprite fades out with the stage text.
		Transform cam = gm.camera.transform;
		PupupStaticMessageScript message = Engine.ActiveComponents<PupupStaticMessageScript>().Single();
		Assert.Same(cam, message.transform.parent);
		Assert.Equal(cam.position + new Vector3(0, 2, 4), message.transform.position);
		Assert.True(Shown("LOADING..."));
		Assert.Equal(1.5f, Parallax.offset.x - scrolled.x, 3);
		// The mask takes its parent's scale (6, 2) as its size and the parent's x and y (3, 4)
		// while keeping its own z of -1.
		Assert.Equal(new Vector2(6, 2), mask.GetComponent<tk2dUIMask>().size);
		Assert.Equal(new Vector3(3, 4, -1), mask.transform.position);

		NewRun.Seconds(2.5f);
		// The engine runs 60 frames per second, so the counter reads 60.00.
		Assert.Equal("60.00 FPS", counter.textMesh.text);
		Assert.Empty(Engine.ActiveComponents<PupupStaticMessageScript>());
		Assert.False(Shown("LOADING..."));
		Assert.Empty(Engine.ActiveComponents<FadeOut>());
		Assert.Empty(Engine.Exceptions);
	}
}
