/*
 * Gives static, lazily cached access to single scene components. Each property returns its cached
 * field, or, when that is null, searches the scene with FindObjectOfType and stores the result. A
 * destroyed Unity object compares equal to null, so a property looks the component up again after
 * a scene change instead of returning the dead reference. If no matching object exists, nothing is
 * cached and the next read searches again. GameQuit is reset in Start and set in
 * OnApplicationQuit, so other code can tell whether the application is shutting down.
 */
using UnityEngine;

public class MainReferences : MonoBehaviour 
{
	//Assume every component is unique within the scene
	public static bool GameQuit;
	
	/// <summary>
	/// Start runs once this component is active in a scene, so GameQuit stays false from then until
	/// the quit callback.
	/// </summary>
	void Start()
	{
		GameQuit = false;
	}
	
	void OnApplicationQuit()
    {
        GameQuit = true;
    }

	/// <summary>
	/// Static cache fields are shared by every MainReferences instance and outlive scene loads, so
	/// the null check in each getter is what keeps them current.
	/// </summary>
	static AudioPlayer audioPlayer=null;
	public static AudioPlayer AudioPlayer
	{ 
		get
		{
			if (audioPlayer == null) 
				return audioPlayer=FindObjectOfType<AudioPlayer>();
			else
				return audioPlayer; 
		}
		private set{audioPlayer=value;}
	}

	static PrefabReferences prefabReferences=null; 
	public static PrefabReferences PrefabReferences 
	{ 
		get
		{
			if (prefabReferences == null) 
				return prefabReferences=FindObjectOfType<PrefabReferences>();
			else
				return prefabReferences; 
		}
        private set { prefabReferences = value; }
	}
	
	static GameModeSelector gameModeSelector=null; 
	public static GameModeSelector GameModeSelector
	{ 
		get
		{
			if (gameModeSelector == null) 
				return gameModeSelector=FindObjectOfType<GameModeSelector>();
			else
				return gameModeSelector; 
		}
		private set{gameModeSelector=value;}
	}
	
	static InputManager inputManager=null; 
	public static InputManager InputManager
	{ 
		get
		{
			if (inputManager == null) 
				return inputManager=FindObjectOfType<InputManager>();
			else
				return inputManager; 
		}
		private set{inputManager=value;}
	}
	
	static InputHandling.InputManagerEvolution inputManagerEvolution=null; 
	public static InputHandling.InputManagerEvolution InputManagerEvolution
	{ 
		get
		{
			if (inputManagerEvolution == null) 
				return inputManagerEvolution=FindObjectOfType<InputHandling.InputManagerEvolution>();
			else
				return inputManagerEvolution; 
		}
		private set{inputManagerEvolution=value;}
	}
	
	static GameReferee gameReferee=null; 
	public static GameReferee GameReferee
	{ 
		get
		{
			if (gameReferee == null) 
				return gameReferee=FindObjectOfType<GameReferee>();
			else
				return gameReferee; 
		}
		private set{gameReferee=value;}
	}
	
	static Ball ball=null; 
	public static Ball Ball
	{ 
		get
		{
			if (ball == null) 
				return ball=FindObjectOfType<Ball>();
			else
				return ball; 
		}
		private set{ball=value;}
	}
	
	static Cannon cannon=null; 
	public static Cannon Cannon
	{ 
		get
		{
			if (cannon == null) 
				return cannon=FindObjectOfType<Cannon>();
			else
				return cannon; 
		}
		private set{cannon=value;}
	}
	
	static Kicker kicker=null; 
	public static Kicker Kicker
	{ 
		get
		{
			if (kicker == null) 
				return kicker=FindObjectOfType<Kicker>();
			else
				return kicker; 
		}
		private set{kicker=value;}
	}
	
	/// <summary>
	/// Exposed under the name Timer, though the cached type is C91Timer.
	/// </summary>
	static C91Timer timer=null; 
	public static C91Timer Timer
	{ 
		get
		{
			if (timer == null) 
				return timer=FindObjectOfType<C91Timer>();
			else
				return timer; 
		}
		private set{timer=value;}
	}

	

	static PresentationLayer presentationLayer=null; 
	public static PresentationLayer PresentationLayer
	{ 
		get
		{
			if (presentationLayer == null) 
				return presentationLayer=FindObjectOfType<PresentationLayer>();
			else
				return presentationLayer; 
		}
		private set{presentationLayer=value;}
	}

	static PopUpManager popUpManager=null; 
	public static PopUpManager PopUpManager
	{ 
		get
		{
			if (popUpManager == null) 
				return popUpManager=FindObjectOfType<PopUpManager>();
			else
				return popUpManager; 
		}
		private set{popUpManager=value;}
	}

	static ScreenShakeController screenShakeController=null;
	public static ScreenShakeController ScreenShakeController 
	{ 
		get
		{
			if (screenShakeController == null) 
				return screenShakeController=FindObjectOfType<ScreenShakeController>();
			else
				return screenShakeController; 
		}
		private set{screenShakeController=value;}
	}
	
	static MultiLanguageSupport multiLanguageSupport=null;
	public static MultiLanguageSupport MultiLanguageSupport 
	{ 
		get
		{
			if (multiLanguageSupport == null) 
				return multiLanguageSupport=FindObjectOfType<MultiLanguageSupport>();
			else
				return multiLanguageSupport; 
		}
		private set{multiLanguageSupport=value;}
	}
	
	static DisplacementWaveEffect displacementWaveEffect=null;
	public static DisplacementWaveEffect DisplacementWaveEffect 
	{ 
		get
		{
			if (displacementWaveEffect == null) 
				return displacementWaveEffect=FindObjectOfType<DisplacementWaveEffect>();
			else
				return displacementWaveEffect; 
		}
		private set{displacementWaveEffect=value;}
	}
}
