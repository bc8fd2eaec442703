// Stand-in for the Unity engine's Animator, Animation and ParticleSystem: state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}
	}

	public class Animation : Behaviour
	{
		// Name of the animation last passed to Play, null before any.
		[NonSerialized] public string lastPlayed;

		public bool Play(string animation)
		{
			lastPlayed = animation;
			return true;
		}

		// The animation last played counts as playing.
		public bool IsPlaying(string name) { return lastPlayed == name; }
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
