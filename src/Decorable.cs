/*
 * Enables only the sprite at activeDecorationIndex and calls OnDecorationChanged each time a
 * choice is applied, including once in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

// Base of every decorable object: shows one of its decorations at a time.
public class Decorable : MonoBehaviour
{
    public delegate void DecorationChanged();
    public DecorationChanged OnDecorationChanged;

    public List<SpriteRenderer> decorations = new List<SpriteRenderer>();
    public int activeDecorationIndex;

    public virtual void Awake()
    {
        LoadDecoration(activeDecorationIndex);
    }

    public void LoadDecoration(int index)
    {
        activeDecorationIndex = index;

        // An index outside the list disables every sprite, but it is still stored.
        for (int i = 0; i < decorations.Count; i++)
            decorations[i].enabled = i == index;

        NotifyDecorationChanged();
    }

    public void LoadNextDecoration()
    {
        // The index wraps around: with 3 decorations, index 2 goes to 0. Max with 1 avoids
        // dividing by zero when the list is empty.
        LoadDecoration((activeDecorationIndex + 1) % Mathf.Max(decorations.Count, 1));
    }

    private void NotifyDecorationChanged()
    {
        if (OnDecorationChanged != null)
            OnDecorationChanged();
    }
}
