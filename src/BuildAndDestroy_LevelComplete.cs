/*
 * Plays the level-complete fireworks, each with a sound. PlayLevelCompleteEffects starts every
 * particle system and copies its constant start delay into a countdown. Update decreases each
 * countdown and plays the "fireworks" effect once when it reaches zero.
 */
using UnityEngine;

public class BuildAndDestroy_LevelComplete : MonoBehaviour
{
    public ParticleSystem[] fireWorks;
    public float[] fireworksStartTime;

    void Awake()
    {
        // Sized to match fireWorks; any inspector values are replaced with zeros.
        fireworksStartTime = new float[fireWorks.Length];
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < fireWorks.Length; i++)
        {
            // A countdown of zero is idle, so a firework with zero start delay never plays the
            // sound.
            if (fireworksStartTime[i] > 0)
            {
                fireworksStartTime[i] -= Time.deltaTime;
                if (fireworksStartTime[i] <= 0f)
                {
                    PlayFireworksBoom();
                }
            }
        }
    }

    public void PlayLevelCompleteEffects()
    {
        for (int i = 0; i < fireWorks.Length; i++)
        {
            fireWorks[i].Play(true);
            fireworksStartTime[i] = fireWorks[i].main.startDelay.constant;
        }
    }

    public void PlayFireworksBoom()
    {
        SoundManager.Instance.PlaySFX("fireworks");
    }
}
