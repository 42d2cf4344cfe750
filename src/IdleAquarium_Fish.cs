/*
 * Aquarium fish producer that swims back and forth across the screen. PositionFish places it at a
 * random x and height and aims it at the left or right screen edge; Update moves it there at
 * fishSpeed and, on arrival, picks a new height, mirrors the target x and re-rolls speed and
 * facing. The slider values saved from the fish editor set the tail's distance from the body, and
 * the rendered body and tail textures are kept here.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdleAquarium_Fish : Idle_Producer
{
    [HideInInspector] public string sliderValuesString; //Used to saved the ObjectMaker slider values

    [HideInInspector] public List<float> sliderValues = new List<float>();
    public Vector2 tailBodyRelativePosition = Vector2.zero;

    //Reference to Texture2D so that we can generate textures before we have
    //instantiated the IdleAquarium_Fish
    public Texture2D bodyTexture;
    public Texture2D tailTexture;

    public Vector3 currentPosition = Vector3.zero;
    public Vector3 targetPosition = Vector3.zero;
    public float maxFishSpeed = 10;
    public float minFishSpeed = 10;
    float fishSpeed = 10;
    public float fishZ = -100f;
    /// <summary>
    /// Working copy used to flip the sprite horizontally without disturbing y and z scale.
    /// </summary>
    Vector3 localScale = Vector3.zero;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        float frameSpeed = fishSpeed * Time.deltaTime;
        // MoveTowards returns targetPosition exactly once it is within frameSpeed, so the equality
        // check below can succeed.
        currentPosition = Vector3.MoveTowards(transform.localPosition, targetPosition, frameSpeed);
        // z stays on the target's depth, so the fish keeps its layer while moving.
        currentPosition.z = targetPosition.z;
        transform.localPosition = currentPosition;

        if (currentPosition == targetPosition)
        {
            float random = MonoBehaviourSingleton<Idle_GameManager>.Instance.randomManager.Random();

            Debug.LogFormat("random: {0}, height {1} random * height {2}", random, Screen.height, random * Screen.height);

            // The fish jumps to the new height at once; only x is travelled.
            SetFishRandomY();


            // Mirroring the target sends the fish back to the opposite edge, for example from
            // +Screen.width to -Screen.width.
            targetPosition.x = -targetPosition.x;
            // Matching y makes the next run purely horizontal.
            targetPosition.y = currentPosition.y;

            SetFishSpeedAndScale();

        }
    }

    public void PositionTailRelativeToBody()
    {
        // With no saved slider values, the tail sits midway in its range.
        float sliderValue = 0.5f;

        if (sliderValues.Count > 0) { sliderValue = sliderValues[0]; }

        // Linear blend from tailBodyRelativePosition.x at slider 0 to .y at slider 1; with x = -1,
        // y = -2 and slider 0.25 it gives -1 + 0.25 × (-1) = -1.25.
        float tailXPos = (sliderValue * (tailBodyRelativePosition.y - tailBodyRelativePosition.x)) + tailBodyRelativePosition.x;

        // producerParts[1] is the tail, the part GoToFishMaker assigns as the editor's tail
        // sprite.
        Vector3 localPos = producerParts[1].transform.localPosition;
        localPos.x = tailXPos;
        producerParts[1].transform.localPosition = localPos;
    }

    public void PositionFish()
    {
        float random = MonoBehaviourSingleton<Idle_GameManager>.Instance.randomManager.Random();
        Debug.LogFormat("random: {0}, height {1} random * height {2}", random, Screen.height, random * Screen.height);

        // Starts somewhere between 0 and Screen.width, scaled by the random draw.
        currentPosition.x = Screen.width * MonoBehaviourSingleton<Idle_GameManager>.Instance.randomManager.Random();

        currentPosition.z = transform.localPosition.z;

        SetFishRandomY();

        // Heads to the left or right screen edge, chosen with even odds.
        targetPosition.x = MonoBehaviourSingleton<Idle_GameManager>.Instance.randomManager.Random() > 0.5f ? -Screen.width : Screen.width;
        targetPosition.y = currentPosition.y;
        // Both positions share fishZ, so Update moves the fish only in x and y.
        currentPosition.z = targetPosition.z = fishZ;

        transform.localPosition = currentPosition;

        SetFishSpeedAndScale();
    }

    void SetFishSpeedAndScale()
    {
        localScale = transform.localScale;
        // The sprite is mirrored while heading left and unmirrored while heading right, keeping
        // the scale's magnitude.
        localScale.x = targetPosition.x < currentPosition.x ? -Mathf.Abs(localScale.x) : Mathf.Abs(localScale.x);
        transform.localScale = localScale;

        // Random speed between min and max; with min 2, max 10 and a draw of 0.5 it is 2 + 8 × 0.5
        // = 6.
        fishSpeed = (((maxFishSpeed - minFishSpeed) * MonoBehaviourSingleton<Idle_GameManager>.Instance.randomManager.Random()) + minFishSpeed);
    }

    void SetFishRandomY()
    {
        float random = MonoBehaviourSingleton<Idle_GameManager>.Instance.randomManager.Random();
        // With a height of 1000 and a draw of 0.6 this gives 1000 × (0.3 - 0.1) = 200; a draw of 0
        // gives -100.
        currentPosition.y = Screen.height * ((random * 0.5f) - 0.1f);
        transform.localPosition = currentPosition;
    }

    public void SetFishTextures(Texture2D bodyTextureRef, Texture2D tailTextureRef)
    {

        // Stores the references only; the textures are not applied to any renderer here.
        bodyTexture = bodyTextureRef;
        tailTexture = tailTextureRef;
    }


}
