/*
 * Container validator: a drop is rejected when any overlapping solid or container is not wholly
 * inside the cageContentArea box, so other objects may only sit within the cage's content region.
 */
using System;
using UnityEngine;

public class EditorPositionValidatorContainer : EditorPositionValidator
{
    
    public BoxCollider2D cageContentArea;

    public override bool IsPositionValid()
    {
        bool valid = true;

        foreach (EditorPositionValidator validator in overlapping)
        {
            if (validator is EditorPositionValidatorSolid)
            {
                // The other object's first Collider2D is compared with the cage area; if a single
                // one pokes out, the whole result is false.
                if (!cageContentArea.bounds.Contains(validator.GetComponent<Collider2D>().bounds))
                    valid = false;
            }

            if (validator is EditorPositionValidatorContainer)
            {
                if (!cageContentArea.bounds.Contains(validator.GetComponent<Collider2D>().bounds))
                    valid = false;
            }

            if (validator is EditorPositionValidatorOverlap)
                continue; // a glue or plug lying on it leaves the result as it is
        }

        return valid;
    }
}
