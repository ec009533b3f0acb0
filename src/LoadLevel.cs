using UnityEngine;

public class LoadLevel : MonoBehaviour {

	public GameObject starsObj;
	public Sprite noStar,yesStar;
	private UILabel levelLabel;
	private BoxCollider button;
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// The button stays inactive while saved progress is read, then it is shown. The label text
	/// must parse as an integer, or int.Parse throws.
	/// </summary>
	public void Initialize(){
		gameObject.SetActive(false);
		levelLabel = transform.Find("Label").gameObject.GetComponent<UILabel>();
		button = gameObject.GetComponent<BoxCollider>();
		
		//Check if level is available to play -- Max Level means only one level ahead of our current progress
		//The rest of the button is deactivated
		int maxLevel = int.Parse(PlayerPrefs.GetString("max_level","0"));//Levels reached, default 0
		//Hide this level if outter reach
        int currentLevel = int.Parse(levelLabel.text);//Level that will be asked
        // Levels up to one past max_level are playable and show stars, and later ones are locked.
        // With max_level 4, levels 1 to 5 are open and 6 is locked.
        if (currentLevel == maxLevel+1){
			starsObj.SetActive(true);
			SetStars(currentLevel);
			button.enabled = true;
		}
		else if (currentLevel <= maxLevel) {
			starsObj.SetActive(true);
			SetStars(currentLevel);
			button.enabled = true;
		} else {
			starsObj.SetActive(false);
			button.enabled = false;
		}

		//All done
		gameObject.SetActive(true);
	}

	void OnClick(){
		// The label text is saved as the level for the game scene to load.
		PlayerPrefs.SetString(PlayerPrefsStrings.Level,levelLabel.text);
        Application.LoadLevel("Soccer - Game");
	}

	private void SetStars(int currentLevel){
		//Get the currentStars of this level
		int currentStars = PlayerPrefs.GetInt("stars_" + currentLevel ,0);
		
		//Find all our star labels
		UI2DSprite star1 = starsObj.transform.Find("1").gameObject.GetComponent<UI2DSprite>();
		UI2DSprite star2 = starsObj.transform.Find("2").gameObject.GetComponent<UI2DSprite>();
		UI2DSprite star3 = starsObj.transform.Find("3").gameObject.GetComponent<UI2DSprite>();
		
		//Switch case to change sprites
		switch(currentStars){
		case 0:
			star1.sprite2D = noStar;
			star2.sprite2D = noStar;
			star3.sprite2D = noStar;
			break;
		case 1:
			star1.sprite2D = yesStar;
			star2.sprite2D = noStar;
			star3.sprite2D = noStar;
			break;
		case 2:
			star1.sprite2D = yesStar;
			star2.sprite2D = yesStar;
			star3.sprite2D = noStar;
			break;
		case 3:
			star1.sprite2D = yesStar;
			star2.sprite2D = yesStar;
			star3.sprite2D = yesStar;
			break;
		}

	}
}
