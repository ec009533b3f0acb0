/*
 * Runs one level of the game scene. On Awake it reads the saved level name, activates the matching
 * child level and copies that child's background, kicker and cannon settings onto the shared scene
 * objects. When the level ends, LoadNextLevel or a GameOver overload records progress in
 * PlayerPrefs and starts DelayedLoad, which runs ExplodeAll, shows a message and stars, then
 * reloads the scene after a fixed wait. Because the scene is reloaded, the next run picks up the
 * saved level again in Awake. The remaining public methods rearrange the child levels while
 * editing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelsController : MonoBehaviour {

	public SpriteRenderer background;
	public Cannon cannon;
	public C91Timer timer;
	public Transform kicker,axis;
	public ScoreCounter score;
	/// <summary>
	/// Points per unit of cannon.ballCounter and per whole timer second; GetNumberOfStars
	/// multiplies by these.
	/// </summary>
	public int ballValue,secondsValue;
	/// <summary>
	/// Set by Start from the first active child after a half-second wait; GetNumberOfStars and
	/// ShowMessage read it, so they need that lookup to have happened.
	/// </summary>
	private LevelsStarCriteria currentCriteria;
	[HideInInspector]
	public string level;
	/// <summary>
	/// Set on the first step of ExplodeAll, so a later DelayedLoad skips the explosion.
	/// </summary>
	private bool exploded;
	public GameObject nextLevelButton;
	[HideInInspector]
	public bool eog;
	/// <summary>
	/// LoadNextLevel wraps to level 1 once this is passed; AddLevel does not change it.
	/// </summary>
	public static int MaxLevels = 26;
    /// <summary>
    /// Stars earned in the last LoadNextLevel call, shown by DelayedLoad on a win; starts at 1.
    /// </summary>
    private int numberStars = 1;
    /// <summary>
    /// Empty means no game over has been reported; CheckIfNoBadExit only starts the win sequence
    /// while it stays empty.
    /// </summary>
    [HideInInspector]
    public string gameOverMessage = string.Empty;
	public Rigidbody2D ballRbd,kickerRbd;
	public GameObject ballGlow,ballEdge,cannonObj;
	public ParticleSystem ballPs,kickerPs,barrellPs;
	public StarsToggle starsController;
	public UIPlayTween messageTweener;
	public UILabel messageLabel;
	public bool loadNextLevel;

	[Header("LEVEL EDITING")]
	public string forcedLevel = "-1";
	public string editLevel = "1";

	void Awake(){
		// Defaults to level "1" when nothing is saved.
		level = PlayerPrefs.GetString(PlayerPrefsStrings.Level, "1");
		LoadLevel();
	}

	// Use this for initialization
	IEnumerator Start () {

		// The criteria are taken from the first child still active after this wait; after
		// LoadLevel that is the loaded level, or none if no child matched.
		yield return new WaitForSeconds(0.5f);
		foreach(Transform child in transform){
			if(child.gameObject.activeSelf){
				currentCriteria = child.gameObject.GetComponent<LevelsStarCriteria>();
				break;
			}
		}
	}
	
	/// <summary>
	/// Hides every child level, then activates the one named exactly like level and copies its
	/// Background sprite, Kicker position and Cannon settings. If no child matches, all children
	/// stay hidden and the shared objects keep their scene values.
	/// </summary>
	private void LoadLevel(){
		GameObject loadedLevel = null;

		//Disable all levels
		foreach(Transform child in transform){
			child.gameObject.SetActive(false);
		}

		//Find our level
		foreach(Transform child in transform){
			if(child.name == level){
				loadedLevel = child.gameObject;
				break;
			}
		}

		if(loadedLevel!=null){
			//Load values into our controller
			loadedLevel.SetActive(true);
            background.sprite = loadedLevel.transform.Find("Background").GetComponent<SpriteRenderer>().sprite;
			kicker.position = loadedLevel.transform.Find("Kicker").transform.position;
			// The axis follows the kicker in x and y but keeps its own depth.
			axis.position = new Vector3(kicker.position.x,kicker.position.y,axis.position.z);

			Cannon src = loadedLevel.transform.Find("Cannon").GetComponent<Cannon>();
			cannon.force = src.force;
			cannon.initialDelay = src.initialDelay;
			cannon.initialAngularSpeed = src.initialAngularSpeed;
			cannon.transform.position = src.transform.position;
		}
	}

	/// <summary>
	/// For a numeric level it saves the next level, wrapping past MaxLevels to 1 (level "26" with
	/// MaxLevels 26 saves "1"), raises max_level if needed and keeps the best star count, then
	/// checks for a late game over. Non-numeric names take the special branch.
	/// </summary>
	public void LoadNextLevel(){
		//Fetch the number of stars
		numberStars = GetNumberOfStars();
		
		//Compare to see if it out of our bounds
		int currentLevel = 0;
		string currentString = "";
		try{
			// int.Parse throws on names such as Endless or Star, which sends them to the special
			// branch.
			currentLevel = int.Parse(level);
			currentString = level;
		}
		catch(System.Exception){
			currentString = "Invalid";
			currentLevel = 0;
		}

		if(currentString!="Invalid"){
			//normal logic
			currentLevel ++;
			if(currentLevel > MaxLevels){
				currentLevel = 1;
			}
			PlayerPrefs.SetString("level",currentLevel.ToString());

			//Also, check if max level reached was surpassed
			int maxLevel = int.Parse(PlayerPrefs.GetString("max_level","0"));
			if(maxLevel < currentLevel){
				PlayerPrefs.SetString("max_level",currentLevel.ToString());
			}

			//Check if this number of stars is bigger than we have saved
			int stars = PlayerPrefs.GetInt("stars_" + level, 0);
			if(stars < numberStars){
				PlayerPrefs.SetInt("stars_" + level,numberStars);
			}
			StartCoroutine(CheckIfNoBadExit());
		}
		else{
			//Special logic
			switch(level){
				case "Endless":
					Debug.Log("Next level called on Endless");
					break;
				case "Star":
					Debug.Log("Next level called on Star Level");
					PlayerPrefs.SetString(PlayerPrefsStrings.Chest,"true");
					StartCoroutine(DelayedLoad(false,0,true));
					break;
				default:
					Debug.LogError("Level not identified: " + level);
					break;
			}
		}
	}

	/// <summary>
	/// Lower totals earn more stars: total = ballCounter*ballValue + whole seconds*secondsValue.
	/// Below score3Stars gives 3, below score2Stars gives 2, otherwise 1. For example 4 balls at 10
	/// plus 12 s at 5 is 100, which gives 2 stars with thresholds 80 and 150.
	/// </summary>
	private int GetNumberOfStars(){
		int ballMultiplier = cannon.ballCounter;
		int secondsMultiplier = (int)timer.seconds;

		int ballScore = ballMultiplier*ballValue;
		int secondsScore = secondsMultiplier*secondsValue;
		int totalScore = ballScore + secondsScore;

		if(totalScore  < currentCriteria.score3Stars){
			return 3;
		}
		if(totalScore >= currentCriteria.score3Stars &&totalScore < currentCriteria.score2Stars){
			return 2;
		}
		if(totalScore >= currentCriteria.score2Stars){
			return 1;
		}
		return 1;
	}

    #region Endings

	/// <summary>
	/// The 0.3 s wait lets a GameOver arriving just after the win set gameOverMessage first, and
	/// then the win sequence is skipped.
	/// </summary>
	private IEnumerator CheckIfNoBadExit(){
		yield return new WaitForSeconds(0.3f);
		if(gameOverMessage==string.Empty){
			StartCoroutine(DelayedLoad(false,0,false));
		}
	}

	/// <summary>
	/// Only this overload saves the score; the others just set the message and the delay.
	/// </summary>
	public void GameOver(string msg){
		gameOverMessage = msg;
		score.SaveScore();
		StartCoroutine(DelayedLoad(true,0,false));
	}

	public void GameOver(string msg,  float delay){
		gameOverMessage = msg;
		StartCoroutine(DelayedLoad(true,delay,false));
	}

	public void GameOver(string msg, float delay, bool starLevel){
		gameOverMessage = msg;
		StartCoroutine(DelayedLoad(true,delay,starLevel));
	}
	
	/// <summary>
	/// After delay, explodes the play objects once and shows either the game-over message or the
	/// completion message with stars (three on the star level). It shows the next-level button only
	/// on wins, then after 2.3 s loads the main menu for the star level or reloads this scene.
	/// </summary>
	IEnumerator DelayedLoad(bool gameOver, float delay, bool starLevel){
		eog = gameOver;

		yield return new WaitForSeconds(delay);
		if(!exploded){
			StartCoroutine("ExplodeAll");
		}
		if(gameOver){
			ShowMessage(gameOverMessage);
		}
		else if(starLevel){
			ShowMessage(string.Empty);
			PlayChestAnimation();
		}
		else{
			ShowMessage(string.Empty);
			ActivateStars(numberStars);
		}
		//Toggle nextLevelButton
		nextLevelButton.SetActive(!gameOver);
		yield return new WaitForSeconds(2.3f);
		if(starLevel){
			Application.LoadLevel("Soccer - MainMenu");
		}
		else{
			LoadNextLevelNow();
		}
		
	}

	/// <summary>
	/// Reloads the current scene; Awake then reads the saved level, so after a game over the same
	/// level starts again.
	/// </summary>
	public void LoadNextLevelNow(){
		//Load the level now
        Application.LoadLevel(Application.loadedLevel);
	}

	private void PlayChestAnimation(){
		Debug.Log("Play chest obtained animation here!!");
		ActivateStars(3);
	}
	
	/// <summary>
	/// Freezes ball and kicker physics and turns off kicker and cannon control. Then, in two 0.1 s
	/// steps, it plays the particle effects and hides or destroys the ball, kicker, axis and cannon
	/// visuals. The renderers it hides sit on the parents of ballPs and kickerPs.
	/// </summary>
	private IEnumerator ExplodeAll(){
		exploded = true;
		ballRbd.isKinematic = true;
		kickerRbd.isKinematic = true;
		
		//Color of the ball lightnings animation
		ballPs.Play();
		ballPs.gameObject.GetComponent<AudioSource>().Play();
		//The ball lightning - Destroy mesh
		ParticleSystem[] children = ballPs.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem c in children){
			c.Play();
		}
		kicker.gameObject.GetComponent<Kicker>().enabled = false;
		cannon.enabled = false;
		yield return new WaitForSeconds(0.1f);
		Destroy(ballGlow);//Destroy aura de pelota
		Destroy(ballEdge);//Destroy aro de pelota y forzado invisibilidad
		//Destroy ball mesh
		ballPs.transform.parent.gameObject.GetComponent<MeshRenderer>().enabled = false;
		
		//Color of kicker lightnings animation
		kickerPs.Play();
		
		//Color of barrel lightnings animation
		barrellPs.Play();
		yield return new WaitForSeconds(0.1f);
		
		Destroy(axis.gameObject);
		Destroy(cannonObj);
		kickerPs.transform.parent.gameObject.GetComponent<SpriteRenderer>().enabled = false;

    }
    #endregion 

    #region Star Tween

    private void ActivateStars(int numStars){
		starsController.Toggle(numStars);
	}

	private void ShowMessage(string message){
		// An empty message stands for a win and is replaced by the level's completion text.
		if(message == string.Empty){
			message = currentCriteria.messageWhenCompleting;
		}
		messageLabel.text = message;
		messageTweener.Play(true);
	}

    #endregion 
    #region Level editing

    /// <summary>
    /// Clones the last child as a new active level named after the count of numerically named
    /// children plus one; for example children 1 to 26 give 27. It hides the others, forces the new
    /// level and stores the number in the MaxLevels pref.
    /// </summary>
    public void AddLevel(){
		GameObject child = null;
		int nextLevel = 1;
		//Disable all levels, find the first child and calculate next name
		foreach(Transform _child in transform){
			child = _child.gameObject;
			child.SetActive(false);
			try{
				int.Parse(_child.name);
				nextLevel++;
			}
			catch(System.Exception){
				//Nothing
			}
		}
		//Create a new child
		if(child!=null){
			GameObject newLevel = GameObject.Instantiate(child,child.transform.position,Quaternion.identity) as GameObject;
			newLevel.SetActive(true);
			newLevel.name = nextLevel.ToString();
			newLevel.transform.parent = transform;
			forcedLevel= nextLevel.ToString();
			loadNextLevel = false;
			PlayerPrefs.SetInt("MaxLevels",nextLevel);
			Debug.LogWarning("Dont forget to manually increase the static value of MaxLevels inside this script");
		}
		else{
			Debug.LogError("Error while creating level");
		}
	}

	/// <summary>
	/// Hides every level, clears forcedLevel to "-1" and sets loadNextLevel.
	/// </summary>
	public void EnableBuild(){
		//Force nextlevel to be the real next one, not the next one in our children between 1 and MaxLevel
		//Just a builder mode
		foreach(Transform child in transform){
			child.gameObject.SetActive(false);
		}
		forcedLevel = "-1";
		loadNextLevel = true;
	}

	/// <summary>
	/// Shows only the child named editLevel and forces it. If none matches, all children stay
	/// hidden and the flags are left unchanged.
	/// </summary>
	public void EditLevel(){

		foreach(Transform child in transform){
			child.gameObject.SetActive(false);
		}

		GameObject selectedLevel = null;
		foreach(Transform child in transform){
			if(child.gameObject.name == editLevel){
				selectedLevel = child.gameObject;
				break;
            }
        }
		if(selectedLevel!=null){
			selectedLevel.SetActive(true);
			loadNextLevel = false;
			forcedLevel = editLevel;
		}

	}

    #endregion 
    public Scene GetScene() {
        return SceneManager.GetActiveScene();
    }
}
