/*
 * Solid validator: a drop is rejected when it overlaps another solid, or when it overlaps a
 * container whose own check fails.
 */
using UnityEngine;

public class EditorPositionValidatorSolid : EditorPositionValidator
{
    public override bool IsPositionValid()
    {
        bool valid = true;

        foreach (EditorPositionValidator validator in overlapping)
        {
            if (validator is EditorPositionValidatorSolid)
            {
                valid = false;
            }

            if (validator is EditorPositionValidatorContainer)
            {
                // Asks the container to check its own overlaps, which include this solid while the
                // two touch. A solid partly outside a cage's content area therefore fails both the
                // cage and the solid.
                if (!validator.IsPositionValid())
                    valid = false;
            }

            if (validator is EditorPositionValidatorOverlap)
                continue; // a glue or plug lying on it leaves the result as it is
        }

        return valid;
    }
}
