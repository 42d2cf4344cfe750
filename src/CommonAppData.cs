/*
 * Holds per-app configuration as an editor-created asset: company contact details, app identity
 * and build settings, notification texts and delay, and ad and social platform identifiers, all
 * kept as plain serialized fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Common/App Data", order = 1)]
public class CommonAppData : ScriptableObject
{
    [Header("Company Settings")]
    public string companyName;
    public string contactEmail;
    public string privacyPolicyURL;

    [Header("App Settings")]
    public string appName;
    public string appID;
    public string scriptDefineSymbols;
    public string iconPath;
    public string packageName;
    public string[] packageAssets = new string[]
    {
        "",
        ""
    };

    [Header("Notification Settings")]
    public string[] notificationMessages;
    public float notificationTime = 86400f;

    [Header("Admob Settings")]
    public string appID_iOS = "YOUR_ADMOB_APP_ID_IOS";
    public string appID_Android = "YOUR_ADMOB_APP_ID_ANDROID";

    public string adUnitID_Banner_iOS = "YOUR_ADMOB_BANNER_UNIT_ID_IOS";
    public string adUnitID_Banner_Android = "YOUR_ADMOB_BANNER_UNIT_ID_ANDROID";

    public string adUnitID_Interstitial_iOS;
    public string adUnitID_Interstitial_Android;

    public string adUnitID_RewardedVideo_iOS = "YOUR_ADMOB_REWARDED_UNIT_ID_IOS";
    public string adUnitID_RewardedVideo_Android = "YOUR_ADMOB_REWARDED_UNIT_ID_ANDROID";

    [Header("Facebook Settings")]
    public string facebookAppID = "YOUR_FACEBOOK_APP_ID";

    /// <summary>
    /// Picks one notification message uniformly at random; Random.Range with int arguments excludes
    /// the upper bound, so the index stays inside the array, which must hold at least one message.
    /// </summary>
    public string GetNotificationMessage()
    {
        int index = Random.Range(0, notificationMessages.Length);
        return notificationMessages[index];
    }
}
