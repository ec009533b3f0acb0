/*
 * Aims and fires the ball, one shot at a time. AdjustRotation turns the barrel to match force and
 * records the shot angle. A shot starts when Ball.Throw runs Shoot by name. Shoot waits, checks
 * for end of game, plays the barrel animation and effect, and calls Ball.ShootNow. The ended and
 * shootingCoroutineEnded flags reject overlapping shots. Init fires the first shot, and tapping
 * the cannon throws the ball again.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour 
{
	public	InputManager	inputManager;
	public	Transform		touchDetectorTransform;
	public	UIPlayTween		tweener;
	public	Animator		barrell;
	public	Vector2			force;
	public	float			initialDelay;
	public	float			initialAngularSpeed;
	public	Transform		shootEffectPosition;
	public	Transform		cannonTransform;
	public	Rigidbody2D		ballRbd;
	public	AudioClip		deepShotFX;
	
	[HideInInspector()]
	public	int 			ballCounter;


	[Header("Debug")]
	public	float			angleOfShot;
	public	float			angleOfShotRad;
	#region "internal variables"
	
	protected bool eog;
	protected float initialRadius;
	protected bool initialized;
	#endregion
	
	#region "Functions for coroutine shoot"
	/// <summary>
	/// ended is false while a shot is under way; shootingCoroutineEnded is false while any Shoot
	/// runs, so a second start exits at once.
	/// </summary>
	protected bool ended = true;
	protected bool shootingCoroutineEnded = true;



	void Start() 
	{
		AdjustRotation();
		inputManager.OnTouchStart += OnTouchStart;

		// ended starts true, so Start repeats the OnEnable reset.
		if(ended)
			OnEnable();
	}
	
	public void Init()
	{
		initialized = true;
		MainReferences.Ball.Throw();
	}
	
	public void Reset()
	{
		initialized = false;

		// Stopping by name matches Ball's StartCoroutine("Shoot") on this cannon.
		StopCoroutine("Shoot");
		eog = false;
		ended = true;
		shootingCoroutineEnded = true;
		ballCounter = 0;
	}

	void OnEnable()
	{
		StopCoroutine("Shoot");
		eog = false;
		ended = true;
		shootingCoroutineEnded = true;
		ballCounter = 0;
	}

	IEnumerator Shoot() {
		if(!shootingCoroutineEnded)
			yield break;

		shootingCoroutineEnded = false;

		yield return null;
		yield return null;
		// In TEST_OWN the referee's end of game is ignored, so shots continue.
		eog = (MainReferences.PresentationLayer.modeSelector.currentMode == GameModeSelector.MODE.TEST_OWN)? false : MainReferences.GameReferee.endOfGame;

		if( ended && !eog ) {
			ballCounter++;
			ended = false;

			// The delay is random between half and one and a half times initialDelay; an
			// initialDelay of 1 s gives 0.5 to 1.5 s.
			yield return new WaitForSeconds(Random.Range(initialDelay-initialDelay/2f,initialDelay+initialDelay/2f));
			
			barrell.Play("shoot");
			
			InstantiateShootEffect();
			
			yield return new WaitForSeconds(0.08f);
			
			ShootNow();
			
			yield return new WaitForSeconds(0.08f);
			
			ended = true;
		}
		shootingCoroutineEnded = true;
	}
	#endregion
	void InstantiateShootEffect()
	{
		// The effect sits at the shoot point, with z 2 less than the cannon's.
		Vector3 pos = new Vector3(shootEffectPosition.position.x, shootEffectPosition.position.y, transform.position.z - 2);
		GameObject shootEffect = GameObject.Instantiate( MainReferences.PrefabReferences.effect_cannonShoot , pos , cannonTransform.rotation ) as GameObject;
		shootEffect.SetActive(true);
	}

	void OnTouchStart( Vector3 touchPosition )
	{
		if(!initialized)
			return;

		if(MainReferences.PopUpManager.hasPopUpActive)
			return;

		// A tap on the cannon outside EDIT mode plays the tween and throws the ball, which parks
		// it and starts a new Shoot.
		if(inputManager.IsInteractingWithSelf ( touchPosition, touchDetectorTransform ))
			if(MainReferences.GameModeSelector.currentMode != GameModeSelector.MODE.EDIT)
			{
				tweener.Play( true );
				MainReferences.Ball.Throw();
			}
	}

	private void ShootNow()
	{
		MainReferences.AudioPlayer.PlaySound(deepShotFX, 0.3f, 1);
		MainReferences.ScreenShakeController.Rumble();
		// The impulse is ballRbd.mass × force / 3, so that body's velocity change is force / 3
		// whatever its mass: force (9, 12) adds (3, 4).
		Vector2 shootingForce = ballRbd.mass*force/3;
		MainReferences.Ball.poppedBalloon = false;
		MainReferences.Ball.goal = false;
		MainReferences.Ball.ShootNow(shootingForce, initialAngularSpeed);
		ended = true;
	}
	
	/// <summary>
	/// The barrel's z rotation is 0 for force along -x, -90 for straight up and -180 along +x.
	/// Force (1, 1) lies 45° from +x and gives -(90 + 45) = -135, while force (1, -1) gives 135.
	/// </summary>
	public void AdjustRotation()
	{
		//calculate shooting angle ( used for artificial trajectory )
		float newRot = 0;
		Vector2 normalizedForce = force.normalized;
		
		if( normalizedForce.x < 0 && normalizedForce.y >= 0 )
		{
			newRot = Vector2.Angle(normalizedForce, new Vector2(-1f,0f) );
			newRot = -newRot;
		}
		else if( normalizedForce.x >= 0 && normalizedForce.y >= 0 )
		{
			newRot = Vector2.Angle(normalizedForce, new Vector2(1f,0f) );
			newRot = -(90 + ( 90 - newRot ) );
		}
		else if( normalizedForce.x >= 0 && normalizedForce.y < 0 )
		{
			newRot = Vector2.Angle(normalizedForce, new Vector2(1f,0f) );
			newRot = 180 - newRot;
		}
		else if( normalizedForce.x < 0 && normalizedForce.y < 0 )
		{
			newRot = Vector2.Angle(normalizedForce, new Vector2(-1f,0f) );
		}
		
		Vector3 newRotation = new Vector3(0f, 0f, newRot);
		// Rotation is reset to identity before the z turn is applied, so repeated calls don't add
		// up.
		cannonTransform.rotation = Quaternion.EulerAngles(Vector3.zero);
		cannonTransform.Rotate(newRotation);

		// angleOfShot is counterclockwise from +x in degrees: (1, 1) gives 45, (-1, 1) gives 135,
		// (-1, -1) gives 225 and (1, -1) gives -45.
		if(force.x > 0 && force.y > 0)
			angleOfShot = Mathf.Asin(force.y/Mathf.Sqrt(Mathf.Pow(force.x,2) + Mathf.Pow(force.y,2)))*Mathf.Rad2Deg;
		else if(force.y > 0 && force.x <= 0)
		{
			angleOfShot = Mathf.Acos(force.x/Mathf.Sqrt(Mathf.Pow(force.x,2) + Mathf.Pow(force.y,2)))*Mathf.Rad2Deg;
		}
		else if(force.x <= 0 && force.y <= 0)
		{
			angleOfShot = Mathf.Asin(force.y/Mathf.Sqrt(Mathf.Pow(force.x,2) + Mathf.Pow(force.y,2)))*Mathf.Rad2Deg;
			angleOfShot = 180 + Mathf.Abs(angleOfShot);
		}
		else
		{
			angleOfShot = Mathf.Asin(force.y/Mathf.Sqrt(Mathf.Pow(force.x,2) + Mathf.Pow(force.y,2)))*Mathf.Rad2Deg;
		}
	}
	
}
