/*
 * Pairs a level identifier, empty by default, with whether it started.
 */
using UnityEngine;


using DeltaDNA;



public class LevelAnalytics

{

	public bool levelStarted;

	public string levelIdentifier = string.Empty;

	

}
