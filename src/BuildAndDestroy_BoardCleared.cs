using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the state to enter next and its delay, e.g. 1.0 second; no logic runs here.
/// </summary>
public class BuildAndDestroy_BoardCleared : MonoBehaviour {
	public BuildAndDestroy_BoardManager.BoardState	nextBoardState;
	public float			nextStateTimer		= 1.0f;
	public float			currentTimer;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
