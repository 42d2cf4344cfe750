/*
 * Options popup. It recolours its extra inside-panel texts, toggles music and sound-effect mute
 * through the game manager, and then reads the actual mute state of each audio source to pick the
 * symbol shown on its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Menu_GameOptions : BlockGame_Menu_BasePopup
{
    public Text[] insidePanelTexts;
    public string[] muteUnmuteSymbols;
    public Text[] toggleButtonsText;

    public override void Start()
    {
        base.Start();

        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;
        for ( int i = 0; i < insidePanelTexts.Length; i++ )
        {
            insidePanelTexts[i].color = gameData.palette.uiPanelInsideBodyTextColor;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        UpdateMuteUnmuteSymbols();
    }

    public void ToggleMusicMute()
    {
        BlockGame_GameManager.Instance.ToggleMusicMute();
        UpdateMuteUnmuteSymbols();
    }

    public void ToggleSFXMute()
    {
        BlockGame_GameManager.Instance.ToggleSFXMute();
        UpdateMuteUnmuteSymbols();
    }

    public void UpdateMuteUnmuteSymbols()
    {
        // Index 0 means muted and 1 means playing. muteUnmuteSymbols needs both entries, and
        // toggleButtonsText holds the music label at 0 and the effects label at 1.
        int musicMuteSymbolIndex = BlockGame_MusicController.Instance.inGameAudioSource.mute ? 0 : 1;
        toggleButtonsText[0].text = muteUnmuteSymbols[musicMuteSymbolIndex];

        int sfxMuteSymbolIndex = MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute ? 0 : 1;
        toggleButtonsText[1].text = muteUnmuteSymbols[sfxMuteSymbolIndex];
    }
}
