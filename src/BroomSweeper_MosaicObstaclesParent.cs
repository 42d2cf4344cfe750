using UnityEngine;

public class BroomSweeper_MosaicObstaclesParent : MonoBehaviour {

    // Start is called before the first frame update
    void Start() {        
    }

    // Update is called once per frame
    void Update() {        
    }

    /// <summary>
    /// Called when the board-cleared animation ends, so forward scrolling picks up again.
    /// </summary>
    public void BoardClearedAnimationDone() {
        MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager.pauseForwardMovement = false;       
    }
}
