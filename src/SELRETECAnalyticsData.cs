/// <summary>
/// Plain records for the analytics uploads: device, app identifier and version strings, plus a
/// level index and status for level records; strings default to empty.
/// </summary>
public class SELRETEC_Analytics_UserData
{
    public string       userID = "";
    public string       appID = "";
    public string       appVersion = "";
}

public class SELRETEC_Analytics_LevelData
{
    public int          levelIndex;
    public int          levelStatus;
    public string       userID = "";
    public string       appID = "";
    public string       appVersion = "";
}
