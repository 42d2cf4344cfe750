/*
 * Draws one terrain strip as a heightmap in a 4096 by 4096 single-byte texture shown as a sprite.
 * GenerateTerrainSprite fills the raw pixel buffer through GenerateTerrain, then uploads it.
 * GenerateTerrain marks every column unset, lays flat floors around tankX and castleX, and places
 * random points and Bezier samples between them. It fills the remaining gaps by recursive midpoint
 * displacement, copies forward anything still unset, then paints the columns. The right edge
 * height and its change are kept so the next strip can start from them. Awake allocates the
 * buffers, so it must run before any generation.
 */
using System.Collections.Generic;
using UnityEngine;

public class TankFinity_Terrain : MonoBehaviour
{
    /// <summary>
    /// Used for both texture width and height; the game manager maps positions with the same 4096.
    /// </summary>
    private int textureWidth = 4096;
    public Color terrainColor;
    public int numTerrainDivisions = 24;
    public int floorSize = 512; //_Floor
    private RandomManager terrainRandom = new RandomManager();
    public int numBezierDivisions = 100; //_BezierDivisions
    private Color backgroundColor;
    private Color foregroundColor;
    private Sprite terrainSprite;
    private Texture2D terrainTexture;
    /// <summary>
    /// Alpha8 stores one byte per pixel, which is what this value and the write loops assume.
    /// </summary>
    private int bytesPerPixel = 1; // we only need 8 bpp!!!
    private float rightSideHeight;
    private float rightSideHeightDirection;
    public float[] terrainHeight;
    public byte[] pix;
    public List<Vector2> floors;
    public float GetRightSideHeight()
    {
        return rightSideHeight;
    }

    public float GetRightSideHeightDirection()
    {
        return rightSideHeightDirection;
    }
    private void Awake()
    {
        // Seeded from the millisecond part of the current time, so the terrain varies between
        // runs.
        terrainRandom.Init(41);
        terrainRandom.SetSeed(System.DateTime.Now.Millisecond);
        float foregroundColorPercent = 0.65f;
        backgroundColor = terrainColor;
        foregroundColor = terrainColor;
        foregroundColor.r = terrainColor.r * foregroundColorPercent;
        foregroundColor.g = terrainColor.g * foregroundColorPercent;
        foregroundColor.b = terrainColor.b * foregroundColorPercent;
        
        terrainTexture = new Texture2D(textureWidth, textureWidth, TextureFormat.Alpha8, false);
        bytesPerPixel = 1;

        terrainSprite = Sprite.Create(terrainTexture, new Rect(0, 0, terrainTexture.width, terrainTexture.height), new Vector2(0.5f, 0.5f));
        GetComponent<SpriteRenderer>().sprite = terrainSprite;
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
       
        // Generation writes into this array in place; GenerateTerrainSprite loads it back into the
        // texture with LoadRawTextureData.
        pix = terrainTexture.GetRawTextureData();
        // One height per column, as a fraction of the texture height.
        terrainHeight = new float[textureWidth];

        spriteRenderer.material.mainTexture = terrainTexture;
        floors = new List<Vector2>();
        
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void GenerateTerrainSprite(bool perlin, float leftSideHeight, float leftSideSlopeDirection, int tankX, int castleX)
    {
        float totalTimeStart = Time.realtimeSinceStartup;
        float generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        GenerateTerrain(pix, perlin, leftSideHeight, leftSideSlopeDirection, tankX, castleX);
        Debug.LogFormat("GenerateTerrain done {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
        generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        // The buffer is loaded and then Apply uploads it; without Apply the new pixels would not
        // show.
        terrainTexture.LoadRawTextureData(pix);
        Debug.LogFormat("terrainTexture.SetPixels {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
        generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        terrainTexture.Apply();
        Debug.LogFormat("terrainTexture.Apply {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
        generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        GetComponent<SpriteRenderer>().material.mainTexture = terrainTexture;
        Debug.LogFormat("assign texture to material {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
        Debug.LogFormat("GenerateTerrainSprite() TOTAL TIME {0}", Time.realtimeSinceStartup - totalTimeStart);
    }

    private void GenerateTerrain(byte[] pix, bool perlin, float leftSideHeight, float leftSideSlopeDirection, int tankX, int castleX)
    {
        float totalTimeStart = Time.realtimeSinceStartup;
        float generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        float[] terrainHeight;

        // -1 marks a column as unset; the gap passes below look for negative and -1 values.
        for (int i = 0; i < textureWidth; i++)
        {
            this.terrainHeight[i] = -1;
        }

        terrainHeight = this.terrainHeight;
        // Column 0 takes the previous strip's right edge height, so the two strips meet without a
        // step.
        terrainHeight[0] = leftSideHeight;

        float minTerrainHeight = 0.1f;
        float medTerrainHeight = 0.5f;
        float maxTerrainHeight = 0.4f;
        float leftHeight = leftSideHeight;
        // start on a slope with a speed that is random, so it can be slopy or flat
        leftHeight = leftHeight + terrainRandom.Random()*(0.05f) * 
            ((leftSideSlopeDirection > 0) ? 1f : -1f);
        // Example: left height 0.38, Random() result 0.6 and a positive slope direction give 0.38
        // + 0.03 = 0.41, clamped to 0.4.
        leftHeight = Mathf.Clamp(leftHeight, minTerrainHeight, maxTerrainHeight);

        // This height becomes the castle floor; the random division points below use 0.1 to 0.5
        // instead.
        float rightHeight = minTerrainHeight + terrainRandom.Random() * (maxTerrainHeight - minTerrainHeight);
        int numFloors = (int)Mathf.Floor((float)textureWidth / (float)numTerrainDivisions);
        floors.Clear();
        // Each floor is stored as its inclusive column range: tankX 1000 with floorSize 512 gives
        // columns 744 to 1256. Both floors must fit inside 0 to 4095.
        floors.Add((AddFloor(terrainHeight, tankX, leftHeight)));
        floors.Add(AddFloor(terrainHeight, castleX, rightHeight));
        // make a gentle sloop so we don't get a hard drop
        terrainHeight[terrainHeight.Length - 1] = rightHeight + terrainRandom.Random() * 0.2f - 0.1f;
        generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        int floorWidth = floorSize / 2;
        int middleOffset = textureWidth / 2;
        int floornWidth = floorSize / 2;

        // Passes the tank floor's end and the castle floor's start, so the curves span the ground
        // between them; this assumes the tank floor lies left of the castle floor.
        CreateDivisionHeights(terrainHeight, minTerrainHeight, medTerrainHeight, (int)floors[0].y, (int)floors[1].x);
        Debug.LogFormat("CreateDivisionHeights {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
        // For each run of unset columns, finds the next column with a positive height and
        // subdivides between it and the column just before the run; i then jumps to that column.
        // The last column is already set, so the loop stops one short of it.
        for (int i = 1; i < textureWidth -1; i++)
        {
            int firstIndex = -1;
            int lastIndex = -1;
            if (terrainHeight[i] < 0)
            {
                firstIndex = i - 1;
                for (int iterator = i+1; iterator < textureWidth; iterator++)
                {
                    if (terrainHeight[iterator] > 0)
                    {
                        lastIndex = iterator;
                        float heightDiffuse = 0.25f;
                        SetPerlinHeightTwoPoints(terrainHeight, firstIndex, lastIndex, heightDiffuse);
                        i = iterator;
                        break;
                    }
                }
            }
        }

        generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        // Any column still at -1 copies the height to its left, so no sentinel reaches the
        // painting step.
        for (int i = 1; i < textureWidth; i++)
        {
            if (terrainHeight[i] == -1)
            {
                terrainHeight[i] = terrainHeight[i - 1];
            }
        }
        Debug.LogFormat("Fix missing -1s, {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
            
        // Clears the first byte of each pixel; with one byte per pixel the extra step is zero and
        // every byte is cleared.
        for (int i = 0; i < pix.Length; i++)
        {
            pix[i] = 0;
            i += bytesPerPixel -1;
        }
        generateTerrainTotalTimeStart = Time.realtimeSinceStartup;
        for (int x = 0; x < terrainHeight.Length; x++)
        {
            // Heightmap column x is painted into texture row 4095 - x, with the filled length
            // along the row: height 0.25 sets the first 1024 bytes of that row to 255.
            int xIndex = (textureWidth - 1 - x) * textureWidth;
            for (int y = 0; y < (int)Mathf.Floor(terrainHeight[x]*textureWidth); y++)
            {
                int pixIndex = (xIndex) + y;
                // Writes stop at the end of the buffer.
                if (pixIndex < pix.Length)
                    pix[pixIndex * bytesPerPixel] = (byte)(255);
            }
        }
        Debug.LogFormat("Assign colors, {0}", Time.realtimeSinceStartup - generateTerrainTotalTimeStart);
        // Kept for the next strip: its left edge starts here, and its opening slope follows the
        // sign of the change from the castle floor.
        rightSideHeight = terrainHeight[terrainHeight.Length - 1];
        rightSideHeightDirection = (rightSideHeight - rightHeight);
        Debug.LogFormat("GenerateTerrain() TOTAL TIME {0}", Time.realtimeSinceStartup - totalTimeStart);
    }

    private Vector2 AddFloor(float[] terrainHeight, int floorX, float floorY)
    {
        Vector2 floor = Vector2.zero;
        // Inclusive range centered on floorX; the loop below writes floorSize + 1 columns.
        floor.x = floorX - floorSize / 2;
        floor.y = floorX + floorSize / 2;
        for (int i = (int)floor.x; i <= floor.y; i++)
        {
            terrainHeight[i] = floorY;
        }
        return floor;
    }

    private int CreateDivisionHeights(float[] terrainHeight, float minHeight, float maxHeight, int leftX, int rightX)
    {
        float floorWidth = Mathf.Floor((float)textureWidth / (float)numTerrainDivisions);
        // This is just a measure for how many divisions we need on each side.
        float numDivisionsAreaDivider = Mathf.Ceil(numTerrainDivisions / 6);
        // Here we are just storing the halfway point, the central floor in case we need it.
        int middle = (int)Mathf.Floor(terrainHeight.Length / 2) ;
        // start in the middle
        terrainHeight[middle] = GetRandomHeight(minHeight, maxHeight);
        // pick a point halfway between the left point
        terrainHeight[(leftX + middle) / 2] = GetRandomHeight(minHeight, maxHeight);
        // pick a point halfway between the right point
        terrainHeight[(middle + rightX)/2] = GetRandomHeight(minHeight, maxHeight);
        // so now we have 5 points to help us cretate smoother terrain

        // create a bezier curve from the left to the center
        int point1X = leftX;
        int point2X = (leftX + middle) / 2;
        // The middle and both quarter points are set above first, because each Bezier call reads
        // the heights at both of its ends.
        CreateBezierDivisionHeights(terrainHeight, point1X, point2X, numBezierDivisions);
        // from the left of center to the center
        point1X = (leftX + middle) / 2;
        point2X = middle;
        CreateBezierDivisionHeights(terrainHeight, point1X, point2X, numBezierDivisions);
        // from the center to halfway
        point1X = middle;
        point2X = (middle + rightX) / 2;
        CreateBezierDivisionHeights(terrainHeight, point1X, point2X, numBezierDivisions);
        // from right of center to the right
        point1X = (middle + rightX) / 2;
        point2X = rightX;
        CreateBezierDivisionHeights(terrainHeight, point1X, point2X, numBezierDivisions);
        // Always returns 1; the caller ignores the value.
        return 1;
    }
    public float GetRandomHeight(float minHeight, float maxHeight)
    {
        // Scales Random() linearly into the range: a result of 0.5 with 0.1 to 0.5 gives 0.3.
        return terrainRandom.Random() * (maxHeight - minHeight) + minHeight;
    }

    private void CreateBezierDivisionHeights(float[] terrainHeight, int x1, int x2, int numBezierDivisions)
    {
        // get the bezier height creation area
        int vertexOffset = (int)((float)(x2 - x1) / (float)numBezierDivisions);
        // The step size is set above by integer division: a span of 792 columns over 100 divisions
        // steps every 7 columns. The columns between samples stay -1 and are filled later by the
        // midpoint pass.
        float height1 = terrainHeight[x1];
        float height2 = terrainHeight[x2];
        for (int x = x1; x < x2; x+= vertexOffset)
        {
            // this is just to generate another random number to keep the terrain at the same increments across the board
            terrainRandom.Random();
            // The third control point lies between the two end heights and is pulled toward
            // height1 by up to 40 percent.
            float height2Reversed = (height2 - height1) * (1 - 0.4f*terrainRandom.Random()) + height1;
            float t = (float)(x - x1) / (float)(x2 - x1);
            // Cubic Bezier with control heights height1, height1, height2Reversed, height2: t = 0
            // gives height1, and at t = 0.5 the height is 0.5 × height1 + 0.375 × height2Reversed
            // + 0.125 × height2. x2 is not written, since its height is already set.
            float bezierHeight = Mathf.Pow(1 - t, 3) * height1 + 3* Mathf.Pow(1 - t, 2) * t * height1 + (3 * (1 - t) * Mathf.Pow(t, 2) * height2Reversed + Mathf.Pow(t, 3) * height2);
            // finally, set the height for each position along the way
            terrainHeight[x] = bezierHeight;
        }
    }
    // this isn't called anymore but i kept it here just in case I need it later as a debugger
    private void CreateBezierCurveBetweenToPoints(float[] terrainHeight, int index1, int index2)
    {
        // get the bezier height creation area
        float height1 = terrainHeight[index1];
        float height2 = terrainHeight[index2];
        // this is just to generate another random number to keep the terrain at the same increments across the board
        terrainRandom.Random();
        float height2Reversed = (height2 - height1) * (1 - 0.4f * terrainRandom.Random()) + height1;
        for (int x = index1+1; x < (index2); x++)
        {
            float t = ((float)(x - index1)+1) / (float)((index2) - (index1+1));
            float bezierHeight = Mathf.Pow(1 - t, 3) * height1 + 3 * Mathf.Pow(1 - t, 2) * t * height1 + (3 * (1 - t) * Mathf.Pow(t, 2) * height2Reversed + Mathf.Pow(t, 3) * height2);
            // finally, set the height for each position along the way
            terrainHeight[x] = bezierHeight;
        }
    }

    private void ExtrapolateLinearTerrainBetweenPoints(float[] terrainHeight, int index1, int index2)
    {
        // Fills only the unset columns on a straight line between the two ends: heights 0.2 at
        // column 10 and 0.4 at column 20 give a slope of 0.02, so column 15 gets 0.3.
        if(index2 > index1)
        {
            float height1 = terrainHeight[index1];
            float height2 = terrainHeight[index2];
            float slope = (height2 - height1)/ (index2 - index1);
            float tempIteratorHeight = height1;
            for(int x = index1+1; x < index2; x++)
            {
                tempIteratorHeight += slope;
                if (terrainHeight[x] == -1)
                {
                    terrainHeight[x] = tempIteratorHeight;
                }
            }
        }
    }

    private void SetPerlinHeightTwoPoints(float[] terrainHeight, int index1, int index2, float heightDiffuse)
    {
        if (index2 > index1)
        {
            // Recursion stops when the middle is already set; for neighbouring indexes the middle
            // equals index1, so every call ends.
            int middle = (int)(Mathf.Floor((index1 + index2) / 2));
            if (terrainHeight[middle] == -1)
            {
                float height1 = terrainHeight[index1];
                float height2 = terrainHeight[index2];
                float diff = height2 - height1;
                float avgHeight = (height1 + height2) / 2;
                diff *= heightDiffuse;
                // The offset is proportional to the height difference, so equal ends fill flat.
                // Heights 0.2 and 0.4, diffuse 0.25 and a Random() result of 0.75 give 0.3 + 0.2 ×
                // 0.25 × 0.5 = 0.325.
                diff *= (terrainRandom.Random() * 2) - 1;
                float newHeight = avgHeight + diff;
                terrainHeight[middle] = newHeight;
                SetPerlinHeightTwoPoints(terrainHeight, index1, middle, heightDiffuse);
                SetPerlinHeightTwoPoints(terrainHeight, middle, index2, heightDiffuse);
            }
        }
    }
    private void SetPerlinHeightTwoPoints2(float[] terrainHeight, int index1, int index2, float heightDiffuse, int exitCounter)
    {
        // Unlike the version above, this stops after exitCounter levels, leaving deeper columns
        // unset.
        if (index2 > index1 && exitCounter > 0)
        {
            int middle = (int)(Mathf.Floor((index1 + index2) / 2));
            if (terrainHeight[middle] == -1)
            {
                float height1 = terrainHeight[index1];
                float height2 = terrainHeight[index2];
                float diff = height2 - height1;
                float avgHeight = (height1 + height2) / 2;
                diff *= heightDiffuse;
                diff *= (terrainRandom.Random() * 2) - 1;
                float newHeight = avgHeight + diff;
                terrainHeight[middle] = newHeight;
                // Each level multiplies the spread by 0.5 × Random() + 0.25, so the detail grows
                // smoother as the intervals shrink.
                heightDiffuse *= terrainRandom.Random() * 0.5f + 0.25f;
                SetPerlinHeightTwoPoints2(terrainHeight, index1, middle, heightDiffuse, exitCounter -1);
                SetPerlinHeightTwoPoints2(terrainHeight, middle, index2, heightDiffuse, exitCounter -1);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
