/*
 * Tracks how much of a floor's mosaic has been removed, and ends the run if the floor leaves play
 * before the clear requirement is met. Start subscribes to the floor's removed and placed events.
 * Each frame counts the active pixels tagged with this floor's mosaicID, keeps the highest removed
 * fraction seen, and shows either CLEAR or a percentage. OnFloorRemoved checks that highest
 * fraction during InGame and then resets it to zero.
 */
using UnityEngine;
using TMPro;

public class BroomSweeper_MosaicFloor : MonoBehaviour {

	public BallDribble_MosaicFloor mosaicFloor;
	public TextMeshPro clearedText;
	public TextMeshPro mosaicClearedTextMeshPro;
	public float percentRemoved = 0.0f;
	public Animator mosaicClearedAnimator;
	public bool playingClearAnimation = false;

    // Start is called before the first frame update
    void Start()
    {
		this.mosaicFloor.floorCommonParent.FloorRemovedEvent.AddListener(OnFloorRemoved);
		this.mosaicFloor.floorCommonParent.FloorPlacedEvent.AddListener(OnFloorPlaced);	
		this.playingClearAnimation = false;
    }

    // Update is called once per frame
    void Update()
    {
		// Only pixels tagged with this floor's mosaicID count, because the pool is shared between
		// floors.
		float total = this.mosaicFloor.width * this.mosaicFloor.height;
		float mosaicRemaining = 0;
		for (int i = 0; i < this.mosaicFloor.mosaicPixels.Count; i++) {
			if (this.mosaicFloor.mosaicPixels[i].isActiveAndEnabled && 
				this.mosaicFloor.mosaicPixels[i].floorID == this.mosaicFloor.mosaicID) {
				mosaicRemaining++;
			}
		}

		// Example: width 10 and height 10 give a total of 100; with 30 pixels active, 70 are
		// removed, the display shows 70 and the fraction is 0.7.
		var mosaicRemoved = total - mosaicRemaining;
		int percentDisplay = (int) (mosaicRemoved*100f / total);
		// Keeps the highest fraction seen, so the value does not drop while this floor is in play.
		if (mosaicRemoved/total > percentRemoved) {
			percentRemoved = mosaicRemoved/total;
		}

		Debug.LogFormat("floorID {1} - BroomSweeper_MosaicFloor OnFloorRemoved {0}", percentRemoved, this.mosaicFloor.floorCommonParent.uniqueID);

		if (this.mosaicClearedTextMeshPro != null) {
			// CLEAR uses the kept maximum, while the percentage shows the current frame's count.
			if (percentRemoved >= MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.mosaicClearRequirement) {
				this.mosaicClearedTextMeshPro.text = "CLEAR";
			} else {
				this.mosaicClearedTextMeshPro.text = string.Format("{0}%", percentDisplay);
			}
		}
    }

	public void OnFloorRemoved() {
		// The check applies only while the game is InGame.
		if (MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameState == BallDribble_GameManager.GameState.InGame) {
			Debug.LogFormat("OnFloorRemoved floorID {1} - BroomSweeper_MosaicFloor OnFloorRemoved {0}", percentRemoved, this.mosaicFloor.floorCommonParent.uniqueID);

			if (percentRemoved < MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.mosaicClearRequirement) {				
				var message = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.gameOverMessages[(int)BallDribble_GameOver.GameOverMessageType.Mosaic];
				// The cast truncates, so 0.654 shows as 65.
				message = string.Format("MOSAIC {0}% CLEARED", (int)(percentRemoved*100f));

				MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager.GameOver(message);
			}
		}
		
		// Reset in every state, so the next placement of the floor starts counting from zero.
		percentRemoved = 0;				
	}

	public void OnFloorPlaced() {
	}
}
