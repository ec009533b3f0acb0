using UnityEngine;

// Decorations of a balloon or an interactable.
public class InteractableDecorable : Decorable
{
}
