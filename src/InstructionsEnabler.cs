using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstructionsEnabler : MonoBehaviour
{
	IEnumerator Start()
	{
		/*  PlayerPrefs string is named as the name of the object to which this script is attached. 
			Examples: PlayerPrefs Names are: FirstUseBallistaPlay and FirstUseHandyPlay.						
		*/
		string isFirstUse = PlayerPrefs.GetString("FirstUse" + this.gameObject.name, "true");
	
		if(isFirstUse == "true")
		{
			// The flag is cleared before the delay, so leaving within that second still counts as
			// seen.
			PlayerPrefs.SetString("FirstUse" + this.gameObject.name, "false");
			
			yield return new WaitForSeconds(1.0f);
			
			foreach(Transform child in transform)
			{
		    	child.gameObject.SetActive(true);
			}
		}
		else
		{
			gameObject.SetActive(false);	
			
			foreach(Transform child in transform)
			{
				child.gameObject.SetActive(false);	
			}
			
			yield return null;
		}
	}
	
	void Update () 
	{
	}
}
