/*
 * Rate-us popup that shows every foreground star both at start and on each enable, so the base
 * popup's level-based star count never applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Menu_RateUs : BlockGame_Menu_BasePopup
{
    public Text confirmText;

    public override void Start()
    {
        base.Start();

        for ( int i = 0; i < starsForeground.Length; i++ )
        {
            starsForeground[i].gameObject.SetActive( true );
        }

    }

    public override void OnEnable()
    {
        base.OnEnable();

        for ( int i = 0; i < starsForeground.Length; i++ )
        {
            starsForeground[i].gameObject.SetActive( true );
        }
    }
}
