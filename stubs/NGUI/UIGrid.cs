// Stand-in for NGUI's UIGrid (Tasharen NGUI add-on): lays its active children out in a row or a column, in
// sibling order, one cell apart (x to the right, y downwards), when repositionNow is set or Reposition() is called.
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
  public enum Arrangement { Horizontal, Vertical }

  public Arrangement arrangement = Arrangement.Horizontal;
  public float cellWidth = 200f;
  public float cellHeight = 200f;
  public bool repositionNow = false;

  void Update()
  {
    if (repositionNow) Reposition();
  }

  public void Reposition()
  {
    repositionNow = false;
    int index = 0;
    foreach (Transform child in transform)
    {
      if (!child.gameObject.activeSelf) continue;
      float x = arrangement == Arrangement.Horizontal ? index * cellWidth : 0f;
      float y = arrangement == Arrangement.Vertical ? -index * cellHeight : 0f;
      child.localPosition = new Vector3(x, y, child.localPosition.z);
      index++;
    }
  }
}
