/*
 * When triggered, reports a loss with its reason key to the GameReferee.
 */
using UnityEngine;

public class LooseCondition : MonoBehaviour
{
    public string reasonKey = "balloon_escaped";

    public void Trigger()
    {
        MainReferences.GameReferee.LooseConditionTriggered(reasonKey);
    }
}
