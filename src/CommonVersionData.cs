/*
 * Editor asset storing a version number and an increment value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Common/Version Data", order = 1)]
public class CommonVersionData : ScriptableObject
{
    public float version = 0.1f;
    public float increment = 0.01f;
}
