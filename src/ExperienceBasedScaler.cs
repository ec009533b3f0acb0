/*
 * On each enable, sets a uniform scale from the player's experience level: the value from
 * Utilities.ConvertRange over levels 1 to levelWhereFinalScaleIsReached and initialScale to
 * finalScale, or exactly finalScale at or above that level.
 */
using UnityEngine;

public class ExperienceBasedScaler : MonoBehaviour 
{
	public float initialScale;
	public float finalScale;
	public bool affectZScale = true;
	public int levelWhereFinalScaleIsReached = 10;

	void OnEnable()
	{
		int experienceLevel = MainReferences.PresentationLayer.services.experience.level;
		float scaleFactor = Utilities.ConvertRange(1, levelWhereFinalScaleIsReached, initialScale, finalScale, experienceLevel);
		scaleFactor = (experienceLevel >= levelWhereFinalScaleIsReached) ? finalScale : scaleFactor;

		Vector3 newScale = new Vector3(scaleFactor,scaleFactor,scaleFactor);

		if(!affectZScale)
			newScale.Set(newScale.x,newScale.y,transform.localScale.z);

		transform.localScale = newScale;
	}
}
