/*
 * A pooled effect that plays its particle systems and an optional image while sliding toward a
 * target, then hands itself back to its pool. The owner calls Init with its pool entry, sets the
 * start and target locations, and calls StartAnimating. Update moves the effect each frame, and
 * StopAnimating clears the pool entry's used flag once the effect ends.
 */
using UnityEngine;

public class BlockGame_SpecialEffectsAnimation : MonoBehaviour {
    public ParticleSystem[] particleSystems;
    public ParticleSystem[] nonTintParticleSystems;
    public GameObject removeImage;
    public float currentRuntime = 0;
    public bool animating = false;
    public ElementRemoveColors elementRemoveColors;
    public Vector3 removeImageTintColorIndices;

	// Use this for initialization
	void Start () {

		for(int i = 0, imax = particleSystems.Length; i < imax; i++)
		{
		}

        // The image stays hidden until StartAnimating shows it.
        if(removeImage != null)
        {
            removeImage.SetActive(false);
        }

		for(int i = 0, imax = nonTintParticleSystems.Length; i < imax; i++)
		{
		}
    }

    public Vector2 currentLocation = Vector2.zero;
    public Vector2 targetLocation = Vector2.zero;
    public float speed = 1.0f;
    /// <summary>
    /// Minimum seconds before the effect may stop itself. At -1 or below, Update never stops it,
    /// and StopAnimating must be called.
    /// </summary>
    public float minRuntime = 1.0f;

    ObjectPoolItem<BlockGame_SpecialEffectsAnimation> parent = null;


	// Update is called once per frame
	void Update () {
        if (animating)
        {
            currentRuntime += Time.deltaTime;
            // Moves at most speed units per second: at speed 2 and 0.02 s per frame, that is 0.04
            // units. Assigning the Vector2 back sets the local z to 0.
            currentLocation = Vector2.MoveTowards(transform.localPosition, targetLocation, speed * Time.deltaTime);
            transform.localPosition = currentLocation;
            // All three conditions must hold, so a short move still plays for at least minRuntime
            // seconds.
            if (animating && Vector2.Distance(currentLocation, targetLocation) < 0.001f && currentRuntime > minRuntime && minRuntime > -1.0f)
            {
                StopAnimating();
            }
        }        
	}

    public void Init(int colorIndex, ObjectPoolItem<BlockGame_SpecialEffectsAnimation> parentRef)
    {
        parent = parentRef;

        BlockGame_GameManager gameManager = MonoBehaviourSingleton<BlockGame_GameManager>.Instance;
        BlockGame_GameData gameData = gameManager.gameData;

        // Only PieceColors changes particle colors here; the other values leave the colors as set
        // up in the scene.
        if (elementRemoveColors == ElementRemoveColors.PieceColors)
        {
            for(int i = 0, imax = particleSystems.Length; i < imax; i++)
            {
                if(i < gameData.palette.pieceColors.Length)
                {
                    var main = particleSystems[i].main;
                    // Particle system i takes piece color i; systems past the palette length keep
                    // their own colors and only log a warning.
                    main.startColor = gameData.palette.pieceColors[i];

                    var colorOverLifetime = particleSystems[i].colorOverLifetime;
                    colorOverLifetime.enabled = true;
                    Color pieceColor = gameData.palette.pieceColors[i];
                    // Keeps the color fixed and holds full alpha until three quarters of each
                    // particle's lifetime, then fades it to transparent.
                    Gradient gradient = new Gradient();
                    gradient.SetKeys(
                        new GradientColorKey[] { new GradientColorKey(pieceColor, 0.0f), new GradientColorKey(pieceColor, 1.0f) },
                        new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 0.75f), new GradientAlphaKey(0.0f, 1.0f) }
                        );
                    colorOverLifetime.color = gradient;
                }
                else
                {
                    Debug.LogWarningFormat("Init BlockGame_SpecialEffectsAnimation tinting all colors, color {0} larger than pieceColors {1}", i, gameData.palette.pieceColors.Length);
                }
            }
        }

        if(removeImage != null)
        {
            SpriteRenderer spriteRenderer = removeImage.GetComponent<SpriteRenderer>();

            Color tint1 = gameData.palette.elementColors[(int)removeImageTintColorIndices.x];
            Color tint2 = gameData.palette.elementColors[(int)removeImageTintColorIndices.y];
            Color tint3 = gameData.palette.elementColors[(int)removeImageTintColorIndices.z];
            Singleton<CommonFunctions>.Instance.TintSprite(spriteRenderer.material, tint1, tint2, tint3);
        }
    }

    public void SetCurrentLocation(Vector2 currentLocationRef)
    {
        currentLocation = currentLocationRef;
        transform.localPosition = currentLocation;
    }

    public void SetTargetLocation(Vector2 targetLocationRef)
    {
        targetLocation = targetLocationRef;
    }

    public void StartAnimating()
    {
        currentRuntime = 0;
        for(int i = 0, imax = particleSystems.Length; i < imax; i++)
        {
            // Stopping with clear first removes particles left over from a previous use before
            // replaying.
            particleSystems[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            particleSystems[i].Play();
        }

        if(removeImage != null)
        {
            removeImage.SetActive(true);
        }

        for(int i = 0, imax = nonTintParticleSystems.Length; i < imax; i++)
        {
            nonTintParticleSystems[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            nonTintParticleSystems[i].Play();
        }
        animating = true;
    }

    public void StopAnimating()
    {
        for(int i = 0, imax = particleSystems.Length; i < imax; i++)
        {
            // A plain Stop halts emission only, so particles already emitted finish their
            // lifetime.
            particleSystems[i].Stop();
        }

        if (removeImage != null)
        {
            removeImage.SetActive(false);
        }

        for(int i = 0, imax = nonTintParticleSystems.Length; i < imax; i++)
        {
            nonTintParticleSystems[i].Stop();
        }
        animating = false;
        if(parent != null)
        {
            // Marks the pooled entry free so the pool can hand this effect out again.
            parent.used = false;
        }        
    }

    public bool IsAnimating()
    {
        return animating;
    }

    public enum ElementRemoveColors
    {
        NoColors,
        PieceColors,
        BlockColor,
    }
}
