// Stand-in for NGUI's UIScrollView (Tasharen NGUI add-on): holds its movement axis; scrolls nothing.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
  public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

  public Movement movement = Movement.Horizontal;
}
