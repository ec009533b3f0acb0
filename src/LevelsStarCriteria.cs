using UnityEngine;

[ExecuteInEditMode]
public class LevelsStarCriteria : MonoBehaviour {

	public int score3Stars;
	public int score2Stars;
	public string messageWhenCompleting;
    public bool renameAutomatically;

    // Update is called once per frame
    void Update () {
        if(Application.isPlaying){
			return;
		}
        if (renameAutomatically) {
            // Only in edit mode. The level is named after its sibling index minus two, so the
            // third child becomes "0".
            int siblingIndex = transform.GetSiblingIndex() - 1;//Remove the only instance there is always, our prefab instance
            string shouldBeName = (siblingIndex - 1).ToString();// -1 to order our levels to 0
            if(gameObject.name != shouldBeName){
                gameObject.name = shouldBeName;
            }
        }
	}
}
