using UnityEngine;

/// <summary>
/// Opens the device mail client with a prefilled mailto link.
/// </summary>
public class CommonContactUs : MonoBehaviourSingleton<CommonContactUs>
{
    /// <summary>
    /// Opens an email to contact us.
    /// </summary>
    public void EmailUs(string email, string subject, string body)
	{
		//The strings we passed earlier will be marked up using %20 so that they can be viewed properly in the URL string
		subject = MyEscapeURL(subject);
		body = MyEscapeURL(body);

		//Here the magic happens. We create a string out of the previous parts and write it as an URL address
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	/// <summary>
	/// Replaces all symbols in url to escape characters
	/// </summary>
	/// <param name="url">Url address</param>
	/// <returns>Secure Url format</returns>
	private string MyEscapeURL(string url)
	{
		// EscapeURL turns spaces into "+", which mail clients show as is, so they are swapped for
		// %20.
		return UnityEngine.Networking.UnityWebRequest.EscapeURL(url).Replace("+", "%20");
	}


}
