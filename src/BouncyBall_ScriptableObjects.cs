/*
 * Asset types for ball color tables and powerup settings, created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "BouncyBall/Colors", order = 1)]
public class BouncyBall_Colors : ScriptableObject
{
    public Color[] color;
    public float[] speed;
}

[CreateAssetMenu(fileName = "Data", menuName = "BouncyBall/Powerup", order = 1)]
public class BouncyBall_PowerupData : ScriptableObject
{
    public int score;
    public int balls;
    public bool trackPaddle;
    public string sfxName;    
    /// <summary>
    /// Multiplier passed to ScalePaddle; 1 leaves the paddle size unchanged.
    /// </summary>
    public float paddleSize = 1.0f;

    public int minimumScore = 10;

    /// <summary>
    /// Relative chance of picking this powerup when three or fewer balls remain.
    /// </summary>
    public int lowBallCountWeight = 10;
}
