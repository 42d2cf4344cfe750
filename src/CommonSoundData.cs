/*
 * Editor asset listing named sound effect clips and a separate array of music clips.
 */
using UnityEngine;

[System.Serializable]
public class SoundData
{
    public AudioClip sound;
    public string name;
}

[CreateAssetMenu(fileName = "Data", menuName = "Common/Sound Data", order = 1)]
public class CommonSoundData : ScriptableObject
{
    public SoundData[] sfx;
    public AudioClip[] music;
}
