/*
 * Builds three fixed-size pools of inactive mosaic objects (pixels, bombs and bullets) from the
 * game data's prefabs, skipping any kind whose prefab is unset. An object counts as free while it
 * is inactive. GetFreeObjectFromPool activates and returns one, and objects go back to the pool by
 * deactivating themselves. Reset deactivates everything, and MoveBack shifts every active object
 * back along z, in the same way that Player.MoveBack shifts the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallDribble_MosaicPool : MonoBehaviour {

	public BallDribble_MosaicPixel originalPixel;
    public List<BallDribble_MosaicPixel> mosaicPixels;
    public GameObject pixelContainer;
	int pixelContainerIndex;
	public List<BallDribble_MosaicPixel> mosaicBombs;
	public GameObject bombContainer;
	int bombContainerIndex;
	public List<BallDribble_MosaicPixel> mosaicBullets;
	public GameObject bulletsContainer;
	int bulletsContainerIndex;

	public Camera mainCamera;

	public int poolSize;

    // Start is called before the first frame update
    void Start() {
		BallDribble_GameData gameData = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.GetGameData();
        
		if (gameData.mosaicPixelPrefab != null) {
			mosaicPixels = new List<BallDribble_MosaicPixel>(poolSize);
		}
		
		if (gameData.mosaicBombPrefab != null) {
			mosaicBombs = new List<BallDribble_MosaicPixel>(poolSize);
		}

		if (gameData.mosaicBulletPrefab != null) {
			mosaicBullets = new List<BallDribble_MosaicPixel>(poolSize);
		}

		if (gameData.mosaicPixelPrefab != null) {
			// One extra pixel is instantiated outside the pools; GetPixel never hands it out.
			this.originalPixel = GameObject.Instantiate(gameData.mosaicPixelPrefab);
		}

        for (int index = 0; index < poolSize; index++) {

			if (gameData.mosaicPixelPrefab != null) {
				var obj = GameObject.Instantiate(gameData.mosaicPixelPrefab);
				obj.gameObject.SetActive(false);
				obj.transform.parent = this.pixelContainer.transform;
				// If mainCamera is unassigned, the pooled objects skip their behind-the-camera
				// check.
				obj.PassCamera(this.mainCamera, gameData.floorTileLength);

				mosaicPixels.Add(obj);
			}

			if (gameData.mosaicBombPrefab != null) {
				var obj = GameObject.Instantiate(gameData.mosaicBombPrefab);
				obj.gameObject.SetActive(false);
				obj.transform.parent = this.bombContainer.transform;
				obj.PassCamera(this.mainCamera, gameData.floorTileLength);

				mosaicBombs.Add(obj);
			}

			if (gameData.mosaicBulletPrefab != null) {
				var obj = GameObject.Instantiate(gameData.mosaicBulletPrefab);
				obj.gameObject.SetActive(false);
				obj.transform.parent = this.bulletsContainer.transform;
				obj.PassCamera(this.mainCamera, gameData.floorTileLength);
				
				mosaicBullets.Add(obj);
			}
        }
    }

    public BallDribble_MosaicPixel GetPixel() {
        return GetFreeObjectFromPool(this.mosaicPixels, ref this.pixelContainerIndex);
    }

	public BallDribble_MosaicPixel GetBomb() {
        return GetFreeObjectFromPool(this.mosaicBombs, ref this.bombContainerIndex);
    }

	public BallDribble_MosaicPixel GetBullet() {
        return GetFreeObjectFromPool(this.mosaicBullets, ref this.bulletsContainerIndex);
    }

	/// <summary>
	/// Round-robin search that starts just after the slot last handed out. For example, with Count
	/// 4 and startIndex 2, if slot 2 is active and slot 3 is free, slot 3 is returned and
	/// startIndex becomes 0. It returns null when every object is active. The pool must not be
	/// empty, because with Count 0 the modulo throws.
	/// </summary>
	public BallDribble_MosaicPixel GetFreeObjectFromPool(List<BallDribble_MosaicPixel> pool, ref int startIndex) {
		startIndex = startIndex % pool.Count; // Wrap around

		for (int offset = 0; offset < pool.Count; offset++) {
			int index = (startIndex + offset) % pool.Count;
			if (!pool[index].gameObject.activeSelf) {
                pool[index].gameObject.SetActive(true);
				startIndex = (index+1)%pool.Count; // Wrap around;
				return pool[index];
			}
		}

        return null;
    }	

	public void Reset() {
		for (int i = 0; i < this.mosaicPixels.Count; i++) {
			this.mosaicPixels[i].gameObject.SetActive(false);
		}	

		for (int i = 0; i < this.mosaicBombs.Count; i++) {
			this.mosaicBombs[i].gameObject.SetActive(false);
		}	

		for (int i = 0; i < this.mosaicBullets.Count; i++) {
			this.mosaicBullets[i].gameObject.SetActive(false);
		}	
	}

	/// <summary>
	/// Only active objects are moved. Inactive ones are repositioned when they are reused, through
	/// Reset or SetWorldPosition.
	/// </summary>
	public void MoveBack(float amount) {
		MovePoolBack(amount, this.mosaicPixels);
		MovePoolBack(amount, this.mosaicBombs);
		MovePoolBack(amount, this.mosaicBullets);
	}

	private void MovePoolBack(float amount, List<BallDribble_MosaicPixel> pool) {
		for (int i = 0; i < pool.Count; i++) {
			if (pool[i].gameObject.activeSelf) {
				Vector3 position = pool[i].transform.position;
				position.z -= amount;

				// Only the transform is moved; the rigidbody's velocity is untouched, so fired
				// objects keep moving at the same speed.
				pool[i].transform.position = position;
			}

		}
	}	

    void Update() {
    }
}
