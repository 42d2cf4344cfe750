/*
 * Start-game popup. It styles an optional hint panel and its text, and shows a different start
 * hint each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Menu_StartGame : BlockGame_Menu_BasePopup
{
    public GameObject hintPanel;
    public Text hintText;

    private int hintIndex;

    public override void Start()
    {
        base.Start();

        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        hintText.color = gameData.palette.uiPanelInsideBodyTextColor;
        if ( hintPanel != null )
        {
            CommonFunctions.Instance.TintPanel( hintPanel, gameData.palette.uiPanelTitleColor );
            CommonFunctions.Instance.ReplacePanelSprite( hintPanel, gameData.UIData.panelSprite );
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        hintText.text = gameData.gameText.startGameHints[hintIndex];
        // Advances the hint index after a hint is shown, so the next showing uses the next hint,
        // and cycles back before going past the end of the hints array.
        hintIndex = ( hintIndex == gameData.gameText.startGameHints.Length - 1 ) ? 1 : hintIndex + 1;
    }
}
