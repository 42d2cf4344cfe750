/*
 * Controls a reusable cannonball. Fire parks it behind the camera, and after the game data's
 * cannon fire delay FireBall moves it to the fire position with the given velocity. A fired ball
 * flies without gravity until it collides or noGravityMaxTime passes. The ball removes itself when
 * it drops below the drop limit, or when it hits an obstacle and the game data says to remove
 * balls on hit. Removal resets and deactivates the ball at the end of the frame, and a later Fire
 * can use it again.
 */
using System.Collections;
using UnityEngine;

public class BuildAndDestroy_Ball : MonoBehaviour {
	/// <summary>
	/// Fetched in Awake before Reset runs, because Reset sets its gravity and velocity.
	/// </summary>
	private Rigidbody		rb;

	public ParticleSystem[]	particleSystems;
	public ParticleSystem[]	megaBallParticleSystems;

	public bool				fired;
	public float			noGravityTime;
	public Vector3			prevVelocity = Vector3.zero;
	public float			noGravityMaxTime = 1.0f;

	public bool				remove;
	public float			resetBallTime;
	public float			resetBallMaxTime = 1.0f;
	public float			fireTimer;
	public Vector3			firePosition;
	public Vector3			fireVelocity;

	public bool				megaBall;

	public ParticleSystem[]	removeSystems;
	public TrailRenderer	trailRenderer;

	void Awake() {
		rb = GetComponent<Rigidbody>();
		
		Reset();
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Returns the ball to its unfired state: gravity off, velocity zero, particles and trail
	/// cleared, and timers and flags zeroed. Fire and Deactivate both call it, so a reused ball
	/// starts clean.
	/// </summary>
	public void Reset() {
		rb.useGravity = false;
		rb.velocity = Vector3.zero;
		if ( particleSystems != null ) {
			for ( int i = 0; i < particleSystems.Length; i++ ) {
				particleSystems[i].Clear();
			}
		}
		if ( megaBallParticleSystems != null ) {
			for ( int i = 0; i < megaBallParticleSystems.Length; i++ ) {
				megaBallParticleSystems[i].Clear();
			}
		}
		if ( removeSystems != null ) {
			for ( int i = 0; i < removeSystems.Length; i++ ) {
				removeSystems[i].Clear();
			}
		}

		noGravityTime	= 0.0f;
		fired			= false;
		fireTimer		= 0.0f;
		resetBallTime	= 0.0f;
		remove			= false;
		megaBall		= false;

		if ( trailRenderer ) {
			trailRenderer.Clear();
			trailRenderer.emitting = false;
		}
	}

	void Update() {
		// A ball below the game manager's drop limit makes a splash and is removed.
		if ( gameObject.activeSelf && transform.localPosition.y < BuildAndDestroy_GameManager.Instance.cubeDropLimit ) {
			BuildAndDestroy_GameManager.Instance.boardManager.SplashWater( transform.position );
			RemoveBall();

			resetBallTime = 0.0f;
		}

		// Counts down the delay set by Fire. For example, a 0.5 second delay fires on the first
		// frame where the summed deltaTime reaches 0.5.
		if ( fireTimer > 0.0f ) {
			fireTimer -= Time.deltaTime;
			if ( fireTimer <= 0.0f ) {
				FireBall();
			}
		}

		// A fired ball flies without gravity for at most noGravityMaxTime seconds (1 by default).
		// A collision turns gravity on sooner.
		if ( fired && !rb.useGravity ) {
			noGravityTime += Time.deltaTime;
			if ( noGravityTime > noGravityMaxTime ) {
				rb.useGravity = true;
			}
		}
	}

	void OnCollisionEnter( Collision collision ) {
		if ( fired ) {
			rb.useGravity = true;

			if ( BuildAndDestroy_GameManager.Instance.gameData.removeBallOnHit && collision.collider.tag == "Obstacle" ) {
				BuildAndDestroy_Cube	cube = collision.gameObject.GetComponent<BuildAndDestroy_Cube>();

				BuildAndDestroy_GameManager.Instance.boardManager.ShowBallRemoveEffect( transform.position );
				RemoveBall();
			}

			if ( BuildAndDestroy_GameManager.Instance.boardManager.megaBallFired && collision.collider.tag == "Obstacle" ) {
				BuildAndDestroy_GameManager.Instance.boardManager.ShowMegaBallHitEffect( transform.position );
			}
		}
	}

	public void	RemoveBall() {
		if ( trailRenderer ) {
			trailRenderer.Clear();
			trailRenderer.emitting = false;
		}

		// The trail is cleared at once, but the ball is reset and deactivated only at the end of
		// the frame.
		StartCoroutine( Deactivate() );
	}
	IEnumerator Deactivate() {
		yield return new WaitForEndOfFrame();

		if ( removeSystems != null ) {
			for ( int i = 0; i < removeSystems.Length; i++ ) {
				removeSystems[i].Clear();
				removeSystems[i].Simulate( 0.0f, true, true );
			}
		}
		Reset();
		gameObject.SetActive( false );
	}

	void LateUpdate() {
		prevVelocity = rb.velocity;
	}

	public void	Fire( Vector3 position, Vector3 velocityVector, bool firedMegaBall ) {
		Reset();

		megaBall		= firedMegaBall;

		fireTimer		= BuildAndDestroy_GameManager.Instance.gameData.cannonFireDelay;
		firePosition	= position;
		fireVelocity	= velocityVector;

		// Parks the ball one unit behind the camera, against its forward direction, while the fire
		// delay runs.
		Vector3		ballPosition = BuildAndDestroy_GameManager.Instance.mainCamera.transform.position - BuildAndDestroy_GameManager.Instance.mainCamera.transform.forward;
		transform.position	= ballPosition;

		gameObject.SetActive( true );
		rb.useGravity = false;

		// With a zero delay the ball fires at once. Otherwise Update counts fireTimer down and
		// then calls FireBall.
		if ( Mathf.Approximately( fireTimer, 0.0f ) ) {
			FireBall();
		}
	}

	public void	FireBall() {
		rb.velocity = fireVelocity;
		transform.position = firePosition;
		fired = true;

		if ( megaBall ) {
			if ( megaBallParticleSystems != null ) {
				for ( int i = 0; i < megaBallParticleSystems.Length; i++ ) {
					megaBallParticleSystems[i].Clear();
					megaBallParticleSystems[i].Simulate( 0.0f, true, true );
				}
			}
		} else if ( particleSystems != null ) {
			for ( int i = 0; i < particleSystems.Length; i++ ) {
				particleSystems[i].Clear();
				particleSystems[i].Simulate( 0.0f, true, true );
			}
		}

		// The trail is cleared and stopped here and turned back on at the end of the frame, which
		// keeps the jump to firePosition out of it.
		if ( trailRenderer ) {
			trailRenderer.Clear();
			trailRenderer.emitting = false;
			ShowTrailRenderer();
		}
	}

	public void ShowTrailRenderer() {
		StartCoroutine( ShowTrailRendererOnNextFrame() );
	}

	IEnumerator ShowTrailRendererOnNextFrame() {
		yield return new WaitForEndOfFrame();

		if ( trailRenderer ) {
			trailRenderer.Clear();
			trailRenderer.emitting = true;
		}
	}

	public void	RotateBall( Vector3 center, Vector3 axis, float angle ) {
		transform.RotateAround( center, axis, angle );
	}
}
