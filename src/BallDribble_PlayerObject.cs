/*
 * The spawned player body. It plays or clears the crash and in-game particle effects, ends the run
 * on touching an Obstacle trigger unless the player is invincible, and fires one bullet per gun
 * position from the board's mosaic pool. PassBoardManager must be called before OnTriggerEnter or
 * Fire, because both use boardManager.
 */
using UnityEngine;

public class BallDribble_PlayerObject : MonoBehaviour
{
    BallDribble_BoardManager boardManager;

	[Header("Special effects")]
    public ParticleSystem crashedParticleSystem;
    public ParticleSystem[] inGameParticleSystems;


    [Header("Bullet Fire")]
    public GameObject[] gunPositions;	

    void Awake()
    {
        // A fresh instance starts with no effect playing. ClearInGame expects
        // inGameParticleSystems to be assigned.
        ClearCrashed();        
        ClearInGame();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void PassBoardManager(BallDribble_BoardManager boardManagerRef) {
        this.boardManager = boardManagerRef;        
    }

    public void ShowInGameParticleSystem(bool show) {
        // Showing the in-game effects clears the crash effect first; hiding them clears only the
        // in-game systems and leaves the crash effect as it is.
        if (show) {
            ClearCrashed();
            // Play in game particle systems
            for (int index = 0; index < this.inGameParticleSystems.Length; index++) {
                this.inGameParticleSystems[index].Play(true);
            }
        }
        else {
            ClearInGame();
        }
    }

    public void ClearInGame() {
        // Stop in game particle systems
        for (int index = 0; index < this.inGameParticleSystems.Length; index++) {
            this.inGameParticleSystems[index].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public void ClearCrashed() {
        if (this.crashedParticleSystem != null) {
            // StopEmittingAndClear also removes particles that are already alive, and then the
            // object is hidden until Crashed shows it again.
            this.crashedParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            this.crashedParticleSystem.gameObject.SetActive(false);
        }
    }

    public void Crashed() {
        if (this.crashedParticleSystem != null) {
            this.crashedParticleSystem.gameObject.SetActive(true);
            this.crashedParticleSystem.Play(true);
        }

        MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("crash");
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other) {                
        if (other.tag == "Obstacle") {                        
            // Crashing into an obstacle ends the run with the Crashed message unless invincibility is on.
            if (!boardManager.playerInvincible) {
                // The run is ended through the singleton's board manager, and only after that does
                // the crash effect and sound play.
                string message = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.gameOverMessages[(int)BallDribble_GameOver.GameOverMessageType.Crashed];
                MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager.GameOver(message);
                this.Crashed();
            }
            
            return;
        }        
    }

	public void Fire(float velocity) {
        // The pool creates bullets only when this prefab is set, so without it there is nothing to
        // draw from.
        if (this.boardManager.GetGameData().mosaicBulletPrefab == null || this.gunPositions.Length == 0) {
            return;
        }

        for (int index = 0; index < this.gunPositions.Length; index++) {            
            // GetBullet returns null when every bullet is in use; that gun then does not fire.
            var bullet = this.boardManager.GetMosaicPool().GetBullet();
            if (bullet == null) {
                continue;
            }
            bullet.Fire(new Vector3(0.0f, 0.0f, 1.0f), velocity);
            // This must come after Fire, because Fire resets the bullet to the world origin.
            bullet.SetWorldPosition(this.gunPositions[index].transform.position);
        }
	}

	void OnCollisionEnter(Collision collision) {					
	}

	void OnCollisionExit(Collision collision) {								
	}

	void OnCollisionStay(Collision collision) {								
	}
}
