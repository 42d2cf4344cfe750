/*
 * Plays named sound effects as one-shots on one AudioSource, each name with its own cooldown.
 * SetSoundData registers every clip with a zero cooldown. PlaySFX plays a clip only when its
 * cooldown has run out and then restarts it, and Update counts every cooldown down by frame time.
 * Vibrate keeps its own time-based throttle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    public CommonSoundData soundData;

    public Hashtable sfxHashTable = new Hashtable();

    public int maxSoundsInSoundToPlayQueue = 50;

    public AudioSource audioSource;
    public Queue<string> soundToPlayQueue;
    public Queue<float> volumeToPlayQueue;

    public Hashtable lastPlayed = new Hashtable();
    public float maxTimeToReplaySound = 0.5f;

    public float lastVibrate = 0.0f;
    public float maxTimeBetweenVibrate = 0.1f;

    protected override void Awake()
    {
        base.Awake();

        audioSource = GetComponent<AudioSource>();
        soundToPlayQueue = new Queue<string>(maxSoundsInSoundToPlayQueue);
        volumeToPlayQueue = new Queue<float>(maxSoundsInSoundToPlayQueue);
    }

    protected void Start()
    {
    }

    /// <summary>
    /// Must run before PlaySFX for a name; a later call with new data overwrites same-named entries
    /// and keeps the rest.
    /// </summary>
    public void SetSoundData(CommonSoundData soundDataRef)
    {
        soundData = soundDataRef;
        for (int i = 0; i < soundData.sfx.Length; ++i)
        {
            sfxHashTable[soundData.sfx[i].name] = soundData.sfx[i].sound;
            lastPlayed[soundData.sfx[i].name] = 0.0f;
        }
    }

    void Update()
    {
        if (soundData != null)
        {
            for (int i = 0; i < soundData.sfx.Length; ++i)
            {
                // Counting stops once a value reaches zero, so it ends at most one frame's time
                // below zero.
                if ((float)lastPlayed[soundData.sfx[i].name] > 0.0f)
                {
                    lastPlayed[soundData.sfx[i].name] = (float)lastPlayed[soundData.sfx[i].name] - Time.deltaTime;
                }
            }
        }
    }

    public AudioSource GetAudioSource()
    {
        return audioSource;
    }

    public void PlaySFX(string name)
    {
        PlaySFX(name, 1.0f);
    }

    public void PlaySFX(string name, float volume)
    {
        // An unregistered name has no clip, so it is skipped before its cooldown entry is read.
        if (sfxHashTable[name] != null && (float)lastPlayed[name] <= 0.0f)
        {
            GetAudioSource().PlayOneShot((AudioClip)sfxHashTable[name], volume);
            // With maxTimeToReplaySound at 0.5, repeat calls for the same name within half a
            // second are dropped.
            lastPlayed[name] = maxTimeToReplaySound;
        }
    }

    public void Vibrate()
    {
        // Updates lastVibrate only when more than maxTimeBetweenVibrate seconds have passed and
        // audio is not muted.
        if (Time.realtimeSinceStartup - lastVibrate > maxTimeBetweenVibrate && !audioSource.mute)
        {
            lastVibrate = Time.realtimeSinceStartup;
        }
    }
}
