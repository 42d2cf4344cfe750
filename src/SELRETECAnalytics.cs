/*
 * Queues user and level analytics records and posts each one as a multipart form. Each Send call
 * enqueues a record and starts an upload coroutine, so several uploads can run at once, each
 * dequeuing its own record. A coroutine posts one record, logs the error on failure, and on
 * success restarts itself while records remain. A record whose post fails is logged and dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SELRETECAnalytics : Singleton<SELRETECAnalytics>
{
    /// <summary>
    /// Filled by the Send methods and drained by the upload coroutines, one record per coroutine
    /// run.
    /// </summary>
    public Queue<SELRETEC_Analytics_UserData> userDataQueue = new Queue<SELRETEC_Analytics_UserData>();
    public Queue<SELRETEC_Analytics_LevelData> levelDataQueue = new Queue<SELRETEC_Analytics_LevelData>();

    public void SendUserData()
    {
        SELRETEC_Analytics_UserData UserData              = new SELRETEC_Analytics_UserData();
        // Device, app identifier and version are captured when the record is queued, not when it
        // uploads.
        UserData.userID                               = SystemInfo.deviceUniqueIdentifier;
        UserData.appID                                = Application.identifier;
        UserData.appVersion                           = Application.version;
        userDataQueue.Enqueue(UserData);

        StartCoroutine(UploadUserData());
    }

    private IEnumerator UploadUserData()
    {
        // The queue can already be empty when an earlier coroutine took this record, and then
        // nothing is sent.
        if(userDataQueue.Count > 0)
        {
            SELRETEC_Analytics_UserData userData          = userDataQueue.Dequeue();

            List<IMultipartFormSection> formData      = new List<IMultipartFormSection>();
            formData.Add(new MultipartFormDataSection("UserID",     userData.userID));
            formData.Add(new MultipartFormDataSection("AppID",      userData.appID));
            formData.Add(new MultipartFormDataSection("AppVersion", userData.appVersion));

            var w = UnityWebRequest.Post("http://stats.example/collect/analytics_userdata.php", formData);
            yield return w.SendWebRequest();
            if (w.isNetworkError || w.isHttpError)
            {
                Debug.Log(w.error);
            }
            else
            {
                Debug.Log("Form upload complete!");
                // Another upload is chained only after a success, so after a failure the remaining
                // records wait for the next Send call to start a new coroutine.
                if(userDataQueue.Count > 0)
                    StartCoroutine(UploadUserData());
            }
            // Disposed only after its result has been read.
            w.Dispose();
        }

        yield break;
    }

    public void SendLevelData(int levelIndex, int levelStatus)
    {
        SELRETEC_Analytics_LevelData LevelData              = new SELRETEC_Analytics_LevelData();
        LevelData.userID                                = SystemInfo.deviceUniqueIdentifier;
        LevelData.appID                                 = Application.identifier;
        LevelData.appVersion                            = Application.version;
        LevelData.levelIndex                            = levelIndex;
        LevelData.levelStatus                           = levelStatus;
        levelDataQueue.Enqueue(LevelData);

        StartCoroutine(UploadLevelData());
    }

    private IEnumerator UploadLevelData()
    {
        if(levelDataQueue.Count > 0)
        {
            SELRETEC_Analytics_LevelData levelData          = levelDataQueue.Dequeue();

            List<IMultipartFormSection> formData      = new List<IMultipartFormSection>();
            formData.Add(new MultipartFormDataSection("UserID",     levelData.userID));
            formData.Add(new MultipartFormDataSection("AppID",      levelData.appID));
            formData.Add(new MultipartFormDataSection("AppVersion", levelData.appVersion));
            // Integers are sent as decimal strings.
            formData.Add(new MultipartFormDataSection("LevelIndex", levelData.levelIndex.ToString()));
            formData.Add(new MultipartFormDataSection("LevelStatus",levelData.levelStatus.ToString()));

            var w = UnityWebRequest.Post("http://stats.example/collect/analytics_leveldata.php", formData);
            yield return w.SendWebRequest();
            if (w.isNetworkError || w.isHttpError)
            {
                Debug.Log(w.error);
            }
            else
            {
                Debug.Log("Form upload complete!");
                if(levelDataQueue.Count > 0)
                    StartCoroutine(UploadLevelData());
            }
            w.Dispose();
        }

        yield break;
    }

}
