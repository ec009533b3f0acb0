using UnityEngine;




public class ApplicationLifecycle : MonoBehaviour 

{



	public delegate void ApplicationStart ();

	public ApplicationStart OnApplicationStart;

	

	

	public delegate void ApplicationPaused ();

	public ApplicationPaused OnApplicationPaused;



	public delegate void ApplicationResume ();

	public ApplicationResume OnApplicationResume;



	public delegate void ApplicationEnd ();

	public ApplicationEnd OnApplicationEnd;

	

	// the first method that unity will call when the app starts

	void Awake()

	{

		// This runs in Awake, so only handlers attached before this component awakes are called.
		if (OnApplicationStart != null)

			OnApplicationStart ();

	}

	

	// when the app is paused and resumed or the other way around 

	void OnApplicationPause(bool paused)

	{

	}



	// the final method called on the app

	void OnApplicationQuit()

	{

		// Raised from Unity's quit callback as the app shuts down.
		if (OnApplicationEnd != null)

			OnApplicationEnd ();	

	}

}
