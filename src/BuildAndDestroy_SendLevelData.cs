/// <summary>
/// Upload payload: device and app identity, serialized level data and level index.
/// </summary>
public class BuildAndDestroy_SendLevelData
{
    public string userID = "";
    public string appID = "";
    public string appVersion = "";
    public string levelData;
    public int levelIndex;
}
