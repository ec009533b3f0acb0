// Stand-in for NGUI's UIBasicSprite (Tasharen NGUI add-on): holds its fill amount (0..1); renders nothing.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
  [SerializeField] float mFillAmount = 1f;

  public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
