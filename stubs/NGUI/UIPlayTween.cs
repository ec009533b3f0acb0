// Stand-in for NGUI's UIPlayTween (Tasharen NGUI add-on): Play(forward) plays, forward or backward, the tweens
// (the game's TweenVector3 components) on tweenTarget, or on its own object when tweenTarget is not set.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
  public GameObject tweenTarget;

  public void Play(bool forward)
  {
    GameObject target = tweenTarget != null ? tweenTarget : gameObject;
    foreach (TweenVector3 tween in target.GetComponents<TweenVector3>())
    {
      tween.Play(forward);
    }
  }
}
