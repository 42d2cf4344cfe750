using UnityEngine;

/// <summary>
/// A level string.
/// </summary>
[System.Serializable]
public class BuildAndDestroy_LevelStringData
{
	/// <summary>
	/// The level string
	/// </summary>
	public string levelString;
}
