/*
 * Collects gameplay records and posts them as HTML forms from coroutines. Each Send method copies
 * values from the board manager, device and application into a plain record, enqueues it and
 * starts an upload coroutine. That coroutine dequeues one record and posts it. After a successful
 * post, the coroutine starts another upload while its queue still holds records. After a failed
 * post, only the error is logged and the dequeued record is not put back. Level, user and
 * level-event records each have their own queue, coroutine and endpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Row posted by UploadLevelData. The five blocksRemoved slots become the form fields Piece1 to
/// Piece5, from index 0 to 4.
/// </summary>
public class BlockGame_Analytics_LevelData
{
    public int gameVersion;
    public string userID = "";
    public string appID = "";
    public string appVersion = "";
    public int level;
    public int boardSeed;
    public int pieceSeed;
    public int numPieces;
    public int currentMoves;
    public int continues;
    public int status;
    public int[] blocksRemoved = new int[5];
}

/// <summary>
/// Identifies the device and the app build, and is posted on its own by UploadUserData.
/// </summary>
public class BlockGame_Analytics_UserData
{
    public string userID = "";
    public string appID = "";
    public string appVersion = "";
}

public class BlockGame_Analytics_DeviceData
{
    public string userID = "";
    public string deviceModel = "";
    public string OperatingSystem = "";
}

/// <summary>
/// Like the level record, but without version, moves, continues, status or removal counts, and with
/// a free-form eventData string supplied by the caller.
/// </summary>
public class BlockGame_Analytics_LevelEventData
{
    public string userID = "";
    public string appID = "";
    public string appVersion = "";
    public int level;
    public int boardSeed;
    public int pieceSeed;
    public int numPieces;
    public string eventData = "";
}

public class BlockGame_Analytics : Singleton<BlockGame_Analytics> 
{
	protected override void Awake()
	{
	    base.Awake();
	}
	
	/// <summary>
	/// Holds records between SendLevelData and the coroutine that posts them. Each started
	/// coroutine performs exactly one Dequeue at its start.
	/// </summary>
	public Queue<BlockGame_Analytics_LevelData> levelDataQueue = new Queue<BlockGame_Analytics_LevelData>();
	
	/// <summary>
	/// Reads the board manager's currentLevel, so it must be called while a level is loaded. The
	/// status value is stored as given and sent as the Status field.
	/// </summary>
	public void SendLevelData(int status)
	{
	    BlockGame_LevelData levelData = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.currentLevel;
	    BlockGame_Analytics_LevelData newLevelData = new BlockGame_Analytics_LevelData();
	    // Always 1 here, sent as the GameVersion field.
	    newLevelData.gameVersion = 1;
	    // deviceUniqueIdentifier serves as the user ID in all three record types.
	    newLevelData.userID = SystemInfo.deviceUniqueIdentifier;
	    newLevelData.appID = Application.identifier;
	    newLevelData.appVersion = Application.version;
	    newLevelData.level = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.levelIndex;
	    newLevelData.boardSeed = levelData.boardSeed;
	    // Uses GetCurrentPieceSeed() at send time, so the seed reflects the level state at the
	    // moment the record is made.
	    newLevelData.pieceSeed = levelData.GetCurrentPieceSeed();
	    newLevelData.numPieces = levelData.numPieces;
	    newLevelData.currentMoves = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.totalMoves;
	    newLevelData.continues = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.continues;
	    newLevelData.status = status;
	    //Copy over blocks removed so this value isn't changed later
	    for(int i = 0; i < 5; i++)
	    {
	        newLevelData.blocksRemoved[i] = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksRemoved[i];
	    }
	    levelDataQueue.Enqueue(newLevelData);
	    // One coroutine per call, so several sends in one frame run several uploads side by side.
	    StartCoroutine(UploadLevelData());
	}
	
	IEnumerator UploadLevelData() 
	{
	    // Takes the oldest queued record, which is not necessarily the one the caller just
	    // enqueued.
	    BlockGame_Analytics_LevelData levelData = levelDataQueue.Dequeue();
	    WWWForm form = new WWWForm();
	    form.AddField("GameVersion", levelData.gameVersion);
	    form.AddField("UserID", levelData.userID);
	    form.AddField("AppID", levelData.appID);
	    form.AddField("AppVersion", levelData.appVersion);
	    form.AddField("Level", levelData.level);
	    form.AddField("BoardSeed", levelData.boardSeed);
	    form.AddField("NumPieces", levelData.numPieces);
	    form.AddField("PieceSeed", levelData.pieceSeed);
	    form.AddField("NumMoves", levelData.currentMoves);
	    form.AddField("Continues", levelData.continues);
	    form.AddField("Status", levelData.status);
	    form.AddField("Piece1", levelData.blocksRemoved[0]);
	    form.AddField("Piece2", levelData.blocksRemoved[1]);
	    form.AddField("Piece3", levelData.blocksRemoved[2]);
	    form.AddField("Piece4", levelData.blocksRemoved[3]);
	    form.AddField("Piece5", levelData.blocksRemoved[4]);
	    // The using block disposes the request once the response or error has been handled.
	    using (UnityWebRequest www = UnityWebRequest.Post("http://analytics.example/match2bot/analytics_leveldata2.php", form))
	    {
	        // Suspends the coroutine until the request completes or fails.
	        yield return www.Send();

	        // Network and HTTP errors are only logged. The record dequeued above is dropped and no
	        // follow-up upload is started.
	        if (www.isNetworkError || www.isHttpError) 
	        {
	            Debug.Log(www.error);
	        }
	        else 
	        {
	            Debug.Log("Form upload complete!");
	            // Chains another upload while records remain, so a burst of sends drains through
	            // successive coroutines.
	            if(levelDataQueue.Count > 0)
	            {
	                StartCoroutine(UploadLevelData());
	            }
	        }
	    }
	}
	
	/// <summary>
	/// Pending user records. They are posted by UploadUserData with the same
	/// one-dequeue-per-coroutine pattern.
	/// </summary>
	public Queue<BlockGame_Analytics_UserData> userDataQueue = new Queue<BlockGame_Analytics_UserData>();
	
	public void SendUserData()
	{
	    BlockGame_Analytics_UserData newUserData = new BlockGame_Analytics_UserData();
	    newUserData.userID = SystemInfo.deviceUniqueIdentifier;
	    newUserData.appID = Application.identifier;
	    newUserData.appVersion = Application.version;
	    userDataQueue.Enqueue(newUserData);
	    StartCoroutine(UploadUserData());
	}
	
	IEnumerator UploadUserData() 
	{
	    // Takes the oldest user record queued.
	    BlockGame_Analytics_UserData userData = userDataQueue.Dequeue();
	    WWWForm form = new WWWForm();
	    form.AddField("UserID", userData.userID);
	    form.AddField("AppID", userData.appID);
	    form.AddField("AppVersion", userData.appVersion);
	    using (UnityWebRequest www = UnityWebRequest.Post("http://analytics.example/match2bot/analytics_userdata.php", form))
	    {
	        yield return www.Send();
	        if (www.isNetworkError || www.isHttpError) 
	        {
	            Debug.Log(www.error);
	        }
	        else 
	        {
	            Debug.Log("Form upload complete!");
	            // On success, continues with the next user record if any remain. On failure the
	            // loop stops here until the next SendUserData call.
	            if(userDataQueue.Count > 0)
	            {
	                StartCoroutine(UploadUserData());
	            }
	        }
	    }
	}
	
	/// <summary>
	/// Pending level-event records, posted by UploadLevelEventData.
	/// </summary>
	public Queue<BlockGame_Analytics_LevelEventData> levelEventDataQueue = new Queue<BlockGame_Analytics_LevelEventData>();
	
	/// <summary>
	/// Snapshots the current level the same way SendLevelData does. The eventData string is posted
	/// unchanged as EventData.
	/// </summary>
	public void SendLevelEventData(string eventData)
	{
	    BlockGame_LevelData levelData = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.currentLevel;
	    BlockGame_Analytics_LevelEventData newLevelEventData = new BlockGame_Analytics_LevelEventData();
	    newLevelEventData.userID = SystemInfo.deviceUniqueIdentifier;
	    newLevelEventData.appID = Application.identifier;
	    newLevelEventData.appVersion = Application.version;
	    newLevelEventData.level = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.levelIndex;
	    newLevelEventData.boardSeed = levelData.boardSeed;
	    newLevelEventData.pieceSeed = levelData.GetCurrentPieceSeed();
	    newLevelEventData.numPieces = levelData.numPieces;
	    newLevelEventData.eventData = eventData;
	    levelEventDataQueue.Enqueue(newLevelEventData);
	    StartCoroutine(UploadLevelEventData());
	}
	
	IEnumerator UploadLevelEventData() 
	{
	    BlockGame_Analytics_LevelEventData levelEventData = levelEventDataQueue.Dequeue();
	    WWWForm form = new WWWForm();
	    form.AddField("UserID", levelEventData.userID);
	    form.AddField("AppID", levelEventData.appID);
	    form.AddField("AppVersion", levelEventData.appVersion);
	    form.AddField("Level", levelEventData.level);
	    form.AddField("BoardSeed", levelEventData.boardSeed);
	    form.AddField("PieceSeed", levelEventData.pieceSeed);
	    form.AddField("NumPieces", levelEventData.numPieces);
	    form.AddField("EventData", levelEventData.eventData);
	    using (UnityWebRequest www = UnityWebRequest.Post("http://analytics.example/match2bot/analytics_leveleventdata.php", form))
	    {
	        yield return www.Send();
	        if (www.isNetworkError || www.isHttpError) 
	        {
	            Debug.Log(www.error);
	        }
	        else 
	        {
	            Debug.Log("Form upload complete!");
	            // Chains the next event upload only after a successful post.
	            if(levelEventDataQueue.Count > 0)
	            {
	                StartCoroutine(UploadLevelEventData());
	            }
	        }
	    }
	}
}
