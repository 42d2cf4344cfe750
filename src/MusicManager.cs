/*
 * Plays music through parallel arrays in which one index picks both the AudioSource and the mixer
 * snapshot, and mutes all sources together.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviourSingleton<MusicManager>
{
    public AudioMixerSnapshot[] audioMixerSnapshots;
    public AudioClip[] audioClips;
    public AudioSource[] audioSources;

    private int prevInGameMusicIndex = -1;

    public int musicIndex;

    private float transitionTime = 1f;

    [Header("Testing")]
    public bool muteMusic;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Mute(bool mute)
    {
        muteMusic = mute;
        for (int index = 0; index < audioSources.Length; index++)
        {
            audioSources[index].mute = mute;
        }
    }

    public void PlayMusic(int audioMixerIndex, int newClipIndex = 0)
    {
        prevInGameMusicIndex = musicIndex;

        musicIndex = newClipIndex;
        // newClipIndex must be valid in audioClips, and audioMixerIndex in both audioSources and
        // audioMixerSnapshots; the mixer then blends to that snapshot over transitionTime seconds.
        audioSources[audioMixerIndex].clip = audioClips[musicIndex];
        audioSources[audioMixerIndex].Play();
        audioMixerSnapshots[audioMixerIndex].TransitionTo(transitionTime);
    }
}
