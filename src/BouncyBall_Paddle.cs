/*
 * Paddle whose width eases toward a target set by powerups, with a particle burst and sound when
 * an in-play ball hits it. ScalePaddle moves the target, Update animates toward it, and
 * ResetPaddle snaps back to the scale captured in Start.
 */
using UnityEngine;

public class BouncyBall_Paddle : MonoBehaviour
{
    public int ballCounceParticleCount = 10;

    public ParticleSystem ballBounceFX;

    public float minScale = 0.5f;
    public float maxScale = 1.5f;

    Vector3 paddleScale = new Vector3(1.0f, 1.0f, 1.0f);
    Vector3 originalPaddleScale = new Vector3(1.0f, 1.0f, 1.0f);
    float scaleTarget;
    float scaleCurrent;
    public float scaleSpeed = 1.0f;

    public AudioClip sfxPaddleBounce;

    // Start is called before the first frame update
    void Start()
    {
        paddleScale = transform.localScale;
        originalPaddleScale = transform.localScale;
        scaleTarget = scaleCurrent = originalPaddleScale.x;
    }

    // Update is called once per frame
    void Update()
    {
        // Only x is animated, at scaleSpeed units per second; y and z keep their Start values.
        if (!Mathf.Approximately(scaleTarget, scaleCurrent))
        {
            scaleCurrent = Mathf.MoveTowards(scaleCurrent, scaleTarget, scaleSpeed * Time.deltaTime);
            paddleScale.x = scaleCurrent;
            transform.localScale = paddleScale;
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            BouncyBall_Ball bouncyBall = collision.gameObject.GetComponent<BouncyBall_Ball>();
            // Balls in any other state make no particles or sound.
            if (bouncyBall && bouncyBall.getState()== BouncyBall_Ball.BallState.InPlay)
            {
                ParticleSystem.MainModule psmain = ballBounceFX.GetComponent<ParticleSystem>().main;
                psmain.startColor = bouncyBall.GetColor();
                ballBounceFX.Emit(ballCounceParticleCount);

                ballBounceFX.transform.localPosition = bouncyBall.transform.localPosition;
                SoundManager.Instance.PlaySFX("bounce");
            }
        }
    }
    public void ResetPaddle()
    {
        paddleScale = originalPaddleScale;
        transform.localScale = paddleScale;
        scaleTarget = scaleCurrent = originalPaddleScale.x;
    }

    public void ScalePaddle(float percent)
    {
        // Multiplies the target, so pickups stack: with original scale 1, two 1.5 pickups give
        // 2.25, which the clamp cuts to 1.5.
        scaleTarget *= percent;

        scaleTarget = Mathf.Clamp(scaleTarget, minScale * originalPaddleScale.x, maxScale * originalPaddleScale.x);
    }
}
