/*
 * Spawns balloon copies in a loop until levelsController.eog becomes true. Each one is placed at a
 * random x between the minX and maxX markers and parented under targetsHolder. A random pause of
 * lowerRange to upperRange seconds follows each spawn.
 */
using System.Collections;
using UnityEngine;

public class Endless : MonoBehaviour {

    public  GameObject ballon;
    public Transform minX;
    public Transform maxX;
    [Range(0,30)]  public float lowerRange;
    [Range(0,30)]  public float upperRange;
    public LevelsController levelsController;
    public Transform targetsHolder;

    void Start () {
        // The coroutine is started by its method name, so renaming EndlessLoop without changing
        // this string stops it from starting.
        StartCoroutine("EndlessLoop");
    }
	
	void Update () {
        
    }
    
    IEnumerator EndlessLoop() {
         while (!levelsController.eog ) {
            // Only x is randomized; y is taken from maxX and z from minX.
            Vector3 newPosition = new Vector3(Random.Range(minX.position.x, maxX.position.x), maxX.position.y, minX.position.z);
            GameObject newBalloon = Instantiate(ballon, newPosition, Quaternion.identity);
            Transform balloonObject = newBalloon.transform.Find("Aim");
            // The Balloon script sits on the "Aim" child, which is switched on and recentred on
            // its spawned parent.
            balloonObject.GetComponent<Balloon>().enabled = true;
            balloonObject.localPosition = Vector3.zero;
            newBalloon.transform.SetParent(targetsHolder);

            yield return new WaitForSeconds(Random.Range(lowerRange, upperRange));
        }
    }
}
