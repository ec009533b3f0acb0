/*
 * Shows 0 to 3 stars by switching three slots between the enabled and disabled sprites, filling
 * from slot1 upward.
 */
using UnityEngine;

public class StarsToggle : MonoBehaviour 
{
	public SpriteRenderer slot1;
	public SpriteRenderer slot2;
	public SpriteRenderer slot3;

	public Sprite enabledStar;
	public Sprite disabledStar;

	public void Toggle(int numberOfStars)
	{
		// This reset means any count outside 1 to 3, such as -1 or 5, leaves all three slots
		// disabled.
		slot1.sprite = disabledStar;
		slot2.sprite = disabledStar;
		slot3.sprite = disabledStar;

		if(numberOfStars == 0)
		{
			slot1.sprite = disabledStar;
			slot2.sprite = disabledStar;
			slot3.sprite = disabledStar;
		}

		if(numberOfStars == 1)
		{
			slot1.sprite = enabledStar;
			slot2.sprite = disabledStar;
			slot3.sprite = disabledStar;
		}

		else if(numberOfStars == 2)
		{
			slot1.sprite = enabledStar;
			slot2.sprite = enabledStar;
			slot3.sprite = disabledStar;

		}

		else if(numberOfStars == 3)
		{
			slot1.sprite = enabledStar;
			slot2.sprite = enabledStar;
			slot3.sprite = enabledStar;
		}
	}
}
