// Stand-in for NGUI's UI2DSprite (Tasharen NGUI add-on): holds its Unity sprite; renders nothing.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
  [SerializeField] Sprite mSprite;

  public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}
