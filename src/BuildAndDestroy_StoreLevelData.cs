/*
 * Uploads a built level. SendLevelData packs the device identifier, app identifier, app version,
 * level string and index into a queued payload and starts a coroutine. The coroutine dequeues one
 * payload and posts it as multipart fields. It expects a body of the form
 * "levelIndex;retrieveIndex", parses both values as ints and passes them to SaveShareCode. A
 * failed request is only logged. After a successful response, another coroutine starts if payloads
 * remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class BuildAndDestroy_StoreLevelData : Singleton<BuildAndDestroy_StoreLevelData>
{
	public Queue<BuildAndDestroy_SendLevelData> levelDataQueue = new Queue<BuildAndDestroy_SendLevelData>(10);

	public void SendLevelData(string levelData, int levelIndex)
	{
		BuildAndDestroy_SendLevelData sendData = new BuildAndDestroy_SendLevelData();
		// A per-device identifier, sent as UserID.
		sendData.userID = SystemInfo.deviceUniqueIdentifier;
		sendData.appID = Application.identifier;
		sendData.appVersion = Application.version;
		sendData.levelData = levelData;
		sendData.levelIndex = levelIndex;
		levelDataQueue.Enqueue(sendData);
		StartCoroutine(UploadLevelData());
	}

    IEnumerator UploadLevelData()
    {
        BuildAndDestroy_SendLevelData sendData = levelDataQueue.Dequeue();

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();

        // This string is only logged; the request sends the separate form sections below.
        string data = string.Format("UserID='{0}'&AppID='{1}'&AppVersion='{2}'&LevelData='{3}'&LevelIndex='{4}'", sendData.userID, sendData.appID, sendData.appVersion, sendData.levelData, sendData.levelIndex);

        Debug.LogFormat("data {0}", data);
        
        formData.Add(new MultipartFormDataSection("UserID", sendData.userID));
		formData.Add(new MultipartFormDataSection("AppID", sendData.appID));
		formData.Add(new MultipartFormDataSection("AppVersion", sendData.appVersion));
		formData.Add(new MultipartFormDataSection("LevelData", sendData.levelData));
		formData.Add(new MultipartFormDataSection("LevelIndex", sendData.levelIndex.ToString()));

        UnityWebRequest www = UnityWebRequest.Post("http://levels.example/buildanddestroy/buildanddestroy_addlevel.php", formData);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }

        else
        {
            Debug.Log("Form upload complete!");

            Debug.Log(www.downloadHandler.text);
            // For the body "12;345", levelIndex is 12 and retrieveIndex is 345. A body without ';'
            // or with non-numeric parts makes indexing or parsing throw.
            string [] storeLevelResult = www.downloadHandler.text.Split(';');
            int levelIndex = int.Parse(storeLevelResult[0]);
            int retrieveIndex = int.Parse(storeLevelResult[1]);
            // The arguments are passed in the order retrieveIndex, then levelIndex.
            BuildAndDestroy_GameManager.Instance.SaveShareCode(retrieveIndex, levelIndex);

            if (levelDataQueue.Count > 0)
            {
                StartCoroutine(UploadLevelData());
            }
        }
        // Releases the request, since it was not created in a using block.
        www.Dispose();
    }
}
