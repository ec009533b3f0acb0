using UnityEngine;

// One per balloon: the level is won when every registered balloon has been popped.
public class WinCondition : MonoBehaviour
{
    void OnEnable()
    {
        MainReferences.GameReferee.AddWinCondition(this);
    }

    void OnDisable()
    {
        // OnDisable also runs on destruction, so the referee is checked first. OnEnable requires
        // it.
        if (MainReferences.GameReferee != null)
            MainReferences.GameReferee.RemoveWinCondition(this);
    }

    public void Trigger()
    {
        MainReferences.GameReferee.WinConditionTriggered(this);
    }
}
