using UnityEngine;

/// <summary>
/// Labels the child buttons with consecutive level numbers starting at lowestVisibleLevel, and
/// pages through them ten at a time.
/// </summary>
public class LevelsScroll : MonoBehaviour {

	private int lowestVisibleLevel = 1;
	private GameObject[] buttons;
	public GameObject leftArrow;
	public GameObject rightArrow;

    // Use this for initialization
    void Start () {
		// Every child is disabled first. Children numbered past MaxLevels are not touched again
		// after that.
		DisableAll();
		lowestVisibleLevel = 1;
		int currentLevel = lowestVisibleLevel;

		//Show the first 10
		foreach(Transform child in transform){
			if(currentLevel <= LevelsController.MaxLevels){
				UILabel label = child.Find("Label").GetComponent<UILabel>();
				label.text = currentLevel + "";
				child.gameObject.GetComponent<LoadLevel>().Initialize();
			}
			currentLevel ++;
		}

		//Disable left arrow
		if(lowestVisibleLevel == 1){
			leftArrow.SetActive(false);
        }
		// Shown when a level exists beyond this page. With the page starting at 1, a MaxLevels of
		// 11 shows the arrow and 10 hides it.
		if(LevelsController.MaxLevels >= lowestVisibleLevel + 10){
			rightArrow.SetActive(true) ;
        }
		else{
			rightArrow.SetActive (false);
        }
	}
	
	public void NextPage(){
		DisableAll();
		// No upper bound is checked here; moving forward depends on the right arrow being hidden
		// on the last page.
		lowestVisibleLevel = lowestVisibleLevel + 10;
		int currentLevel = lowestVisibleLevel;
		
		//Show the first 10
		foreach(Transform child in transform){
			if(currentLevel <= LevelsController.MaxLevels){
				UILabel label = child.Find("Label").GetComponent<UILabel>();
				label.text = currentLevel + "";
				child.gameObject.GetComponent<LoadLevel>().Initialize();
			}
			currentLevel ++;
		}
		
		//Activate left arrow (because there are sure that there are two pages
		leftArrow.SetActive(true);
		
		//Check if we have more levels
		if(lowestVisibleLevel + 10 > LevelsController.MaxLevels){
			// Hidden once no level lies past the new page.
			rightArrow.SetActive(false);
		}
	}
	
	public void PrevPage(){
		DisableAll();
		// Nothing stops this going below 1; the left arrow is hidden only when exactly 1 is
		// reached.
		lowestVisibleLevel -= 10;
		int currentLevel = lowestVisibleLevel;
		//Show the first 10
		foreach(Transform child in transform){
			if(currentLevel <= LevelsController.MaxLevels){
				UILabel label = child.Find("Label").GetComponent<UILabel>();
				label.text = currentLevel + "";
				child.gameObject.GetComponent<LoadLevel>().Initialize();
			}
			currentLevel ++;
		}
		
		//Disable left arrow
		if(lowestVisibleLevel == 1){
			leftArrow.SetActive(false);
		}

		//Show right arrow if more than the current 10 levels of max level
		if(LevelsController.MaxLevels >= lowestVisibleLevel + 10){
			rightArrow.SetActive(true);
		}
		else{
			rightArrow.SetActive(false);
		}
	}
	
	private void DisableAll(){
		foreach(Transform child in transform){
			child.gameObject.SetActive(false);
		}
	}
}
