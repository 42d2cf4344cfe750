using UnityEngine;

/// <summary>
/// The level strings data set.
/// </summary>
[CreateAssetMenu (menuName = "BuildAndDestroy/LevelData", fileName = "Data", order = 1)]
public class BuildAndDestroy_LevelData : ScriptableObject
{
	/// <summary>
	/// The level string data list.
	/// </summary>
	public BuildAndDestroy_LevelStringData[] levelStringsData;
}
