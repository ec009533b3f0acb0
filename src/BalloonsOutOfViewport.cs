/*
 * Caches the world y of the camera's top viewport edge and spawns a BalloonChaser indicator,
 * parented here, for a balloon that has left the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BalloonsOutOfViewport : MonoBehaviour {

    public float viewportHighestY;

	// Use this for initialization
	void Start ()
    {
        viewportHighestY = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).y;
	}

    public IEnumerator BalloonWentOutOfScreen(Balloon balloon)
    {
        // Waits one frame, and skips the indicator if the balloon was destroyed in that frame.
        yield return null;

        if( balloon == null )
        {
            yield break;
        }

        GameObject newChaser = (GameObject)GameObject.Instantiate(MainReferences.PrefabReferences.effect_balloonIndicator, this.transform );
        newChaser.GetComponent<BalloonChaser>().Init(balloon);

    }
}
