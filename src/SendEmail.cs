/*
 * Opens the device's mail app with a feedback draft whose body holds the device model, OS, app
 * identifier and version.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SendEmail : MonoBehaviour
{
    public void EmailUs()
    {
        string email = "admin@selretec.com";
        string subject = MyEscapeURL("FEEDBACK/SUGGESTION");
        string body = MyEscapeURL("Please Enter your message here" + "\n\n\n\n________\n\n" +
        "Please Do Not Modify This\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\nApp: " + Application.identifier + "\n\nVersion: " + Application.version + "\n\n________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// EscapeURL writes spaces as +, which a mailto link keeps as a literal plus, so they become
    /// %20.
    /// </summary>
    string MyEscapeURL(string url)
    {
        return UnityWebRequest.EscapeURL(url).Replace("+", "%20");
    }
}
