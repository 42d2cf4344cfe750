/*
 * Opens a fixed privacy policy web page in the system browser.
 */
using UnityEngine;

public class PrivacyPolicy : MonoBehaviour
{
    public void GoToPrivacyPolicy()
    {
        Application.OpenURL("http://studio.example/privacypolicy.html");
    }
}
