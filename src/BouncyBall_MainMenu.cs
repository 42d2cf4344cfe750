/*
 * Shows the board's high score and starts a round from a menu button or from a rewarded-ad event
 * string. Each start sets the game manager to InGame, which swaps canvases, then has the board
 * count down with a given number of balls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BouncyBall_MainMenu : MonoBehaviour
{
    int highScore;

    public Text highScoreText;

    public int normalBallStart = 10;
    public int specialBallStart = 15;

    void Start()
    {
    }
    void Update()
    {
        // Checks every frame but rewrites the text only on a change; the cached value starts at 0,
        // so nothing is written while the high score is 0.
        if (BouncyBall_BoardManager.instance.GetHighScore() != highScore)
        {
            highScore = BouncyBall_BoardManager.instance.GetHighScore();
            highScoreText.text = "High score: " + highScore;
        }
    }
    public void StartGameNormal()
    {
        BouncyBall_GameManager.instance.SetGameState(BouncyBall_GameManager.GameState.InGame);
        BouncyBall_BoardManager.instance.PrepareToStartGame(normalBallStart);
    }
    public void StartGameSpecial()
    {
    }
    public void ShowLeaderboard()
    {
    }

    void onAppLovinEventReceived(string ev)
    {
        // Events are matched by substring, and only reward approval starts a round, with
        // specialBallStart balls instead of normalBallStart.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            // User has fully watched the ad
            BouncyBall_GameManager.instance.SetGameState(BouncyBall_GameManager.GameState.InGame);
            BouncyBall_BoardManager.instance.PrepareToStartGame(specialBallStart);

        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            // The rewarded ad displayed successfully
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            // The rewarded ad failed to show.
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            //The rewarded ad was closed. 
        }
    }
}
