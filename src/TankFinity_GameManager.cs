/*
 * Scrolls the terrain strips sideways. When a strip leaves on the left, it jumps ahead and is
 * regenerated from the other strip's right edge height, so the ground stays continuous. Tank and
 * castle heights are then reset. Pressing the mouse stores a world point. Dragging draws a line
 * from the turret and rotates it along the press-minus-current vector. Releasing fires the bullet
 * along that vector.
 */
using UnityEngine;

public class TankFinity_GameManager : MonoBehaviour
{
    public TankFinity_Terrain[] terrain;
    public int level;
    public float scrollSpeed;
    /// <summary>
    /// Read from terrain[1]'s local x in Start and used as the spacing between strips; the wrap
    /// below moves a strip by twice this.
    /// </summary>
    private float terrainHalfSize;
    public GameObject tank;
    public GameObject turret;
    public GameObject castle;
    public TankFinity_Bullet bullet;
    public float turretAngle;
    public int currentTerrainIndex;
    public LineRenderer turretLineRenderer;
    public LineRenderer turretLineRendererPrev;
    private	int tankX;	//Global integer for tank 's X position, just for ease later in GenerateTerrainSprite
    private int castleX;
    public float tankBottom = -288;
    public float castleBottom = -275;
    public int lengthOfLineRenderer = 20;
    private bool mouseDown;
    private bool mouseUp;
    private bool mouseMove;

    private Vector3 mousePosition;
    private Vector3 mouseDownPosition;
    private Vector3 ballDirection;
    public Camera mainCamera;
    // Start is called before the first frame update
    void Start()
    {
        // Needs at least two strips, with terrain[1] already placed at its offset.
        terrainHalfSize = terrain[1].transform.localPosition.x;
        tankX = GetXPosOnTerrain(tank.transform.localPosition.x) ;
        castleX = GetXPosOnTerrain(castle.transform.localPosition.x);
        float rightSideHeight = 0.25f;
        float rightSideHeightDirection = 0;
        for (int i = 0; i < terrain.Length; i++)
        {
            // Strips after the first continue from terrain[0]'s right edge, which is set only
            // after terrain[0] has been generated on the first pass.
            rightSideHeight = i == 0 ? rightSideHeight : terrain[0].GetRightSideHeight();
            rightSideHeightDirection = i == 0 ? rightSideHeightDirection : terrain[0].GetRightSideHeightDirection();
            terrain[i].GenerateTerrainSprite(true, rightSideHeight, rightSideHeightDirection, tankX, castleX);
        }

        
        PositionObjectOnTerrain(tank, tankBottom);
        PositionObjectOnTerrain(castle, castleBottom);
        Vector3 position = turret.transform.position;
        position.z = 0f;
        // The line's start point is set only here; Update moves only the end point.
        turretLineRenderer.SetPosition(0, position);
    }

    private void PositionObjectOnTerrain(GameObject terrainObject, float objectBottom)
    {
        Vector3 localPosition = terrainObject.transform.localPosition;
        int xPosition = GetXPosOnTerrain(localPosition.x);
        // Heights are fractions of the texture, scaled by terrainHalfSize: height 0.3 with spacing
        // 10 and tankBottom -288 gives y = 3 - 288 = -285.
        localPosition.y = terrain[currentTerrainIndex].terrainHeight[xPosition] * terrainHalfSize + objectBottom;
        terrainObject.transform.localPosition = localPosition;
    }

    private int GetXPosOnTerrain(float localPositionX)
    {
        // Maps local x from -spacing/2 to +spacing/2 onto columns 0 to 4096: with spacing 10, x =
        // 0 gives 2048 and x = -5 gives 0.
        float length = ((localPositionX + (terrainHalfSize /2)) / terrainHalfSize) *4096;
        return (int) length;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < terrain.Length; i++)
        {
            Vector3 newPosition = terrain[i].transform.localPosition;
            // Moves by scrollSpeed each frame, not scaled by frame time; the wrap test below
            // expects movement to the left.
            newPosition.x += scrollSpeed;
            terrain[i].transform.localPosition = newPosition;
            if (terrain[i].transform.localPosition.x < -terrainHalfSize)
            {
                newPosition = terrain[i].transform.localPosition;
                // Example: with spacing 10, a strip at x = -10.1 jumps to 9.9.
                newPosition.x += terrainHalfSize * 2;
                terrain[i].transform.localPosition = newPosition;
                // REGENERATE!!!!
                int lastTerrainIndex = (i + 1) % 2;
                float rightSideHeight = terrain[lastTerrainIndex].GetRightSideHeight();
                // (i + 1) % 2 assumes exactly two strips; the other strip's right edge height and
                // direction seed this strip's left edge.
                terrain[i].GenerateTerrainSprite(true, terrain[lastTerrainIndex].GetRightSideHeight(), terrain[lastTerrainIndex].GetRightSideHeightDirection(), tankX, castleX);
                // The strip that stayed on screen becomes the one tank and castle stand on.
                currentTerrainIndex = lastTerrainIndex;
                PositionObjectOnTerrain(tank, tankBottom);
                PositionObjectOnTerrain(castle, castleBottom);
            }
        }
        
        // The down and up states are true only on the single frame the button changes.
        mouseDown = Input.GetMouseButtonDown(0);
        mouseUp = Input.GetMouseButtonUp(0);
        mouseMove = Input.GetMouseButton(0);
        mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        
        if (mouseDown)
        {
            mouseDownPosition = mousePosition;
            Sprite terrainSprite = terrain[currentTerrainIndex].GetComponent<SpriteRenderer>().sprite;
            Rect spriteRect = terrainSprite.textureRect;
            Vector2 spriteSize = terrain[currentTerrainIndex].GetComponent<SpriteRenderer>().size;
            Bounds spriteBounds = terrain[currentTerrainIndex].GetComponent<SpriteRenderer>().bounds;
            // x and y give the press point as a 0 to 1 fraction across the current strip's sprite
            // bounds; they are only logged.
            float x = (mouseDownPosition.x + spriteBounds.extents.x - spriteBounds.center.x) / (spriteBounds.extents.x * 2);
            float y = (mouseDownPosition.y + spriteBounds.extents.y - spriteBounds.center.y) / (spriteBounds.extents.y * 2);
            Debug.LogFormat("mouseDownPosition {0} bounds {1} (x,y) {2},{3}",  mouseDownPosition, spriteBounds, x, y);
            
        }
        else if (mouseUp)
        {
            // The vector points from the release point back to the press point, so a drag to the
            // lower left fires to the upper right; Fire scales it by bulletSpeed.
            Vector3 direction = mouseDownPosition - mousePosition;
            float directionLength = direction.magnitude;
            bullet.Fire(turret.transform.position, direction);
            
        }

        if (mouseMove)
        {
            Vector3 direction = mouseDownPosition - mousePosition;
            Vector3 endPosition = turret.transform.position + direction;
            // z is zeroed to match the start point set in Start.
            endPosition.z = 0;
            turretLineRenderer.SetPosition(1, endPosition);

            // make it face the cursor
            Vector3 tempVector = new Vector3(1, 0, 0);
            // Acos gives only 0 to 180 degrees, so the sign is restored from y: a direction of (0,
            // -1) gives 90, then -90.
            turretAngle = Mathf.Acos(Vector3.Dot(tempVector, direction.normalized)) * Mathf.Rad2Deg;
            if (direction.y < 0.0f) turretAngle = -turretAngle;
            turret.transform.localRotation = Quaternion.Euler(0, 0, turretAngle);
        }
    }

    private void Save()
    {

    }

    private void Load()
    {
    }
}
