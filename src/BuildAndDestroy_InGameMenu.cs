/*
 * Drives the in-game HUD: the level label and progress markers, the board-completion and mega ball
 * meters, and the double-tap-to-aim overlay. Both meters are filled by setting "_Progress" and
 * "_ProgressColor" on their images' rendering materials. The megaBall flag records whether the
 * last mega ball progress reached 1, so the animator switches between "idle" and "double" only
 * when that threshold is crossed. DoubleTapToAimStateChanged must be called after the board
 * manager changes its aim state, and it shows or hides the arrows and crosshair. Each frame,
 * LateUpdate moves the crosshair along the animated arrows, raycasts through it and turns the
 * cannon toward the hit point.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildAndDestroy_InGameMenu : MonoBehaviour
{
    [Header("Level progress")]
    public Text currentLevel;
    public BuildAndDestroy_LevelProgress[] levelProgress;

    [Header("Board progress")]
    public Image boardProgress;

    [Header("Mega ball")]
    public Animator megaBallAnimator;
    public Image megaBallProgress;
    public Color megaBallProgressColor;
    public Image megaBallInside;
    public Color megaBallInsideColor;
    public Color megaBallSelectedColor;
    /// <summary>
    /// True once the last progress passed to UpdateMegaBallProgressUI was at least 1; used to
    /// detect threshold crossings and by OnEnable.
    /// </summary>
    bool megaBall = false;
    public Text tapToShootText;
    public Text megaBallText;

    public GameObject progressHighlight;

    [Header("Double tap to aim")]
    public GameObject crosshair;
    public GameObject verticalArrow;
    public GameObject horizontalArrow;
    public Animator verticalArrowAnimator;
    public Animator horizontalArrowAnimator;

    /// <summary>
    /// Recorded in Start; horizontal aim pins the crosshair's y back to this value.
    /// </summary>
    Vector3 crosshairDefaultPosition;

    // Use this for initialization
    void Start()
    {
        megaBallAnimator.Play("idle");

        UpdateLevelProgressUI();
        UpdateMegaBallProgressUI(0f);
        ShowMegaBallText(false);
        if (boardProgress != null)
        {
            // The board meter is hidden when the board completion percent is already 1 or more.
            boardProgress.gameObject.SetActive(BuildAndDestroy_GameManager.Instance.gameData.boardCompletionPercent < 1f);
        }

        if(verticalArrowAnimator != null)
        {
            verticalArrowAnimator.gameObject.SetActive(false);
        }

        if(horizontalArrowAnimator != null)
        {
            horizontalArrowAnimator.gameObject.SetActive(false);
        }

        if(crosshair != null)
        {
            crosshair.SetActive(false);
            // Captured while the crosshair is still at its authored position, before LateUpdate
            // moves it.
            crosshairDefaultPosition = crosshair.transform.position;
        }
    }

    public void UpdateLevelProgressUI()
    {
        currentLevel.text = string.Format("LEVEL {0}", BuildAndDestroy_GameManager.Instance.GetLevel().ToString());
        for (int i = 0; i < levelProgress.Length; i++)
        {
            levelProgress[i].UpdateUI();
        }
    }

    public void UpdateBoardProgressUI(float progress)
    {
        if (boardProgress != null)
        {
            // Values below 1 are scaled by 0.95 so the meter only looks full at completion: 0.5
            // gives 0.475, 0.99 gives 0.9405, and 1 stays 1.
            float fillingValue = progress >= 1f ? progress : progress * 0.95f;
            boardProgress.materialForRendering.SetFloat("_Progress", fillingValue);
            boardProgress.materialForRendering.SetColor("_ProgressColor", megaBallProgressColor);
        }
    }

	void OnEnable()
	{
		// Replays the clip that matches the stored flag, so the meter animation agrees with the
		// meter state after the menu is enabled again.
		if (megaBall)
		{
			megaBallAnimator.Play("double");
		}
		else
		{
			megaBallAnimator.Play("idle");
		}
	}

    public void UpdateMegaBallProgressUI(float progress)
    {
        // Mega ball UI runs only when the game data sets a positive block count; otherwise the
        // meter is hidden.
        if (BuildAndDestroy_GameManager.Instance.gameData.numBlocksForMegaBall > 0)
        {
            // A clip plays only on a crossing: 0.8 to 1.0 plays "double", 1.0 to 1.2 plays
            // nothing, and 1.2 to 0.3 plays "idle".
            if (progress >= 1f && !megaBall)
            {
                megaBallAnimator.Play("double");
            }
            else if (progress < 1f && megaBall)
            {
                megaBallAnimator.Play("idle");
            }

            megaBall = progress >= 1f;

            if (megaBallProgress != null)
            {
                megaBallProgress.materialForRendering.SetFloat("_Progress", progress);
                megaBallProgress.materialForRendering.SetColor("_ProgressColor", megaBallProgressColor);
                // The highlight needs progress strictly above 1, while the flag above uses at
                // least 1. So exactly 1.0 sets megaBall but shows no highlight.
                progressHighlight.SetActive(progress > 1f);
            }

            if(megaBallInside != null)
            {
                // Uses the same strict threshold as the highlight: the inside switches to the
                // progress colour only above 1.
                megaBallInside.color = progress > 1.0 ? megaBallProgressColor : megaBallInsideColor;
            }
        }
        else
        {
            megaBallProgress.gameObject.SetActive(false);
        }
    }

    public void ShowTapToShootText(bool show)
    {
        tapToShootText.gameObject.SetActive(show);
    }

    public void ShowMegaBallText(bool show)
    {
        if (show)
        {
            // The mega ball text replaces the tap-to-shoot prompt; hiding it does not bring the
            // prompt back.
            ShowTapToShootText(false);
        }

        // Hiding the text always resets the inside to its default colour, whatever the progress.
        megaBallInside.color = show ? megaBallSelectedColor : megaBallInsideColor;
        megaBallText.gameObject.SetActive(show);
    }


    /// <summary>
    /// Supplies the aim state read here and in LateUpdate, and the cannon that LateUpdate rotates.
    /// </summary>
    public BuildAndDestroy_BoardManager boardManager;
    /// <summary>
    /// Handles None, VerticalAim, HorizontalAim and PreShot; any other state changes nothing.
    /// </summary>
    public void DoubleTapToAimStateChanged()
    {
        if ((boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.None))
        {
            if(verticalArrowAnimator != null)
            {
                // The animators are re-enabled while hidden, so the next aim starts with the
                // arrows animating again.
                verticalArrowAnimator.enabled = true;
                verticalArrowAnimator.gameObject.SetActive(false);
            }

            if (horizontalArrowAnimator != null)
            {
                horizontalArrowAnimator.enabled = true;
                horizontalArrowAnimator.gameObject.SetActive(false);
            }
            
            if (crosshair != null)
            {
                crosshair.SetActive(false);
                return;
            }
        }
        else if(boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.VerticalAim)
        {
            if (verticalArrowAnimator != null)
            {
                verticalArrowAnimator.gameObject.SetActive(true);
                verticalArrowAnimator.enabled = true;
            }

            if (horizontalArrowAnimator != null)
            {
                // Disabling the animator freezes the horizontal arrow where it stands, without
                // hiding it.
                horizontalArrowAnimator.enabled = false;
            }

            if (crosshair != null)
            {
                crosshair.SetActive(true);
                return;
            }
        }
        else if (boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.HorizontalAim)
        {
            if (horizontalArrowAnimator != null)
            {
                horizontalArrowAnimator.gameObject.SetActive(true);
                horizontalArrowAnimator.enabled = true;
            }

            if(verticalArrowAnimator != null)
            {
                // Only the horizontal arrow stays visible; LateUpdate now follows its x.
                verticalArrowAnimator.gameObject.SetActive(false);
            }

            if (crosshair != null)
            {
                crosshair.SetActive(true);
                return;
            }
        }
        else if (boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.PreShot)
        {
            // PreShot only freezes the vertical arrow's animator; the crosshair and the horizontal
            // arrow keep their current state.
            if(verticalArrowAnimator != null)
            {
                verticalArrowAnimator.enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs after the animators update, so the crosshair follows the arrow positions of the current
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.VerticalAim)
        {
            Vector3 pos = crosshair.transform.position;
            // In vertical aim only y follows the arrow, and x keeps its last value.
            pos.y = verticalArrow.transform.position.y;
            crosshair.transform.position = pos;
        }

        if (boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.HorizontalAim)
        {
            Vector3 pos = crosshair.transform.position;
            // In horizontal aim x follows the arrow, and y is reset to the default height.
            pos.x = horizontalArrow.transform.position.x;
            pos.y = crosshairDefaultPosition.y;
            crosshair.transform.position = pos;
        }

        if (boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.VerticalAim ||
            boardManager.doubleTapToAimState ==
            BuildAndDestroy_BoardManager.DoubleTapToAimState.HorizontalAim)
        {
            RaycastHit rh;
            Camera cam = BuildAndDestroy_GameManager.Instance.mainCamera;
            // The crosshair's position is used as a screen point; the ray is limited to 100 units.
            if (Physics.Raycast(cam.ScreenPointToRay(crosshair.transform.position), out rh, 100f))
            {
                // Hits on objects tagged "Overlay" leave the cannon unchanged.
                if (rh.collider.gameObject.tag != "Overlay")
                {
                    // Unit direction from the ball fire point to the hit point.
                    Vector3 direction = rh.point - boardManager.cannon.ballFirePositionObject.transform.position;
                    direction.Normalize();
                    Vector3 aim;
                    float x = 0;
                    float y = 0;
                    
                    if (boardManager.doubleTapToAimState ==
                        BuildAndDestroy_BoardManager.DoubleTapToAimState.HorizontalAim)
                    {
                        // Yaw comes from the angle between the XZ projection and +Z, with no sign
                        // flip, and pitch is zeroed.
                        aim = new Vector3(direction.x, 0, direction.z).normalized;
                        y = Singleton<CommonFunctions>.Instance.CalculateVectorAngle(aim, new Vector3(0, 0, 1));
                        x = 0;
                    }
                    else
                    {
                        aim = new Vector3(0, direction.y, direction.z).normalized;
                        // Pitch comes from the YZ projection, and the current yaw is kept.
                        x = Singleton<CommonFunctions>.Instance.CalculateVectorAngle(aim, new Vector3(0, 0, 1));

                        // When the aim points downward (aim.y < 0) the angle stays positive, and
                        // when it points upward it is negated.
                        x = aim.y < 0 ? x : -x;
                        y = boardManager.cannon.rotatingCannon.transform.localEulerAngles.y;
                    }

                    // Roll is always zero.
                    boardManager.cannon.rotatingCannon.transform.localEulerAngles = new Vector3(x, y, 0);
                }
            }
        }
    }
}
