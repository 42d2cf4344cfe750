/*
 * Holds a 3D grid of cube components indexed [x, y, z] and runs whole-grid operations over it:
 * resets, counts of active or moved cubes, neighbour checks, explosion forces, and hiding cubes
 * that are boxed in on every side. It also turns the grid's colours into a run-length letter code
 * and back again. DecodeCubeMap fills cubes in the same order that EncodeCubeMap walks them (x
 * fastest, then y, then z), and then hides enclosed cubes. Every cell must be filled through
 * AddCube before the sweeping methods run, because they call into each cube without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BuildAndDestroy_CubeMap
{
    public BuildAndDestroy_Cube[,,] pppCubesArray;

    private int gridWidth;
    private int gridHeight;
    private int gridDepth;

    public Queue<GameObject> hiddenCheckQueue;

    public BuildAndDestroy_CubeMap(int gridWidthRef, int gridHeightRef, int gridDepthRef)
    {
        gridWidth = gridWidthRef;
        gridHeight = gridHeightRef;
        gridDepth = gridDepthRef;

        pppCubesArray = new BuildAndDestroy_Cube[gridWidth, gridHeight, gridDepth];

        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                for (int k = 0; k < gridDepth; k++)
                {
                    pppCubesArray[i, j, k] = null;
                }
            }
        }

        // The capacity equals the cell count, so TurnOffHiddenCubes can queue every cube without
        // the queue growing.
        hiddenCheckQueue = new Queue<GameObject>(gridWidth * gridHeight * gridDepth);
    }

    public void AddCube(Vector3 cubePositon, BuildAndDestroy_Cube cube)
    {
        // Float coordinates are truncated to ints, so positions must already sit on whole grid
        // indices.
        pppCubesArray[(int)cubePositon.x, (int)cubePositon.y, (int)cubePositon.z] = cube;
    }

    public void SetCube(int x, int y, int z, int colorIndex)
    {
        pppCubesArray[x, y, z].SetColorIndex(colorIndex);
    }

    public BuildAndDestroy_Cube GetCube(int x, int y, int z)
    {
        return pppCubesArray[x, y, z];
    }

    public void ClearCubeMap()
    {
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                for (int k = 0; k < gridDepth; k++)
                {
                    // A cell still null here throws, so each cell must have been filled through
                    // AddCube first.
                    pppCubesArray[i, j, k].Reset();
                }
            }
        }
    }

    public void ResetAllCubePositions() {
        for (int i = 0; i < gridWidth; i++) {
            for (int j = 0; j < gridHeight; j++) {
                for (int k = 0; k < gridDepth; k++) {
                    pppCubesArray[i, j, k].ResetPosition();
                }
            }
        }
    }

    public Queue<Vector3> nearbyQueue = new Queue<Vector3>(6);
    public Queue<Vector3> explosionQueue = new Queue<Vector3>(128);

    /// <summary>
    /// Returns true as soon as one in-bounds face neighbour reports Moved(). Out-of-grid neighbours
    /// are skipped, and the bounds test runs before the array read.
    /// </summary>
    public bool CheckMovedNearMe(int x, int y, int z) {
        nearbyQueue.Clear();
        AddNearMeToQueue(nearbyQueue, x, y, z);

        while(nearbyQueue.Count > 0) {
            Vector3 nextIndices = nearbyQueue.Dequeue();
            int indexI = (int)nextIndices.x;
            int indexJ = (int)nextIndices.y;
            int indexK = (int)nextIndices.z;

            if (indexI >= 0 && indexI < gridWidth && indexJ >= 0 && indexJ < gridHeight && indexK >= 0 && indexK < gridDepth &&
                pppCubesArray[indexI, indexJ, indexK].Moved()) {
                // Clearing on the early return leaves the shared queue empty for the next call.
                nearbyQueue.Clear();
                return true;
            }
        }

        return false;
    }

    public string EncodeCubeMap()
    {
        string encodedString = "";
        
        //Color of the first of this type of color cube in a row
        int colorIndex = pppCubesArray[0, 0, 0].colorIndex;
        // Starting at 0 with the colour of [0,0,0] lets the first cube in the loop raise the count
        // to 1 instead of ending an empty run.
        int colorCounter = 0;

        //Iterate over every cube in the grid, keeping track of the number of cubes of each color
        for (int k = 0; k < gridDepth; k++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                for (int i = 0; i < gridWidth; i++)
                {
                    BuildAndDestroy_Cube cube = pppCubesArray[i, j, k];

                    //same color as last cube, increment cube counter
                    if (cube.colorIndex == colorIndex)
                    {
                        colorCounter++;
                    }
                    else //color change, encode the data since we have all cubes from a color ranf in a row
                    {
                        // Each run emits 4 letters: 2 for the colour, then 2 for the count. For
                        // example, colour 2 repeated 30 times gives "AC" + "BE".
                        encodedString += EncodeNumCubes(colorIndex, colorCounter);
                        //Color change, assign to new color index
                        colorIndex = cube.colorIndex;
                        colorCounter = 1;
                    }
                }
            }
        }
        //Add the last one
        encodedString += EncodeNumCubes(colorIndex, colorCounter);

        return encodedString;
    }

    public string EncodeNumCubes(int colorIndex, int colorCounter)
    {
        // The last palette slot stands for empty (-1) in the code; DecodeNumCubes maps it back.
        int emptyColorIndex = BuildAndDestroy_GameManager.Instance.gameData.colors.Length - 1;
        //the EncodeNumber func expects a positive num, we use -1 internally for empty cubes, swap it here
        colorIndex = (colorIndex > -1) ? colorIndex : emptyColorIndex;
        return EncodeNumber(colorIndex) + EncodeNumber(colorCounter);
    }

    public string EncodeNumber(int value)
    {
        // Two base-26 digits written as letters from 'A'. For 30: 30 / 26 = 1 gives 'B', and 30 -
        // 26 = 4 gives 'E', so the result is "BE".
        int numFirstDigits = (int)Mathf.Floor(value / 26);
        int numSecondDigits = value - (26 * numFirstDigits);
        return string.Format("{0}{1}", (char)(numFirstDigits + 65), (char)(numSecondDigits + 65));
    }

    public int DecodeNumber(string encoding, int index)
    {
        int number = 0;

        // Both characters must lie inside the string; otherwise 0 is returned, which decodes as a
        // run of zero cubes.
        if (index > -1 && index < encoding.Length - 1)
        {
            number = ((int)encoding[index] - 65) * 26 + ((int)encoding[index + 1] - 65);
        }

        return number;
    }

    public Vector2 DecodeNumCubes(string encoding, int index)
    {
        int emptyColorIndex = (BuildAndDestroy_GameManager.Instance.gameData.colors.Length - 1);
        //We encode one num color, then one num num cubes (4 chars total)
        Vector2 chunk = Vector2.zero;
        // The count comes from the second pair and the colour from the first, which matches the
        // order EncodeNumCubes writes them in.
        chunk.x = DecodeNumber(encoding, index + 2);
        chunk.y = DecodeNumber(encoding, index);
        //the DecodeNumber func expects a positive num, we use -1 internally for empty cubes, swap it here
        chunk.y = ((int)chunk.y == emptyColorIndex) ? -1 : chunk.y;
        return chunk;
    }

    public void DecodeCubeMap(string encoding)
    {
        int totalDecodedCubes = 0;
        int totalGridCubes = gridWidth * gridHeight * gridDepth;

        //for every two numbers
        for (int i = 0; i < encoding.Length && totalDecodedCubes < totalGridCubes; i += 4)
        {
            Vector2 chunk = DecodeNumCubes(encoding, i);
            int numCubes = (int)chunk.x;
            int colorIndex = (int)chunk.y;

            //Paint the chunk of cells
            //Iterate over every cube in the grid, keeping track of the number of cubes of each color
            for (int j = 0; j < numCubes && totalDecodedCubes < totalGridCubes; j++)
            {
                // This turns the running index into coordinates in the encode order. With width 8
                // and height 16, index 130 gives x = 130 % 8 = 2, y = (130 / 8) % 16 = 0 and z =
                // 130 / 128 = 1.
                int x = totalDecodedCubes % gridWidth;
                int y = (int)Mathf.Floor(totalDecodedCubes / gridWidth) % gridHeight;
                int z = (int)Mathf.Floor(totalDecodedCubes / (gridWidth * gridHeight));
                pppCubesArray[x, y, z].SetColorIndex(colorIndex);
                totalDecodedCubes++;
            }
        }

        // Runs after painting, so the enclosure test sees the decoded colours.
        TurnOffHiddenCubes();
    }

    public bool ActiveBlocksInPlay() {
        for(int k = 0; k < gridDepth; k++) {
            for(int j = 0; j < gridHeight; j++) {
                for(int i = 0; i < gridWidth; i++) {
                    // Returns at the first active cube found; GetNumActive walks the whole grid
                    // instead.
                    if (pppCubesArray[i, j, k].isActiveAndEnabled) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public int GetNumActive() {
        int numActive = 0;
        for (int k = 0; k < gridDepth; k++) {
            for (int j = 0; j < gridHeight; j++) {
                for (int i = 0; i < gridWidth; i++) {
                    if (pppCubesArray[i, j, k].isActiveAndEnabled) {
                        numActive++;
                    }
                }
            }
        }

        return numActive;
    }

    public int GetNumMoved() {
        int numMoved = 0;
        for (int k = 0; k < gridDepth; k++) {
            for (int j = 0; j < gridHeight; j++) {
                for (int i = 0; i < gridWidth; i++) {
                    // Reads the moved field, while CheckMovedNearMe calls Moved().
                    if (pppCubesArray[i, j, k].moved) {
                        numMoved++;
                    }
                }
            }
        }

        return numMoved;
    }

    public void TurnOffHiddenCubes()
    {
        for (int k = 0; k < gridDepth; k++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                for (int i = 0; i < gridWidth; i++)
                {
                    BuildAndDestroy_Cube cube = pppCubesArray[i, j, k];
                    // Cubes are only collected during the sweep and switched off afterwards.
                    // Switching them off inside the loop would make CubeExists fail for later
                    // neighbours, so fewer cubes would count as enclosed.
                    if (cube.isActiveAndEnabled && SurroundedByCubes(i, j, k))
                    {
                        hiddenCheckQueue.Enqueue(cube.gameObject);
                    }
                }
            }
        }

        while(hiddenCheckQueue.Count > 0){
            hiddenCheckQueue.Dequeue().SetActive(false);
        }
    }

    public bool SurroundedByCubes(int indexI, int indexJ, int indexK)
    {
        // Checks the whole 3x3x3 block, the centre included, so 27 cells. Any cell outside the
        // grid fails the test, so cubes on the grid's outer layer never count as enclosed.
        for (int i = indexI - 1; i <= indexI + 1; i++)
        {
            for (int j = indexJ - 1; j <= indexJ + 1; j++)
            {
                for (int k = indexK - 1; k <= indexK + 1; k++)
                {
                    if (!CubeExists(i, j, k))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public bool CubeExists(int indexI, int indexJ, int indexK)
    {
        return indexI > -1 && indexI < gridWidth && indexJ > -1 && indexJ < gridHeight && indexK > -1 && indexK < gridDepth && pppCubesArray[indexI, indexJ, indexK].isActiveAndEnabled;
    }

    public void Explosion(int explosionX, int explosionY, int explosionZ, Vector3 explosionPosition, float explosionRadius, float explosiveForce)
    {
        for (int i = 0; i < gridWidth; i++)
        {
            // Here j runs over depth and k over height, which is why the index is [i, k, j].
            for(int j = 0; j < gridDepth; j++)
            {
                for(int k = 0; k < gridHeight; k++)
                {
                    BuildAndDestroy_Cube cube = pppCubesArray[i, k, j];
                    if (cube.isActiveAndEnabled)
                    {
                        Vector3 cubePosition = cube.transform.position;
                        // Only active cubes closer than the radius receive force.
                        if(Vector3.Distance(explosionPosition, cubePosition) < explosionRadius)
                        {
                            // The vector is not normalised, so within the radius a cube farther
                            // from the blast gets a larger push.
                            Vector3 explosionVector = cubePosition - explosionPosition;
                            explosionVector.x *= UnityEngine.Random.Range(0.9f, 1.1f);
                            explosionVector.y *= UnityEngine.Random.Range(0.9f, 1.1f);
                            explosionVector.z *= UnityEngine.Random.Range(0.9f, 1.1f);
                            // Taking the absolute value and scaling by 1.25 makes every hit cube
                            // go upward, even cubes below the blast point.
                            explosionVector.y = Mathf.Abs(explosionVector.y) * 1.25f;
                            cube.AddForce((explosionVector) * explosiveForce);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Enqueues the six face neighbours without bounds checks; CheckMovedNearMe filters out those
    /// outside the grid.
    /// </summary>
    public void AddNearMeToQueue(Queue<Vector3> queue, int x, int y, int z) {
        queue.Enqueue(new Vector3(x + 1, y, z));
        queue.Enqueue(new Vector3(x - 1, y, z));
        queue.Enqueue(new Vector3(x, y + 1, z));
        queue.Enqueue(new Vector3(x, y - 1, z));
        queue.Enqueue(new Vector3(x, y, z + 1));
        queue.Enqueue(new Vector3(x, y, z - 1));
    }
}
