/*
 * Builds a vertical chain of planets from random prefabs at start and, each frame, tells the
 * lander which planet is closest among those near its height, then moves the background to the
 * lander. Planets alternate sides and spin directions by index parity while climbing in y.
 * InitPlanets must run before Update, which reads the planets array.
 */
using UnityEngine;

public class SpaceLander_GameController : MonoBehaviourSingleton<SpaceLander_GameController>
{
    public SpaceLander_Planet[]     planetPrefabs;
    public SpaceLander_Lander       lander;
    public GameObject               playerCamera;

    [Header("Planet Generation")]
    public int                      numPlanets = 1;
    public Vector3                  startPlanetPosition = Vector3.zero;
    public SpaceLander_Planet[]     planets;
    public GameObject               planetContainer;
    public Vector4                  planetOffsets = Vector4.zero;   // x    min x offset from previous planet
                                                                    // y    min y offset from previous planet
                                                                    // z    random x offset range
                                                                    // w    random y offset range
    public Vector2                  planetScales = Vector2.zero;    // x    min scale
                                                                    // y    max scale
    public float                    planetRotation;

    public float                    gravity = 1f;
    [Header("Lander Variables")]
    public float                    landerVelocity;

    [Header("Background Manager")]
    public CommonVerticalScrollBackgroundManager    backgroundManager;

    public GameObject[]             prefabs;

    void Start()
    {
        InitPlanets();

        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Instantiate copies a prefab's active state, so the prefabs are activated while copying and
    /// deactivated afterwards.
    /// </summary>
    void InitPlanets()
    {
        // activate prefabs.
        for(int i = 0; i < planetPrefabs.Length; i++)
        {
            planetPrefabs[i].gameObject.SetActive(true);
        }

        // start generating planets using position, scale and offsets above
        planets                     = new SpaceLander_Planet[numPlanets];
        Vector3 pos                 = startPlanetPosition;
        for(int i = 0; i < numPlanets; i++)
        {
            // Random.Range with ints excludes the max, so type stays below Length.
            int type                            = Random.Range(0, planetPrefabs.Length);

            planets[i]                          = Instantiate<SpaceLander_Planet>(planetPrefabs[type]);
            planets[i].transform.SetParent(planetContainer.transform);
            // The first planet sits at startPlanetPosition; the offsets computed below position
            // the next planet.
            planets[i].transform.localPosition  = pos;

            // E.g. planetOffsets (2, 3, 1, 2) and draws of 0.5: offsetX = 1 * 0.5 + 2 = 2.5,
            // negated to -2.5 for even i, and offsetY = 2 * 0.5 + 3 = 4. The x offset is measured
            // from the start x each time while y accumulates, so planets zigzag about one column.
            float offsetX                       = (planetOffsets.z * Random.value) + planetOffsets.x;
            offsetX                             = i % 2 == 0 ? -offsetX : offsetX;
            float offsetY                       = planetOffsets.w * Random.value + planetOffsets.y;
            pos.x                               = startPlanetPosition.x + offsetX;
            pos.y                               += offsetY;

            Debug.LogFormat("Place planet {0} at offset ({1},{2}) position {3}", i, offsetX, offsetY, pos);

            // Uniform scale between the two limits, e.g. limits (1, 3) and a draw of 0.25 give
            // 1.5; z stays 1.
            float scale                         = (planetScales.y - planetScales.x) * Random.value + planetScales.x;
            planets[i].transform.localScale     = new Vector3(scale, scale, 1);

            float rot                           = i % 2 == 0 ? planetRotation : -planetRotation;

            planets[i].Init(rot);

        }

        // deactivate prefabs
        for(int i = 0; i < planetPrefabs.Length; i++)
        {
            planetPrefabs[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        Vector3 landerPosition      = lander.transform.position;
        // If no planet lies within the vertical band, the lander is told index 0.
        int     closesPlanetIndex   = 0;
        float   shortestDistance    = float.MaxValue;
        Vector3 planetPosition      = Vector3.zero;

        for(int i = 0; i < planets.Length; i++)
        {
            planetPosition          = planets[i].transform.position;
            // Only planets whose height differs from the lander's by less than planetOffsets.z,
            // the random x-offset range, are compared.
            if(Mathf.Abs(planetPosition.y - landerPosition.y) < planetOffsets.z)
            {
                float distance              = Vector3.Distance(landerPosition, planetPosition);
                if(distance < shortestDistance)
                {
                    shortestDistance    = distance;
                    closesPlanetIndex   = i;
                }
            }
        }

        lander.SetClosestPlanetIndex(closesPlanetIndex);
        // The background manager follows the lander every frame.
        backgroundManager.transform.position    = landerPosition;
    }
}
