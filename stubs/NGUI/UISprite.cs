// Stand-in for NGUI's UISprite (Tasharen NGUI add-on): holds the name of its atlas sprite; renders nothing.
using UnityEngine;

public class UISprite : UIBasicSprite
{
  [SerializeField] string mSpriteName;

  public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}
