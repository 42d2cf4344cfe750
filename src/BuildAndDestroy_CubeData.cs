/*
 * Serializable bundle of one cube's colour, sprite and material for inspector editing.
 */
using UnityEngine;

[System.Serializable]
public class BuildAndDestroy_CubeData
{
    public Color color;
    public Sprite texture;
    public Material material;
}
