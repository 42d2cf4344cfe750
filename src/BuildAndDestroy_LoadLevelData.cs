/*
 * Fetches a shared level from a web endpoint by its index. LoadLevelFromServerData queues a
 * request and starts a coroutine. The coroutine dequeues one entry and posts it as the
 * "LevelIndex" form field. A network or HTTP error, or an empty body, reports failure to the game
 * manager. Otherwise it reports success and then passes the body to LoadLevelFromString. After a
 * response with no error, the coroutine starts another one if entries remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class BuildAndDestroy_LoadLevelData : Singleton<BuildAndDestroy_LoadLevelData>
{
    public Queue<BuildAndDestroy_ServerLevelData> levelDataQueue = new Queue<BuildAndDestroy_ServerLevelData>(10);

    public void LoadLevelFromServerData(int levelIndex)
    {
        BuildAndDestroy_ServerLevelData sendData = new BuildAndDestroy_ServerLevelData();
        sendData.levelIndex = levelIndex;
        levelDataQueue.Enqueue(sendData);
        // Each call starts its own coroutine, and each coroutine takes one entry.
        StartCoroutine(UploadLevelData());
    }

    IEnumerator UploadLevelData()
    {
        // Entries are taken first-in, first-out.
        BuildAndDestroy_ServerLevelData sendData = levelDataQueue.Dequeue();

        WWWForm form = new WWWForm();
        form.AddField("LevelIndex", sendData.levelIndex);

        using (UnityWebRequest www = UnityWebRequest.Post("http://levels.example/buildanddestroy/buildanddestroy_loadlevel.php", form))
        {
            // Suspends until the server responds or the request fails.
            yield return www.Send();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                BuildAndDestroy_GameManager.Instance.LoadLevelFromServerSuccess(false);
            }
            else
            {
                Debug.Log("Form upload complete!");

                Debug.Log(www.downloadHandler.text);
                if (www.downloadHandler.text.Length > 0)
                {
                    // Success is reported before the level string is loaded.
                    BuildAndDestroy_GameManager.Instance.LoadLevelFromServerSuccess(true);
                    BuildAndDestroy_GameManager.Instance.LoadLevelFromString(www.downloadHandler.text);
                }
                else
                {
                    BuildAndDestroy_GameManager.Instance.LoadLevelFromServerSuccess(false);
                }

                if (levelDataQueue.Count > 0)
                {
                    StartCoroutine(UploadLevelData());
                }
            }
        }
    }
}

/// <summary>
/// Request payload; levelIndex stays -1 until it is assigned.
/// </summary>
public class BuildAndDestroy_ServerLevelData
{
    public int levelIndex = -1;
}
