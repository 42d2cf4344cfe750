/*
 * Collects two kinds of gameplay analytics records, level outcomes and more-balls events, and
 * posts each one as a multipart form to a web endpoint. Each Send method stamps its record with
 * device and app details, queues it, and starts an upload coroutine on this singleton. Each upload
 * dequeues one record, posts its fields, logs the result, and after a success starts the next
 * upload if records remain. The two record types have separate queues and upload paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BuildAndDestroy_Anayltics : Singleton<BuildAndDestroy_Anayltics> {
	/// <summary>
	/// Records waiting to be posted. SendLevelData adds at the back and UploadLevelData takes from
	/// the front, so records go out in the order they were sent.
	/// </summary>
	public Queue<BuildAndDestroy_Analytics_LevelData>	levelDataQueue = new Queue<BuildAndDestroy_Analytics_LevelData>();
	public Queue<BuildAndDestroy_Analytics_MoreBalls>	moreBallsQueue = new Queue<BuildAndDestroy_Analytics_MoreBalls>();

	//-------------------------------------------------------------------------
	// Public methods

	public void	SendLevelData( int level, int levelIndex, int numShots, int status ) {
		// Combines the caller's level numbers with this device's unique identifier and the app's
		// identifier and version before queueing.
		BuildAndDestroy_Analytics_LevelData data = new BuildAndDestroy_Analytics_LevelData();
		data.userID			= SystemInfo.deviceUniqueIdentifier;
		data.appID			= Application.identifier;
		data.appVersion		= Application.version;
		data.level			= level;
		data.levelIndex		= levelIndex;
		data.numShots		= numShots;
		data.status			= status;

		levelDataQueue.Enqueue( data );
		// Each call starts its own upload coroutine, and that coroutine takes the oldest queued
		// record, which may not be this one.
		StartCoroutine( UploadLevelData() );
	}

	IEnumerator	UploadLevelData() {
		BuildAndDestroy_Analytics_LevelData		levelData;

		levelData = levelDataQueue.Dequeue();
		
		List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
		formData.Add( new MultipartFormDataSection( "UserID",		levelData.userID ) );
		formData.Add( new MultipartFormDataSection( "AppID",		levelData.appID ) );
		formData.Add( new MultipartFormDataSection( "AppVersion",	levelData.appVersion ) );
		// Numeric fields are sent as decimal text because form sections hold strings.
		formData.Add( new MultipartFormDataSection( "Level",		levelData.level.ToString() ) );
		formData.Add( new MultipartFormDataSection( "LevelIndex",	levelData.levelIndex.ToString() ) );
		formData.Add( new MultipartFormDataSection( "NumShots",		levelData.numShots.ToString() ) );
		formData.Add( new MultipartFormDataSection( "Status",		levelData.status.ToString() ) );

		UnityWebRequest www = UnityWebRequest.Post( "http://analytics.example/buildanddestroy/analytics_leveldata.php", formData );
		// Suspends the coroutine until the request finishes, so the checks below see the completed
		// response.
		yield return www.SendWebRequest();

		if ( www.isNetworkError || www.isHttpError) {
			Debug.Log( www.error );
		} else {
			Debug.Log( "Form upload complete!" );
			// Only a successful upload chains on to the next queued record. On a network or HTTP
			// error the error is logged and the dequeued record is not put back.
			if ( levelDataQueue.Count > 0 ) {
				StartCoroutine( UploadLevelData() );
			}
		}
		www.Dispose();
	}

	public void SendMoreBallsData( int level, int levelIndex ) {
		BuildAndDestroy_Analytics_MoreBalls data = new BuildAndDestroy_Analytics_MoreBalls();
		data.userID			= SystemInfo.deviceUniqueIdentifier;
		data.appID			= Application.identifier;
		data.appVersion		= Application.version;
		data.level			= level;
		data.levelIndex		= levelIndex;

		moreBallsQueue.Enqueue( data );
		StartCoroutine( UploadMoreBallsData() );
	}

	/// <summary>
	/// Follows the same steps as UploadLevelData for a more-balls record, which has identity and
	/// level fields but no shot count or status.
	/// </summary>
	IEnumerator	UploadMoreBallsData() {
		BuildAndDestroy_Analytics_MoreBalls		moreBallsData;

		moreBallsData = moreBallsQueue.Dequeue();
		
		List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
		formData.Add( new MultipartFormDataSection( "UserID",		moreBallsData.userID ) );
		formData.Add( new MultipartFormDataSection( "AppID",		moreBallsData.appID ) );
		formData.Add( new MultipartFormDataSection( "AppVersion",	moreBallsData.appVersion ) );
		formData.Add( new MultipartFormDataSection( "Level",		moreBallsData.level.ToString() ) );
		formData.Add( new MultipartFormDataSection( "LevelIndex",	moreBallsData.levelIndex.ToString() ) );

		UnityWebRequest www = UnityWebRequest.Post( "http://analytics.example/buildanddestroy/analytics_moreballs.php", formData );
		yield return www.SendWebRequest();

		if ( www.isNetworkError || www.isHttpError) {
			Debug.Log( www.error );
		} else {
			Debug.Log( "Form upload complete!" );
			if ( moreBallsQueue.Count > 0 ) {
				StartCoroutine( UploadMoreBallsData() );
			}
		}
		www.Dispose();
	}
}

/// <summary>
/// Holds one level outcome. SendLevelData fills it and UploadLevelData copies it field by field
/// into the form.
/// </summary>
public class BuildAndDestroy_Analytics_LevelData {
	public string	userID			= "";
	public string	appID			= "";
	public string	appVersion		= "";
	public int		levelIndex;
	public int		level;
	public int		numShots;
	public int		status;
}

public class BuildAndDestroy_Analytics_MoreBalls {
	public string	userID = "";
	public string	appID = "";
	public string	appVersion = "";
	public int      levelIndex;
	public int      level;
}
