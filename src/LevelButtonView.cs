/*
 * View of one level entry: shows a title and up to three star sprites, enables or blocks input,
 * and forwards requests to the handlers its owner assigned. OnClick raises the play handler, and
 * EditThisLevel and DeleteLevel raise theirs; each does nothing when no handler is set.
 */
using UnityEngine;

public class LevelButtonView : MonoBehaviour
{
    public delegate void PlayButtonCliked (LevelButtonView button);
    public delegate void DeleteButtonCliked (LevelButtonView button);
	public delegate  void EditButtonCliked (LevelButtonView button);
	
	public PlayButtonCliked OnPlayButtonCliked;
    public DeleteButtonCliked OnDeleteButtonCliked;
    public EditButtonCliked OnEditButtonCliked;

    public int levelIndex;

    [Header("References")] public UILabel label;
	public UILabel creator;
    public GameObject starsContainer;
    public BoxCollider inputListener;
    public Sprite star;
    public Sprite emptyStar;

    [Header("Levels info")]
    public string levelIdentifier = string.Empty;

    public void SetLabelText(string text)
    {
        label.text = text;
    }

    public void SetStars(int stars)
    {
        // The star children must be named 1, 2 and 3 under starsContainer; if one is missing, Find
        // returns null and this line throws.
        UI2DSprite firstOne = starsContainer.transform.Find("1").gameObject.GetComponent<UI2DSprite>();
        UI2DSprite secondOne = starsContainer.transform.Find("2").gameObject.GetComponent<UI2DSprite>();
        UI2DSprite thirdOne = starsContainer.transform.Find("3").gameObject.GetComponent<UI2DSprite>();

        // Values outside 0 to 3 match no case and leave the sprites unchanged; for example, 2
        // gives star, star, empty.
        switch (stars)
        {
            case 0:
                firstOne.sprite2D = emptyStar;
                secondOne.sprite2D = emptyStar;
                thirdOne.sprite2D = emptyStar;
                break;
            case 1:
                firstOne.sprite2D = star;
                secondOne.sprite2D = emptyStar;
                thirdOne.sprite2D = emptyStar;
                break;
            case 2:
                firstOne.sprite2D = star;
                secondOne.sprite2D = star;
                thirdOne.sprite2D = emptyStar;
                break;
            case 3:
                firstOne.sprite2D = star;
                secondOne.sprite2D = star;
                thirdOne.sprite2D = star;
                break;
        }
    }

    /// <summary>
    /// Hiding the stars and disabling the collider makes the entry unclickable; Unlock reverses
    /// both steps.
    /// </summary>
    public void Lock()
    {
        starsContainer.SetActive(false);
        inputListener.enabled = false;
    }
	
	public void EditThisLevel ()
	{
		if(OnEditButtonCliked != null)
		{
			OnEditButtonCliked(this);	
		}
	}
	
	public void DeleteLevel()
    {
        if (OnDeleteButtonCliked != null)
        {
            OnDeleteButtonCliked(this);
        }
    }
	
    public void Unlock()
    {
        starsContainer.SetActive(true);
        inputListener.enabled = true;
    }

    private void OnClick()
    {
        NotifyButtonClicked();
    }

    private void NotifyButtonClicked()
    {
        if (OnPlayButtonCliked != null)
        {
            OnPlayButtonCliked(this);
        }
    }
}
