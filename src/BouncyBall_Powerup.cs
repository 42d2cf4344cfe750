/*
 * Falling pickup that the board spawns and the paddle collects. Start moves the spawn height to
 * match the parent's layout and parks the pickup with no velocity. Spawn drops it from a random x
 * at constant speed and marks a powerup in play. It is parked again, clearing that mark, when it
 * falls below the board or when the paddle touches it, which first applies its score, balls,
 * paddle scale, sparkle and sound.
 */
using UnityEngine;

public class BouncyBall_Powerup : MonoBehaviour
{
    public BouncyBall_PowerupData powerupData;

    Rigidbody2D rb;
    
    public float powerupVelocity = 0.25f;
    public float powerupStartY = 590.0f;
    public float powerupStartX = 340.0f;

    ParticleSystem powerupFX;
    public int powerupFXParticleCount = 10;
    public Color powerupFXColor;

    Vector3 tempPosition;

    BouncyBall_BoardManager boardManager;

    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        
        boardManager = BouncyBall_BoardManager.instance;
        powerupFX = boardManager.GetPowerupPickupParticleSystem();

        // normalize startY to current board state and resolution
        RectTransform rectTransform = transform.parent.GetComponent<RectTransform>();
        // The gap between the board's set start Y and the parent's current bottom offset is added
        // to the spawn height so it follows the layout.
        float startingPositionY = (boardManager.GetGameBoardStartingY() - rectTransform.offsetMin.y);
        powerupStartY += startingPositionY;


        tempPosition.x = Random.Range(-powerupStartX, powerupStartX);
        tempPosition.y = powerupStartY;

        rb.velocity = new Vector3(0, 0, 0);
        transform.localPosition = tempPosition;
        transform.rotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update()
    {
        // The cutoff uses the magnitude of the board's starting Y, so its sign does not matter.
        if (transform.localPosition.y < -Mathf.Abs(boardManager.GetGameBoardStartingY()))
        {
            Kill();
        }
    }

    /// <summary>
    /// Relies on rb, which Start assigns.
    /// </summary>
    public void Spawn()
    {
        tempPosition.x = Random.Range(-powerupStartX, powerupStartX);
        tempPosition.y = powerupStartY;

        // Gravity and drag are zeroed below so the fall stays at exactly powerupVelocity.
        rb.velocity = new Vector3(0, -powerupVelocity, 0);
        transform.localPosition = tempPosition;
        transform.rotation = Quaternion.identity;

        rb.gravityScale = 0.0f;
        rb.drag = 0.0f;

        BouncyBall_BoardManager.instance.SetPowerupInPlay(true);
    }
    void Kill()
    {
        rb.velocity = new Vector3(0, 0, 0);
        // Parks at the left end of the spawn range, at spawn height, with no velocity.
        tempPosition.x = powerupStartX * -1.0f;
        tempPosition.y = powerupStartY;
        transform.localPosition = tempPosition;

        rb.gravityScale = 0.0f;
        rb.drag = 0.0f;

        // Clearing the flag lets the board's powerup timer run again.
        BouncyBall_BoardManager.instance.SetPowerupInPlay(false);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Paddle")
        {
            // add points
            boardManager.AddScore(powerupData.score);

            // add balls
            boardManager.AddBallsToGame(powerupData.balls);
            // do paddle
            boardManager.GetPaddle().ScalePaddle(powerupData.paddleSize);

            // powerup pickup sparkle
            ParticleSystem.MainModule psmain = powerupFX.GetComponent<ParticleSystem>().main;
            psmain.startColor = powerupFXColor;
            powerupFX.Emit(powerupFXParticleCount);

            powerupFX.transform.localPosition = transform.localPosition;

            // sfx
            SoundManager.Instance.PlaySFX(powerupData.sfxName);
            Kill();
        }
    }
}
