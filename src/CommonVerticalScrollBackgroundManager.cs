/*
 * Builds a vertical stack of background tiles under this object and scrolls them without end: a
 * tile leaving one end of the stack is moved to the other end, so a fixed number of instances
 * covers any scroll distance.
 */
using UnityEngine;

public class CommonVerticalScrollBackgroundManager : MonoBehaviour
{
    public int numTiles = 5;

    public GameObject backgroundPrefab;
    public Vector3 backgroundScale;
    public float backgroundSize;
    public Vector3 lowestTilePosition;
    public float scrollSpeed;

    [Header("Debug")]
    public float backgroundTileMinY;
    public GameObject[] backgroundTiles;

    private void Start()
    {
        // The lowest start position is the bottom edge for wrapping; tiles go up from it every
        // backgroundSize, e.g. 5 tiles of size 10 from y 0 sit at 0, 10, 20, 30 and 40.
        backgroundTileMinY = lowestTilePosition.y;

        backgroundTiles = new GameObject[numTiles];
        float backgroundTileLocalPositionY = backgroundTileMinY;
        for (int index = 0; index < numTiles; index++)
        {
            backgroundTiles[index] = Instantiate(backgroundPrefab);
            backgroundTiles[index].transform.SetParent(transform);
            backgroundTiles[index].transform.localScale = backgroundScale;
            backgroundTiles[index].transform.localPosition = new Vector3(lowestTilePosition.x, backgroundTileLocalPositionY, lowestTilePosition.z);
            backgroundTileLocalPositionY += backgroundSize;
        }
    }

    void Update()
    {
        MoveTiles(scrollSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Moves the whole stack as one by shifting this parent, leaving the tiles' local wrap
    /// positions unchanged.
    /// </summary>
    public void MoveBackgroundSystem(Vector3 positionDiff)
    {
        Vector3 currentPosition = transform.localPosition;
        currentPosition += positionDiff;
        transform.localPosition = currentPosition;
    }

    public void MoveTiles(float diffY)
    {
        for (int tileIndex = 0; tileIndex < numTiles; tileIndex++)
        {
            Vector3 targetPosition = backgroundTiles[tileIndex].transform.localPosition;
            targetPosition.y += diffY;
            
            if (diffY < 0f)
            {
                // Moving down, a tile that falls below the bottom jumps up by the whole stack
                // height; with 5 tiles of size 10, a tile at -0.5 goes to 49.5.
                if (targetPosition.y < backgroundTileMinY)
                {
                    targetPosition.y += numTiles * backgroundSize;
                }
            }
            if (diffY > 0f)
            {
                // A tile that rises above the top of the stack, the lowest start position plus the
                // whole stack height, jumps down by that height.
                if (targetPosition.y > backgroundTileMinY + numTiles * backgroundSize)
                {
                    targetPosition.y -= numTiles * backgroundSize;
                }
            }
            
            backgroundTiles[tileIndex].transform.localPosition = targetPosition;
        }
    }
}
