// Stand-in for Unity's audio (AudioSource, AudioClip, UnityEngine.Audio mixer snapshots) and
// UnityEngine.SceneManagement: sources and snapshots record what they were told; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		/// <summary>What was played, in order: the clip's name, and the volume for one-shots.</summary>
		[NonSerialized] public List<string> played = new List<string>();
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; played.Add(clip != null ? clip.name : ""); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add((clip != null ? clip.name : "") + "@" + volumeScale.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

}

namespace UnityEngine.Audio
{
	/// <summary>Records the transitions it was told to make.</summary>
	public class AudioMixerSnapshot : Object
	{
		public int transitions { get; private set; }
		public static AudioMixerSnapshot lastTransition { get; private set; }
		public void TransitionTo(float timeToReach) { transitions++; lastTransition = this; }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>One scene, which host/ builds: the scripts import this namespace and call nothing in it.</summary>
	public static class SceneManager
	{
	}
}
