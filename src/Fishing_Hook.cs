/*
 * Moves the fishing hook according to the board state and draws the line from the boat's pole to
 * it. While the board is GoingDown or Collecting, the hook sinks toward the in-game depth and
 * follows horizontal finger drags within the screen. In GoingUp it returns to its rest point, and
 * in every other state it rides along with the boat's pole connector. LateUpdate redraws the line
 * after these moves, and ShowSpecialText shows a timed caption with particles.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_Hook : MonoBehaviour
{
    public Vector2 polePosition;
    public Vector3 hookPosition;
    public Fishing_HookPrefab hookPrefab;
    public Fishing_BoatPrefab boatPrefab;
    public float fingerOffset;
    public GameObject pole;
    public Color fishingLineColor;
    public float showSpecialTextTime = 1f;
    public int numParticles = 6;
    public float hookMovementMultiplier = 2f;
    LineRenderer fishingLine;
    public Fishing_BoardManager boardManager;
    public Camera mainCamera;
    private Vector3 prevMousePosition = Vector3.zero;
    public float specialTextTimer;
    public Text specialText;
    public ParticleSystem particleSystem;
    public bool showSpecialText;

    Animator[] hookAnimationControllers;
    /// <summary>
    /// Pole connector and hook world positions recorded in Start. Later boat drift is measured
    /// against them so the hook keeps the same offset from the pole.
    /// </summary>
    Vector3 originalHookConnectorPosition;
    Vector3 originalHookPosition;

    private void Awake()
    {
        hookAnimationControllers = GetComponentsInChildren<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        specialText.gameObject.SetActive(false);

        originalHookConnectorPosition = boardManager.boatPrefab.poleConnector.transform.position;
        this.transform.localPosition = boardManager.gameData.hookPosition;
        originalHookPosition = hookPosition = transform.position;

        // fishingLine has to be assigned before Reset, because Reset writes its points.
        fishingLine = GetComponent<LineRenderer>();
        fishingLine.SetColors(boardManager.gameData.fishingLineColor, boardManager.gameData.fishingLineColor);

        Reset();
    }

    /// <summary>
    /// Returns the hook to its starting height while keeping its current x, then points the line
    /// from polePosition to hookPosition.
    /// </summary>
    public void Reset()
    {
        var hookPos = hookPosition;
        hookPos.y = originalHookPosition.y;
        hookPosition.y = hookPos.y;
        var pos = transform.position;
        pos.y = hookPos.y;
        transform.position = pos;

        fishingLine.SetPosition(0, polePosition);
        fishingLine.SetPosition(1, hookPosition);
    }

    // Update is called once per frame
    void Update()
    {
        if (boardManager.boardState == Fishing_BoardManager.BoardState.GoingDown ||
            boardManager.boardState == Fishing_BoardManager.BoardState.Collecting)
        {
            var pos = transform.localPosition;
            // Sinks toward the in-game depth at translateMultiplier × 2 units per second and does
            // not pass it.
            pos.y = Mathf.MoveTowards(pos.y, boardManager.gameData.hookInGamePosition.y, boardManager.gameData.translateMultiplier * 2f * Time.deltaTime);
            transform.localPosition = pos;

            if (Input.GetMouseButtonDown(0))
            {
                // The press point is stored so that each held frame moves the hook by that frame's
                // drag alone.
                prevMousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }

            if (Input.GetMouseButton(0))
            {
                var newPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                var diff = newPosition - prevMousePosition;
                prevMousePosition = newPosition;
                // Horizontal drag is amplified, so a 0.5-unit finger move with multiplier 2 moves
                // the hook 1 unit. Vertical drag is ignored.
                diff.x *= hookMovementMultiplier;
                var hookPos = transform.position;
                hookPos.x += diff.x;
                
                // Converting to screen space and clamping x between 0 and Screen.width keeps the
                // hook on screen whatever the camera size.
                var hookPosOnScreen = boardManager.MainCamera.WorldToScreenPoint(hookPos);
                hookPosOnScreen.x = Mathf.Clamp(hookPosOnScreen.x, 0, Screen.width);
                hookPos = boardManager.MainCamera.ScreenToWorldPoint(hookPosOnScreen);

                transform.position = hookPos;

                if (boardManager.boardState == Fishing_BoardManager.BoardState.Collecting)
                {

                }
            }
        }
        else if (boardManager.boardState == Fishing_BoardManager.BoardState.GoingUp)
        {
            // hookPosition is the rest point the hook returns to.
            transform.position = Vector3.MoveTowards(transform.position, hookPosition, boardManager.gameData.translateMultiplier * 2f * Time.deltaTime);
        }

        if (boardManager.boardState != Fishing_BoardManager.BoardState.GoingDown &&
            boardManager.boardState != Fishing_BoardManager.BoardState.GoingUp &&
            boardManager.boardState != Fishing_BoardManager.BoardState.Collecting)
        {
            // Outside the fishing states the hook keeps its original offset from the pole
            // connector. For example, if the connector has moved 2 units right of where it
            // started, the hook moves 2 units right as well.
            var boatDiff = boardManager.boatPrefab.poleConnector.transform.position - originalHookConnectorPosition;
            hookPosition = transform.position = originalHookPosition + boatDiff;
        }

        if (boardManager.boardState == Fishing_BoardManager.BoardState.GoingUp)
        {
            var boatDiff = boardManager.boatPrefab.poleConnector.transform.position - originalHookConnectorPosition;
            // While the hook rises, only the target's x follows the boat, so the hook comes back
            // under the pole even if the boat has moved.
            hookPosition.x = originalHookPosition.x + boatDiff.x;
        }

        if (showSpecialText)
        {
            specialTextTimer += Time.deltaTime;

            // The caption hides once more than showSpecialTextTime seconds have passed since it
            // was shown.
            if (specialTextTimer > showSpecialTextTime)
            {
                specialText.gameObject.SetActive(false);
                showSpecialText = false;
            }
        }
    }

    /// <summary>
    /// Restarting the timer gives a new caption its full duration even if another caption is still
    /// showing.
    /// </summary>
    public void ShowSpecialText(string text)
    {
        specialTextTimer = 0.0f;
        specialText.text = text;
        showSpecialText = true;
        specialText.gameObject.SetActive(true);
        particleSystem.Play();
    }

    void LateUpdate()
    {
        if (boardManager.boardState != Fishing_BoardManager.BoardState.GoingDown &&
           boardManager.boardState != Fishing_BoardManager.BoardState.GoingUp &&
           boardManager.boardState != Fishing_BoardManager.BoardState.Collecting)
        {
            fishingLine.SetPosition(0, boardManager.boatPrefab.poleConnector.transform.position);
            fishingLine.SetPosition(1, hookPrefab.hookConnector.transform.position);
        }
        else
        {
            var lineStartPos = boardManager.boatPrefab.poleConnector.transform.position;
            // During fishing the line starts at the pole connector's x, at the lower of the pole
            // height and the hook height plus twice Screen.height.
            lineStartPos.y = Mathf.Min(hookPrefab.hookConnector.transform.position.y + (Screen.height * 2), boardManager.boatPrefab.poleConnector.transform.position.y);
            fishingLine.SetPosition(0, lineStartPos);
            fishingLine.SetPosition(1, hookPrefab.hookConnector.transform.position);
        }
    }

    /// <summary>
    /// Instantiates the given prefab as a child at zero offset and unit scale, and makes it the
    /// hookPrefab that the line attaches to.
    /// </summary>
    public void ChangePrefab(Fishing_HookPrefab newHookPrefab)
    {
        hookPrefab = Instantiate(newHookPrefab);
        hookPrefab.transform.SetParent(this.gameObject.transform);
        hookPrefab.transform.localScale = Vector3.one;
        hookPrefab.transform.localPosition = Vector3.zero;
    }
}
