/*
 * Plays background music from a track list, starting near a random index and cycling in order.
 * Each track loops for at least 25 seconds, then finishes its current playthrough, followed by a
 * one-second gap before the next track.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour {
	
	public AudioClip[] tracks;
	
	/// <summary>
	/// Never read.
	/// </summary>
	private int repeatCounter = 5;
	
	private AudioClip currentTrack;
	private int curRepeatCounter;
	private int currentTrackIndex;
	
	private void Awake(){	
		this.currentTrackIndex = Random.Range(0, tracks.Length);
		this.StartCoroutine(this.PlayingLoop());

		audio.volume = PlayerGameData.Instance.isMusicOn ? 0.7f : 0;
	}
	
	private IEnumerator PlayingLoop(){
		// With a single track it loops for good.
		if (tracks.Length == 1){
			this.audio.loop = true;
			this.audio.clip = tracks[0];
			this.audio.Play();
			yield break;
		}
		while(true){
			this.audio.loop = true;
			// The index moves on before playing, so the random pick itself is skipped: with 3
			// tracks and a pick of 2, track 0 plays first.
			this.currentTrackIndex ++;
			if (this.currentTrackIndex >= tracks.Length){
				this.currentTrackIndex = 0;
			}
			this.audio.clip = this.tracks[this.currentTrackIndex];
			this.audio.Play();
			yield return new WaitForSeconds(25.0f);
			// Turning loop off lets the clip end at its natural finish instead of cutting it at 25
			// seconds.
			this.audio.loop = false;
			while(this.audio.isPlaying){
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
}
