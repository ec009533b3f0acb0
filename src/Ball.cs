/*
 * Parks the ball on the cannon until a shot, lets 2D physics fly it, then sends it back for a new
 * shot when it stalls, is tapped or enters a dead zone. Cannon.ShootNow calls ShootNow, which sets
 * shootCalled. While that flag is false, FixedUpdate keeps the body kinematic at the cannon. Throw
 * clears the flag and starts the cannon's Shoot coroutine, which ends in another ShootNow, so the
 * two classes run as one loop. Update swaps the visible model to match state, and collision
 * callbacks add sounds and effects scaled by speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ball : MonoBehaviour 
{
	#region "internal variables"
	[Header("Functional parameters")]
	public BALL_STATE state;
	public enum BALL_STATE{ NORMAL, FIRE, GLUE, ELECTRIC};
	
	/// <summary>
	/// Passed to InputManager.IsInteractingWithSelf in RestartTheBall to decide whether a touch
	/// landed on the ball.
	/// </summary>
	public Transform touchDetectorTransform;
	/// <summary>
	/// Both flags are set false by Cannon.ShootNow before each shot.
	/// </summary>
	public bool poppedBalloon;
	public bool goal;
	
	#endregion
	
	#region "internal references"
	[Header("Internal references")]
	public	GameObject 	explosion;
	public	AudioClip	barHitFX;
	public	AudioClip	groundHit;
	public	AudioClip	balloonPop;
	public	GameObject	ball3DObject;
	public	Rigidbody2D rbd;
	/// <summary>
	/// OnCollisionEnter2D plays entry 1, so the array needs at least two clips.
	/// </summary>
	public	AudioClip[] kickerHitsFX;
	
	
	
	[Header("Ball states references")]
	//This is the object which contains all the 3D balls
	public	Transform		ballStatesContainer;
	public	GameObject		normalBall;
	public  GameObject		gluedBall;
	public	GameObject		fireBall;
	public	GameObject		electricBall;
	[HideInInspector]
	public	GameObject		activeState;
	#endregion
	
	#region "external references"
	[Header("External references")]
	public	Cannon cannon;
	public	DisplacementWaveEffect		displacementWave;
	public	ChromaticAberration			chromaticAberration;
	public	ChromaticAberration			chromaticAberrationGUI;
	#endregion
	
	#region "internal variables"
	
	private 	bool respawnStarted;
	private 	float initialRadius;
	private	MeshRenderer	meshRenderer;
	/// <summary>
	/// Starts at NORMAL, the enum's default, so EnableVisualState changes nothing until state first
	/// differs; until then the model shown is whichever one the scene has active.
	/// </summary>
	private BALL_STATE		lastBallState;
	/// <summary>
	/// Set by TouchedGlue and used by ClearStates, which leaves it set, so each later throw calls
	/// DisconnectBall on the same Glue again.
	/// </summary>
	private 	Glue glueObject;
	/// <summary>
	/// Set by Init and cleared by Reset and OnDisable; stall detection and touch restarts run only
	/// while it is true.
	/// </summary>
	private	bool	initialized;
	#endregion

	#region "Debug"
	[Header("Debug")]
	public	bool	shootCalled;
	#endregion
	
	#region "Immobiliy check"
	/// <summary>
	/// Stall check: the ball counts as stopped when it moved 0.2 units or less across a window of
	/// just over one second.
	/// </summary>
	float timeDeltaAcum;
	Vector2 lastPosition;
	Vector2 currentPosition;
	float minDistanceToConsiderTheBallAsInMovement = 0.2f;
	float timeIntervalBetweenMovementChecks = 1f;
	#endregion

	void Awake()
	{
		// Includes inactive children, so trails on hidden state models are cleared too; Awake runs
		// before FixedUpdate first uses the list.
		trails = new List<TrailRenderer>(ballStatesContainer.GetComponentsInChildren<TrailRenderer>(true));
	}

	void Start()
	{
		poppedBalloon = false;
		
		MainReferences.InputManager.OnTouchStart += OnTouchStart;

		meshRenderer = ball3DObject.GetComponent<MeshRenderer>();

		activeState = normalBall;
	}
	
	public void Init()
	{
		initialized = true;
		// Seeds the stall check so its first window measures from the position at Init.
		lastPosition = transform.position;
	}
	
	public void Reset()
	{
		shootCalled = false;
		initialized = false;
	}
	
	void OnDisable()
	{
		shootCalled = false;
		initialized = false;
	}

	void FixedUpdate()
	{
		// Before a shot the body is kinematic and snapped to the cannon on every physics step;
		// trails are cleared so the jump back leaves no streak.
		if(!shootCalled)
		{
			rbd.isKinematic = true;
			rbd.angularVelocity = 0;

			transform.position = MainReferences.Cannon.transform.position;

			foreach(TrailRenderer trail in trails)
				trail.Clear();
		}
		// During a flight a stalled ball is thrown again, which parks it and starts the next shot.
		if(initialized)
			if(shootCalled)
			{
				if(!IsTheBallMoving())
				{
					Throw();
				}

			}
	}

	/// <summary>
	/// Setting shootCalled first stops FixedUpdate from pinning the ball on the next step; Throw
	/// has already zeroed velocity, so the impulse alone sets the launch speed, and angular
	/// velocity is overwritten.
	/// </summary>
	public void ShootNow( Vector2 shootingForce, float angularVelocity )
	{
		shootCalled = true;
		
		foreach(TrailRenderer trail in trails)
			trail.Clear();

		rbd.isKinematic = false;
		rbd.gravityScale = 1;
		rbd.AddForce(shootingForce, ForceMode2D.Impulse);
		rbd.angularVelocity = angularVelocity;
	}

	/// <summary>
	/// Returns true on every call except the one that closes a window. With a 0.02 s fixed step the
	/// window closes on the 51st call (1.02 &gt; 1), and a ball that moved 0.15 units since the
	/// last sample gives false. The timer and lastPosition carry over between flights, so the first
	/// sample after a shot can come early and compare against a position from the previous flight.
	/// </summary>
	private bool IsTheBallMoving()
	{
		bool moving = true;

		timeDeltaAcum += Time.deltaTime;
		if(timeDeltaAcum > timeIntervalBetweenMovementChecks)
		{
			timeDeltaAcum = 0;

			currentPosition = transform.position;
			if(Vector2.Distance(lastPosition, currentPosition) <= minDistanceToConsiderTheBallAsInMovement)
				moving = false;

			lastPosition = transform.position;
		}

		return moving;
	}

	/// <summary>
	/// Clearing shootCalled lets FixedUpdate park the ball, drag and velocity undo any glue
	/// slowdown, and state returns to NORMAL. Shoot exits at once if one is already running, and it
	/// is only started on an active cannon because Unity refuses coroutines on inactive objects.
	/// </summary>
	public void Throw()
	{
		shootCalled = false;
		rbd.drag = 0;
		rbd.velocity = Vector2.zero;
		
		ClearStates();
		
		if(cannon.gameObject.activeInHierarchy)
		{
			cannon.StartCoroutine("Shoot");
		}
	}
	private void ClearStates()
	{
		// The next Update then shows the normal model.
		state = BALL_STATE.NORMAL;
		if(glueObject != null)
		{
			glueObject.DisconnectBall();
		}
	}
	
	
	void Update()
	{
		EnableVisualState();
	}
	
	/// <summary>
	/// Acts only when state has changed: it hides every direct child of ballStatesContainer, then
	/// shows the single model for the new state. The default branch covers values outside the four
	/// named states.
	/// </summary>
	private void EnableVisualState()
	{
		if(state == lastBallState)
			return;
		
		DisableAllChildren(ballStatesContainer);
		
		switch(state)
		{
		case BALL_STATE.NORMAL:
			normalBall.SetActive(true);
			activeState = normalBall;
			break;
		case BALL_STATE.GLUE:
			gluedBall.SetActive(true);
			activeState = gluedBall;
			break;
		case BALL_STATE.FIRE:
			fireBall.SetActive(true);
			activeState = fireBall;
			break;
		case BALL_STATE.ELECTRIC:
			electricBall.SetActive(true);
			activeState = electricBall;
			break;
		default:
			normalBall.SetActive(true);
			activeState = normalBall;
			break;
		}
		lastBallState = state;
	}
	
	private void Disable()
	{
		if(meshRenderer.enabled)
		{
			foreach( Transform t in transform )
				t.gameObject.SetActive(false);
			
			foreach( Collider2D collider in gameObject.GetComponents<Collider2D>() ) 
				collider.enabled = false;
			
			meshRenderer.enabled = false;
		}
	}
	
	private void DisableAllChildren( Transform parent )
	{
		
		foreach( Transform t in parent )
			t.gameObject.SetActive(false);
	}
	
	private void Enable()
	{
		if(meshRenderer == null)
		{
			meshRenderer = ball3DObject.GetComponent<MeshRenderer>();
		}
		
		
		if(!meshRenderer.enabled)
		{
			foreach( Transform t in transform )
				t.gameObject.SetActive(true);
			
			foreach( Collider2D collider in gameObject.GetComponents<Collider2D>() ) 
				collider.enabled = true;
			
			meshRenderer.enabled = true;
		}
		
	}

	/// <summary>
	/// Touches before Init are ignored, and the coroutine is only started on an active object.
	/// </summary>
	void OnTouchStart( Vector3 touchPosition )
	{
		if(!initialized)
			return;

		if(gameObject.activeInHierarchy)
		{	
			StartCoroutine("RestartTheBall", touchPosition);
		}
	}

	IEnumerator RestartTheBall(Vector3 touchPosition)
	{
		// The hit test runs one frame after the touch; a hit returns the ball to the cannon for a
		// new shot.
		yield return null;
		
		if( MainReferences.InputManager.IsInteractingWithSelf( touchPosition, touchDetectorTransform ) )
		{	
			Throw( );
		}	
		
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		
		bool destroy = true;
		
		// A dead zone returns the ball to the cannon and skips the sounds; the remaining tag
		// checks are independent, so only Ground and Bar make a sound.
		if(col.tag == "DeadZone")
		{
			destroy = false;
			Throw();
			return;
		}
		
		if(col.tag == "Untagged")
		{
			destroy = false;
		}
		
		if(col.tag == "Ground")
		{
			MainReferences.AudioPlayer.PlaySound(groundHit, VolumeForCurrentMagnitude(), true);
		}
		
		if(col.tag == "Bar")
		{
			MainReferences.AudioPlayer.PlaySound(barHitFX);
		}
	}
	
	public void PopBalloon(Balloon balloon)
	{
		balloon.Explode(rbd);

		MainReferences.AudioPlayer.PlaySound(balloonPop);
	}

	/// <summary>
	/// Only a NORMAL ball becomes glued: velocity drops to 35%, so (10, 4) becomes (3.5, 1.4), and
	/// drag rises to 0.3 until Throw resets it. Other states keep their motion, but the Glue is
	/// still stored for ClearStates.
	/// </summary>
	public void TouchedGlue(Glue glueObject)
	{
		this.glueObject = glueObject;
		switch(state)
		{
		case BALL_STATE.NORMAL:
			rbd.velocity = rbd.velocity * 0.35f;
			rbd.drag = 0.3f;
			state = BALL_STATE.GLUE;
			break;
		case BALL_STATE.FIRE:
			break;
		case BALL_STATE.GLUE:
			break;
		}
	}
	
	void InstantiateExplosionEffect()
	{
		if(explosion != null)
		{
			GameObject goExp = GameObject.Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
			
			goExp.SetActive(true);

			goExp.GetComponent<ParticleSystem>().Play();
			goExp.GetComponent<AudioSource>().Play();

			foreach(ParticleSystem p in goExp.GetComponentsInChildren<ParticleSystem>())
			{
				p.Play();
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D col)
	{
		if(col.tag == "GoalZone" )
		{
			// Runs on every physics step while overlapping, so speed decays geometrically: after
			// 20 steps about 36% remains (0.95^20 ≈ 0.36).
			rbd.velocity = Vector2.Scale(new Vector2(0.95f, 0.95f), rbd.velocity);
		}
		
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "Kicker" )
		{
			MainReferences.Kicker.touchedTheBall = true;

			// Effects and rumble need a speed over 10, so on this path VolumeForCurrentMagnitude
			// always returns 0.7.
			if(rbd.velocity.magnitude > 10)
			{
				MainReferences.AudioPlayer.PlaySound(kickerHitsFX[1], VolumeForCurrentMagnitude(), true);
				displacementWave.PlayDisplacementWaveEffect(transform);
				chromaticAberration.PlayTween();
				chromaticAberrationGUI.PlayTween();

				MainReferences.ScreenShakeController.Rumble();
			}
		}
	}

	/// <summary>
	/// Volume rises linearly from 0 to 0.7 as speed goes from 0 to 10, then stays at 0.7: speed 5
	/// gives 0.35, and speed 12 gives 0.7.
	/// </summary>
	private float VolumeForCurrentMagnitude()
	{
		float volume = 0;
		if(rbd.velocity.magnitude > 10)
		{
			volume = 0.7f;
		}
		else
		{
			volume = (rbd.velocity.magnitude*0.7f)/10;
		}
		return volume;
	}

	/// <summary>
	/// Replaced in Awake by every trail under ballStatesContainer.
	/// </summary>
	List<TrailRenderer> trails = new List<TrailRenderer>();
}
