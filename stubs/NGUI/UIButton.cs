// Stand-in for NGUI's UIButton (Tasharen NGUI add-on): on the "OnClick" message (what NGUI's camera sends on a
// click) it runs its onClick list, if the button is enabled and its collider, if any, is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
  public List<EventDelegate> onClick = new List<EventDelegate>();

  public bool isEnabled
  {
    get
    {
      if (!enabled) return false;
      Collider c = GetComponent<Collider>();
      return c == null || c.enabled;
    }
  }

  protected virtual void OnClick()
  {
    if (isEnabled) EventDelegate.Execute(onClick);
  }
}
