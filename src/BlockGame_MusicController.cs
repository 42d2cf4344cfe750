/*
 * Switches mixer snapshots between level-map and in-game music, starting on the level map, and can
 * pick a new random in-game clip.
 */
using UnityEngine;
using UnityEngine.Audio;

public class BlockGame_MusicController : MonoBehaviourSingleton<BlockGame_MusicController>
{
    public AudioMixerSnapshot levelMap;
    public AudioMixerSnapshot inGame;
    public AudioClip[] inGameClips;
    public AudioSource levelMapAudioSource;
    public AudioSource inGameAudioSource;

    private int prevInGameMusicIndex = -1;
    private float transitionTime = 1.0f;

    protected override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    public void Start()
    {
        PlayLevelMapMusic();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayLevelMapMusic()
    {
        levelMap.TransitionTo(transitionTime);
    }

    public void PlayInGameMusic(bool changeInGameMusic)
    {
        if(changeInGameMusic)
        {
            int selectMusic = prevInGameMusicIndex;
            // Rerolls until the pick differs from the last clip. With one clip, the -1 start
            // forces a single roll of 0, which is then reused. With three clips and a previous
            // pick of 1, it ends on 0 or 2.
            while(selectMusic == prevInGameMusicIndex && (inGameClips.Length > 1 || selectMusic < 0))
            {
                selectMusic = Random.Range(0, inGameClips.Length);
            }
            prevInGameMusicIndex = selectMusic;

            inGameAudioSource.clip = inGameClips[selectMusic];
        }
        inGameAudioSource.Play();
        inGame.TransitionTo(transitionTime);        
    }

}
