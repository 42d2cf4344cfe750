/*
 * Popup showing a total star count: Start styles its one star image with the filled sprite and
 * colours, and UpdateTotalStarCount writes the given total into the body text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Menu_StarCount : BlockGame_Menu_BasePopup
{
    public Image starImage;

    public override void Start()
    {
        base.Start();

        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        CommonFunctions.Instance.TintImage( starImage, gameData.palette.starFilledColors );
        CommonFunctions.Instance.ReplaceImageSprite( starImage, gameData.UIData.starFilled );
    }

    public void UpdateTotalStarCount( int totalStars )
    {
        bodyText.text = totalStars.ToString();
    }
}
