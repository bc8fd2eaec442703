// Stand-in for the 2D Toolkit sprite animator: records the name of the clip last played.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	// Name of the clip last passed to Play, null before any.
	[NonSerialized] public string playedClip;

	public void Play(string name)
	{
		playedClip = name;
	}
}
