/*
 * Popup whose body text is set to the given notification message.
 */
using UnityEngine;

public class BlockGame_Menu_Notification : BlockGame_Menu_BasePopup
{
    public void SetNotificationText( string newText )
    {
        bodyText.text = newText;
    }
}
