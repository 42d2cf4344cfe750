/*
 * Asset bundling the object parts, prefab and color groups used for generation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Fishing/ObjectGeneration", order = 1)]
public class Fishing_ObjectGeneration : ScriptableObject 
{
    public ObjectMakerPart[] objectPart;
    public GameObject objectPrefab;
    public ObjectMakerColorGroups colorGroups;
}
