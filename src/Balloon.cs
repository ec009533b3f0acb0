/*
 * A balloon target that reports being popped or escaping through two delegates and removes itself
 * and its ropes when exploded. Explode is called by the ball's popping collider or by a collision
 * with a BalloonDestroyer. It disables the collider, spawns effects, pays currency in remote
 * games, notifies listeners, then destroys the attached ropes and the parent object. Update
 * reports once when the balloon rises above the viewport limit, and the two Update…Values methods
 * copy settings onto every loaded Balloon.
 */
using UnityEngine;
using System.Collections.Generic;

public class Balloon : MonoBehaviour 
{
	public delegate void BalloonPopped();
	public BalloonPopped OnBalloonPopped;

	public delegate void BalloonEscaped();
	public BalloonEscaped OnBalloonEscaped;

	#region "Internal variables"
	public Rigidbody2D rigidbody2d;
	public static float BalloonGravityScale = -1;
	public Vector2 centerOfMass;
	
	[HideInInspector]
	public string storedInstanceId;
	#endregion

	#region "Multi editing"
	[Header("Multi editing")]
	public float mass;
	public float linearDrag;
	public float angularDrag;
	public float gravityScale;
	#endregion
	
	protected Collider2D selfCollider;
	/// <summary>
	/// Looks the collider up on first use and caches it; if there is none, it returns null and
	/// looks again on the next call.
	/// </summary>
	protected Collider2D SelfCollider2D
	{
		get
		{
			if(selfCollider == null)
				return selfCollider = GetComponent<Collider2D>();
			else
				return selfCollider;
		}
		private set
		{
			selfCollider = value;
		}
	}

	[HideInInspector]
	public List<GameObject> ropeAttachedObjects = new List<GameObject>();

	protected bool insideViewPort = true;
	
	
	void Start()
	{
		rigidbody2d = GetComponent<Rigidbody2D>();
		rigidbody2d.centerOfMass = centerOfMass;
	}

	void Update()
	{
		// OnViewportExit clears insideViewPort, so the report is sent only once.
		if(transform.position.y > MainReferences.PresentationLayer.balloonsOutOfViewport.viewportHighestY && insideViewPort)
		{
			OnViewportExit();
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.tag == "BalloonDestroyer" )
		{
			Explode(coll.gameObject.GetComponent<Rigidbody2D>());
		}
	}

	public void Explode(Rigidbody2D rigidbody)
	{
		// Disabling the collider first stops further contacts, because Destroy only takes effect
		// at the end of the frame.
		SelfCollider2D.enabled = false;

		InstantiatePopEffect();
		
		AddCurrencyObtainedIfNeeded();

		// Listeners run before the ropes and the parent are destroyed.
		NotifyBalloonPopped();
	
		DestroyRopesAttachedToSelf();

		// Destroys the parent, which removes this balloon with it as a child.
		Destroy(transform.parent.gameObject);
	}
	
	private void InstantiatePopEffect()
	{
		GameObject popEffect = GameObject.Instantiate(MainReferences.PrefabReferences.effect_balloonPop,transform.position,Quaternion.identity) as GameObject;
		popEffect.SetActive(true);
	}
	
	private void AddCurrencyObtainedIfNeeded()
	{
		// Currency is paid only in REMOTE games: the wallet grows by
		// CURRENCY_GIVEN_PER_BALLOON_POPPED, and the spawned effect is given the same amount.
		if(MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.REMOTE)
		{
			GameObject bigScoreEffect = GameObject.Instantiate(MainReferences.PrefabReferences.effect_lightTicketsIncreased,transform.position,Quaternion.identity) as GameObject;
			bigScoreEffect.transform.rotation = Quaternion.Euler(Vector3.zero);
			MainReferences.PresentationLayer.services.wallet.currencyObtainedByPoppingBalloons += Code91Parameters.CURRENCY_GIVEN_PER_BALLOON_POPPED;
			bigScoreEffect.GetComponent<IncreaseTicketsEffectController>().AmountCollected(Code91Parameters.CURRENCY_GIVEN_PER_BALLOON_POPPED);
			bigScoreEffect.SetActive(true);
		}
	}

	private void DestroyRopesAttachedToSelf()
	{

		foreach(GameObject rope in ropeAttachedObjects)
		{
			// Skips ropes that were already destroyed.
			if(rope != null)
			Destroy(rope);
		}
	}

	private void NotifyBalloonPopped()
	{
		if(OnBalloonPopped != null)
			OnBalloonPopped();
	}

	void OnTriggerEnter2D( Collider2D collider )
	{
		if(collider.gameObject.tag == "DeadZone")	
		{
			NotifyBalloonEscaped();
		}
	}

	private void NotifyBalloonEscaped()
	{
		if(OnBalloonEscaped != null)
			OnBalloonEscaped();
	}

	void OnViewportExit()
	{
		insideViewPort = false;
		// Calls BalloonWentOutOfScreen by name on that object, passing this balloon.
		MainReferences.PresentationLayer.balloonsOutOfViewport.SendMessage("BalloonWentOutOfScreen", this);
	}

	/// <summary>
	/// Copies this balloon's multi-editing values, to itself as well, onto every Balloon returned
	/// by Resources.FindObjectsOfTypeAll, which includes inactive objects and prefab assets, and
	/// onto each one's Rigidbody2D.
	/// </summary>
	public void UpdateRigidbodyValues()
	{
		Balloon[] balloons;

		balloons = (Balloon[])Resources.FindObjectsOfTypeAll(typeof(Balloon));

		foreach(Balloon balloon in balloons)
		{
			balloon.mass = mass;
			balloon.linearDrag = linearDrag;
			balloon.angularDrag = angularDrag;
			balloon.gravityScale = gravityScale;

			Rigidbody2D rbd = balloon.gameObject.GetComponent<Rigidbody2D>();
			rbd.mass = mass;
			rbd.drag = linearDrag;
			rbd.gravityScale = gravityScale;
			rbd.angularDrag = angularDrag;
		}
	}

	/// <summary>
	/// Each call adds another Fragments component to every Balloon and immediately destroys the
	/// Fragments on its parent.
	/// </summary>
	public void UpdateFragmentationValues()
	{
		Balloon[] balloons;
		
		balloons = (Balloon[])Resources.FindObjectsOfTypeAll(typeof(Balloon));
		
		foreach(Balloon balloon in balloons)
		{
			Fragments fragments = balloon.gameObject.AddComponent<Fragments>();
			fragments.delayedDestruction = 1;
			fragments.randomForce = 2;
			fragments.randomDirectionToForce = false;

			Fragments hungryFragments = balloon.transform.parent.GetComponent<Fragments>();
			DestroyImmediate(hungryFragments);

		}
	}
}
