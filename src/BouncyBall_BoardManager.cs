/*
 * Runs one round of the ball game by polling in Update. Init builds a fixed pool of balls and one
 * copy of each powerup prefab up front. PrepareToStartGame starts a countdown, and when it ends
 * Update calls StartGame, which parks every pooled ball and queues the starting number. During
 * play, Update counts live balls each frame, fires and releases waiting balls on timers, changes
 * Time.timeScale and spawns powerups when few balls remain, and calls GameOver once the count
 * drops to zero after having been positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class BouncyBall_BoardManager : MonoBehaviour
{
    /// <summary>
    /// The first Awake stores itself here and any later copy destroys its own GameObject; other
    /// scripts reach the board through this field.
    /// </summary>
    public static BouncyBall_BoardManager instance = null;

    public BouncyBall_Paddle paddle;
    public BouncyBall_Ball ballRef;
    public Color[] ballColors;
    public float[] ballSpeeds;

    public Text scoreText;
    public Text ballsLeftText;
    public Text ballsLeftWarning;
    public Text startCounterText;
    /// <summary>
    /// Seconds since PrepareToStartGame; Update turns it into the countdown text and calls
    /// StartGame when it reaches gameStartTime.
    /// </summary>
    float currentGameStartTimer;

    int score = 0;
    int highScore = 0;

    int ballsLeft;
    /// <summary>
    /// Time scale used when one, two or three balls remain, indexed by count minus one; a count
    /// with no entry leaves the time scale as it was.
    /// </summary>
    public float[] lowBallCountSpeed;

    /// <summary>
    /// Stored by PrepareToStartGame and used only when the countdown ends and StartGame queues the
    /// balls.
    /// </summary>
    int numStartBalls = 0;
    Vector3 mousePosition;
    Vector3 tempPosition;

    /// <summary>
    /// Seconds since the last shot; compared against fireDelay, which Update recomputes every
    /// frame.
    /// </summary>
    float timeToFire = 0.0f;
    float timeToBallStart = 0.0f;
    int burstCounter = 0;

    /// <summary>
    /// Armed only after more than three balls have been counted, so the low-ball warning and speed
    /// change can't fire while a round is still filling up.
    /// </summary>
    bool startGameLowBallCheck;

    public GameObject gameOverContainer;
    public Text gameOverText;
    /// <summary>
    /// Armed once any ball is counted, so a zero count before the first ball is live does not end
    /// the game.
    /// </summary>
    bool startGameOverCheck;

    public BouncyBall_Powerup[] powerupsRef;
    /// <summary>
    /// Scene copies made from powerupsRef in Init; SendPowerup always picks from this array, never
    /// from the prefabs.
    /// </summary>
    public BouncyBall_Powerup[] powerups;
    float powerupTime = 0.0f;
    /// <summary>
    /// Set by the powerup itself through SetPowerupInPlay; the spawn timer stays paused while it is
    /// true.
    /// </summary>
    bool powerupInPlay;
    public int powerupStartScore;

    public ParticleSystem powerupFX;
    public Camera mainCamera;
    
    /// <summary>
    /// Read by powerups to place their spawn height and to decide when they have fallen off the
    /// board.
    /// </summary>
    public float gameBoardStartingY = -533.002f;
    
    public enum BoardState { MainMenu, StartingGame, InGame, GameOver };
    BoardState boardState = BoardState.MainMenu;


    public string ballsLeftWarningText = "balls left!";

    public int speedUpAfterScore = 10;
    public float speedUpMultiplier = 5f;

    public int burstStartAfterScore = 30;
    public float gameStartTime = 1.0f;

    // this is a fixed number of max balls
    static int maxBalls = 1024;
    /// <summary>
    /// Every ball comes from this pool; the board only changes their states and never creates or
    /// destroys balls after Init.
    /// </summary>
    BouncyBall_Ball[] balls = new BouncyBall_Ball[maxBalls];
    /// <summary>
    /// Parking spot for unused and queued balls.
    /// </summary>
    Vector3 startBallPosition = new Vector3(0, 0, 20);
    public float singleFireDelay = 1.0f;
    float fireDelay = 1.0f;
    public float ballStartDelay = 1.0f;

    public int maxInBurst = 3;
    public float burstFireDelay = 0.2f;
    /// <summary>
    /// Number of shots in the current burst; Update draws a new one after burstCounter reaches it.
    /// </summary>
    int currentBurst = 1;

    public float powerupDelayBetweenPowerups = 100f;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        Init();
    }
    void Init()
    {
        // create all balls we'll ever need ahead of time
        for (int i = 0; i < maxBalls; i++)
        {
            BouncyBall_Ball bouncyBall = Instantiate(ballRef);
            bouncyBall.transform.SetParent(this.transform);
            bouncyBall.transform.localScale = new Vector3(24, 24, 1);
            bouncyBall.transform.localPosition = startBallPosition;
            // Out keeps a new ball outside the InPlay–InBay range that Update counts.
            bouncyBall.SetBallState(BouncyBall_Ball.BallState.Out);

            balls[i] = bouncyBall;
        }

        // turn off all ball to ball collisions
        // powerup to powerup ball, ball to wall ignore physics (we handle with script), ball to ball ignore physics (we handle with script)
        Physics2D.IgnoreLayerCollision(8, 9);
        Physics2D.IgnoreLayerCollision(9, 9);
        Physics2D.IgnoreLayerCollision(10, 10);

        // create all non-ball items
        powerups = new BouncyBall_Powerup[powerupsRef.Length];
        for (int i = 0; i < powerupsRef.Length; i++)
        {
            BouncyBall_Powerup powerup = Instantiate(powerupsRef[i]);
            powerup.transform.SetParent(this.transform);
            // SetParent keeps world scale by default, so the local scale is set back to the
            // prefab's own value under the board.
            powerup.transform.localScale = powerupsRef[i].transform.localScale;
            powerup.transform.localPosition = startBallPosition;
            powerups[i] = powerup;
        }


        // disable all debug items
        startCounterText.enabled = false;
        ballsLeftWarning.enabled = false;

        // GameOver replaces this with the score before the container is shown.
        gameOverText.text = "test!";
    }
    /// <summary>
    /// Resets the round flags and score. The ball display shows 10 until the next Update recounts,
    /// and the "3" is replaced by "Ready?" on the first countdown frame.
    /// </summary>
    public void PrepareToStartGame(int numBalls)
    {
        startGameOverCheck = false;
        startGameLowBallCheck = false;
        boardState = BoardState.StartingGame;
        currentGameStartTimer = 0.0f;
        SetScore(0);
        SetBallsLeft(10);

        startCounterText.enabled = true;
        startCounterText.text = "3";
        ballsLeftWarning.enabled = false;
        gameOverContainer.SetActive(false);
        paddle.gameObject.SetActive(true);

        numStartBalls = numBalls;
    }
    public void StartGame()
    {
        // Parks every ball so leftovers from the last round are not counted.
        for (int i = 0; i < maxBalls; i++)
        {
            balls[i].SetBallState(BouncyBall_Ball.BallState.Out);
        }
        startCounterText.enabled = false;


        AddBallsToGame(numStartBalls);
        boardState = BoardState.InGame;
        paddle.ResetPaddle();

        // Setting the previous values to -1 makes the next countdown play "ready" and lets the
        // first real count compare as changed.
        prevStartTextIndex = startTextIndex = -1;
        prevBallCounter = ballCounter = -1;
    }

    /// <summary>
    /// Queues balls by putting the first numBalls pool entries back at the start point as
    /// WaitingToStart, regardless of their current state; StartABall releases them one at a time.
    /// </summary>
    public void AddBallsToGame(int numBalls)
    {
        for (int i=0; i<numBalls;i++)
        {
            balls[i].transform.localPosition = startBallPosition;
            balls[i].SetBallState(BouncyBall_Ball.BallState.WaitingToStart);
        }
    }

    public void GameOver()
    {
        SoundManager.Instance.PlaySFX("game over");
        // Update only sets the time scale while InGame, so the low-ball speed would otherwise stay
        // in effect after the round ends.
        Time.timeScale = 1.0f;
        gameOverContainer.SetActive(true);
        gameOverText.text = string.Format("Score: {0}", score);
        boardState = BoardState.GameOver;
        paddle.gameObject.SetActive(false);
        ballsLeftWarning.enabled = false;

        if (score > highScore)
        {
            highScore = score;
            // highScore is assigned first because Save reads it back through GetHighScore.
            BouncyBall_GameManager.instance.Save();
            SoundManager.Instance.PlaySFX("new high score");
        }
        // reset the paddle (in case it grew again)
        paddle.ResetPaddle();
    }

    public void SetHighscore(int newHighScore)
    {
        highScore = newHighScore;
    }
    public int GetHighScore()
    {
        return highScore;
    }

    
    void Update()
    {
        // count the number of balls in play
        ballCounter = 0;
        for (int i=0;i< maxBalls;i++)
        {
            // This depends on the ball-state enum order: any state numerically from InPlay through
            // InBay counts as a live ball.
            if ((int)(balls[i].getState()) >= (int)BouncyBall_Ball.BallState.InPlay &&
                (int)(balls[i].getState()) <= (int)BouncyBall_Ball.BallState.InBay)
            {
                ballCounter++;
            }
        }

        SetBallsLeft(ballCounter);

        // handle the paddle    
        if (boardState != BoardState.GameOver)
        {        
            // center paddle on mouse x position
            mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Only the mouse x is used; y stays at the paddle's height and z is fixed at 1.
            tempPosition = mousePosition;
            tempPosition.y = paddle.transform.position.y;
            tempPosition.z = 1.0f;
            paddle.transform.position = tempPosition;
            // Read back in local space so the clamp below is in board units.
            tempPosition = paddle.transform.localPosition;

            // clamp to moving left or right in the game board
            tempPosition.x = Mathf.Clamp(tempPosition.x, -400, 400);
            paddle.transform.localPosition = tempPosition;
        }

        if (boardState == BoardState.InGame)
        {
            if (ballCounter > 3 && !startGameLowBallCheck)
            {
                startGameLowBallCheck = true;
            }

            // less than 3 balls - speed up game to make a close call
            if (startGameLowBallCheck == true && ballCounter <= 3)
            {
                
                ballsLeftWarning.enabled = true;
                ballsLeftWarning.text = ballCounter + " " + ballsLeftWarningText;

                // get speed for number of balls left
                if (ballCounter >= 1 && ballCounter - 1 < lowBallCountSpeed.Length)
                {
                    // For example, with two balls left this uses lowBallCountSpeed[1].
                    Time.timeScale = lowBallCountSpeed[ballCounter-1];
                }

                // prevBallCounter holds last frame's count, so each callout plays once when the
                // count changes, not every frame.
                if (prevBallCounter != ballCounter)
                {
                    switch (ballCounter)
                    {
                        case 1:
                            SoundManager.Instance.PlaySFX("1 ball left");
                            break;
                        case 2:
                            SoundManager.Instance.PlaySFX("2 balls left");
                            break;
                        case 3:
                            SoundManager.Instance.PlaySFX("3 balls left");
                            break;
                    }
                }
            }
            else
            {
                // Above three balls, or before the check is armed, normal speed returns and the
                // warning hides.
                ballsLeftWarning.enabled = false;
                Time.timeScale = 1.0f;
            }

            if (score > powerupStartScore && powerupInPlay == false)
            {
                // Counts scaled time, so the low-ball time scale also changes how long the wait
                // takes.
                powerupTime += Time.deltaTime;
                if (powerupTime > powerupDelayBetweenPowerups)
                {
                    powerupTime = 0.0f;
                    // True biases the pick toward powerups weighted for low ball counts.
                    SendPowerup(ballCounter <= 3);
                }
            }

            if (ballCounter>0 && startGameOverCheck == false)
            {
                startGameOverCheck = true;
            }


            if (startGameOverCheck == true && ballCounter == 0)
            {
                GameOver();
            }
        }
        // Updated in every state so the callout check always compares with the previous frame.
        prevBallCounter = ballCounter;

        if (boardState == BoardState.StartingGame)
        {
            startCounterText.enabled = true;
            currentGameStartTimer += Time.deltaTime;

            // With gameStartTime 1.0 the index is 0 ("Ready?") for 0–0.5 s and 1 ("Go!") for
            // 0.5–1.0 s.
            startTextIndex = (int)Mathf.Floor(currentGameStartTimer / (gameStartTime / 2.0f));
            switch (startTextIndex)
            {
                case 0:
                    startCounterText.text = "Ready?";
                    // The sound plays only on the frame the phase begins.
                    if (prevStartTextIndex != startTextIndex)
                        SoundManager.Instance.PlaySFX("ready");
                    break;
                case 1:
                    startCounterText.text = "Go!";
                    if (prevStartTextIndex != startTextIndex)
                        SoundManager.Instance.PlaySFX("go");
                    break;
            }
            prevStartTextIndex = startTextIndex;


            // StartGame switches to InGame, but the else-if below keeps shots from firing until
            // the next frame.
            if (currentGameStartTimer >= gameStartTime)
                StartGame();
        }
        else if (boardState == BoardState.InGame)
        {
            // shots fired very quickly between ball activations - decide on burst current burst and then wait between 
            if (burstCounter >= currentBurst)
            {
                // Integer Random.Range leaves out its upper bound, so with maxInBurst 3 a burst is
                // one or two shots.
                if (score >= burstStartAfterScore)
                    currentBurst = Random.Range(1, maxInBurst);
                else
                    currentBurst = 1;
                burstCounter = 0;
            }

            // With the defaults a single shot waits 1 s and a burst shot 0.2 s; below
            // speedUpAfterScore both are multiplied by 5, giving 5 s and 1 s.
            fireDelay = (currentBurst == 1) ? singleFireDelay : burstFireDelay;
            if (score < speedUpAfterScore)
                fireDelay = fireDelay * speedUpMultiplier;

            timeToFire += Time.deltaTime;
            if (timeToFire > fireDelay)
            {
                // Reset to zero rather than reduced by fireDelay, so time past the delay is
                // dropped.
                timeToFire = 0.0f;
                Fire();
                burstCounter++;
            }

            // Separate timer: one queued ball is released every ballStartDelay seconds, whatever
            // the fire rate.
            timeToBallStart += Time.deltaTime;
            if (timeToBallStart > ballStartDelay)
            {
                timeToBallStart = 0.0f;
                StartABall();
            }
        }
    }
    /// <summary>
    /// Start at -1 so the first real index or count always differs from the previous value.
    /// </summary>
    int startTextIndex = -1;
    int prevStartTextIndex = -1;
    int ballCounter = -1;
    int prevBallCounter = -1;
    /// <summary>
    /// Hands the shot to the lowest-index ball in the Waiting state; if none is waiting, nothing
    /// fires.
    /// </summary>
    void Fire()
    {
        for (int i=0;i<maxBalls;i++)
        {
            if (balls[i].getState() == BouncyBall_Ball.BallState.Waiting)
            {
                balls[i].PrepareToFire();
                break;
            }
        }
    }
    /// <summary>
    /// Moves the first ball waiting to start into play; does nothing once the pool has none left.
    /// </summary>
    void StartABall()
    {
        for (int i = 0; i < maxBalls; i++)
        {
            if (balls[i].getState() == BouncyBall_Ball.BallState.WaitingToStart)
            {
                balls[i].StartBall();
                break;
            }
        }
    }
    public void AddScore(int value)
    {
        SetScore(score + value);
    }
    public void IncrementScore()
    {
        // ++score updates the field first; SetScore stores the same value and refreshes the text.
        SetScore(++score);
    }
    public void SetScore(int value)
    {
        score = value;
        scoreText.text = score.ToString();
    }
    public int GetScore()
    {
        return score;
    }
    public void SetBallsLeft(int value)
    {
        ballsLeft = value;
        ballsLeftText.text = ballsLeft.ToString();
    }
    public int GetBallsLeft()
    {
        return ballsLeft;
    }
    public void BallAdded()
    {
        SoundManager.Instance.PlaySFX("new ball");
    }

    /// <summary>
    /// Index of the most recently spawned powerup.
    /// </summary>
    int currentPowerupIndex = -1;

    public void SendPowerup(bool lowBallCount)
    {
        int totalWeight = 0;
        int currentWeight = 0;
        int selectedIndex = 0;

        if (lowBallCount)
        {
            // calculate total weight
            for (int i = 0; i < powerups.Length; i++)
            {
                BouncyBall_Powerup powerup = powerups[i];
                totalWeight += powerup.powerupData.lowBallCountWeight;
            }

            // get a random amount from 0 - weight (to bias towards low ball count groups)
            int rand = (int)(Mathf.Floor(Random.Range(0, (float)totalWeight)));
            currentWeight = 0;

            for (int i = 0; i < powerups.Length; i++)
            {
                currentWeight += powerups[i].powerupData.lowBallCountWeight;
                if (currentWeight > rand)
                {
                    selectedIndex = i;
                    break;
                }
            }
        }
        else
        {
            totalWeight = powerups.Length;
            selectedIndex = (int)(Mathf.Floor(Random.Range(0, (float)powerups.Length)));
            // Float Random.Range can return its maximum, which would be one past the last index.
            if (selectedIndex >= powerups.Length)
                selectedIndex = powerups.Length - 1;
        }

        currentPowerupIndex = selectedIndex;
        // Spawn marks the powerup in play; SendPowerup never sets powerupInPlay itself.
        powerups[currentPowerupIndex].Spawn();
    }
    public void SetPowerupInPlay(bool value)
    {
        powerupInPlay = value;
    }

    public float GetGameBoardStartingY()
    {
        return gameBoardStartingY;
    }
    public BouncyBall_Paddle GetPaddle()
    {
        return paddle;
    }
    public ParticleSystem GetPowerupPickupParticleSystem()
    {
        return powerupFX;
    }
}
