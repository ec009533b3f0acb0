/*
 * Shows only the effect child of effectsContainer that matches the decorable's active decoration,
 * refreshing it at start and on every decoration change.
 */
using UnityEngine;

public class EditorComponentRing : EditorComponent
{
	public Transform				effectsContainer;
	public EditorDecorable          selfDecorable;

    protected override void Start()
	{
		base.Start();
        UpdateVisualEffects();
        selfDecorable.OnDecorationChanged += UpdateVisualEffects;
    }

    private void UpdateVisualEffects()
    {
        DisableAllEffects();

        // The active decoration index must be below effectsContainer's child count.
        effectsContainer.GetChild(selfDecorable.activeDecorationIndex).gameObject.SetActive(true);
    }

    private void DisableAllEffects()
    {
        foreach (Transform child in effectsContainer)
        {
            child.gameObject.SetActive(false);
        }
    }
}
