using UnityEngine;

/// <summary>
/// Holds no state. Its Start and Update do nothing.
/// </summary>
public class Lifes : MonoBehaviour
{
	public Lifes()
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
