// Stand-in for the Unity engine's AudioClip and AudioSource: state only, nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Settable here so the host can give clips their length (seconds).
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool playOnAwake = true;
		[SerializeField] private bool looping;
		// The last clip given to PlayOneShot, and how many one-shots were played.
		[NonSerialized] public AudioClip lastOneShot;
		[NonSerialized] public int oneShotCount;
		[NonSerialized] private bool playing;
		[NonSerialized] private float playStart;

		public bool loop
		{
			get { return looping; }
			set
			{
				// Looping turned off while playing: the pass under way plays to its end.
				if (looping && !value && playing && clip != null && clip.length > 0)
					playStart += Mathf.Floor((Time.time - playStart) / clip.length) * clip.length;
				looping = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				return looping || Time.time - playStart < clip.length;
			}
		}

		public void Play()
		{
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>Plays the clip on a new object at the position, removed once the clip has played.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			lastOneShot = clip;
			oneShotCount++;
		}
	}
}
