/*
 * Valid only while overlapping at least one other validator; a drop onto empty space is rejected.
 */
using UnityEngine;

public class EditorPositionValidatorOverlap : EditorPositionValidator
{
    public override bool IsPositionValid()
    {
        return !(overlapping.Count == 0);        
    }
}
