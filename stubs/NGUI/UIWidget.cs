// Stand-in for NGUI's UIWidget (Tasharen NGUI add-on): holds its colour; renders nothing.
using UnityEngine;

public class UIWidget : UIRect
{
  [SerializeField] Color mColor = Color.white;

  public Color color { get { return mColor; } set { mColor = value; } }
}
