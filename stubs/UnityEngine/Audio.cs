// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixers):
// sources and snapshots record what they were told; nothing is heard.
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
		public bool mute, loop, playOnAwake = true;
		public float volume = 1f, pitch = 1f, time;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		/// <summary>What was played, in order: the clip's name, and the volume for one-shots.</summary>
		[NonSerialized] public List<string> played = new List<string>();
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; played.Add(clip != null ? clip.name : ""); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add((clip != null ? clip.name : "") + "@" + volumeScale.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		public bool SetFloat(string name, float value) { return true; }
		public AudioMixerSnapshot FindSnapshot(string name) { return new AudioMixerSnapshot { name = name }; }
	}
	public class AudioMixerGroup : Object { public AudioMixer audioMixer; }

	/// <summary>Records the transitions it was told to make.</summary>
	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer;
		public int transitions { get; private set; }
		public static AudioMixerSnapshot lastTransition { get; private set; }
		public void TransitionTo(float timeToReach) { transitions++; lastTransition = this; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get { return "Scene"; } }
		public int buildIndex { get { return 0; } }
		public bool isLoaded { get { return true; } }
	}
	public enum LoadSceneMode { Single, Additive }
	/// <summary>One scene: host/ builds it; loading a scene by name only logs.</summary>
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return default; }
		public static void LoadScene(string sceneName) { Debug.Log("SceneManager.LoadScene: " + sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Debug.Log("SceneManager.LoadScene: " + sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
	}
}
