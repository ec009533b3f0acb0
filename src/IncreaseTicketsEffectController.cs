using UnityEngine;

// The "+N tickets" effect shown where a balloon of a REMOTE game popped.
public class IncreaseTicketsEffectController : MonoBehaviour
{
    public TextMesh amountLabel;

    public void AmountCollected(int amount)
    {
        // The sign is not checked, so an amount of -3 shows as "+-3".
        amountLabel.text = "+" + amount;
    }
}
