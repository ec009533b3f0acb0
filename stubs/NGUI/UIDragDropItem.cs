// Stand-in for NGUI's UIDragDropItem (Tasharen NGUI add-on). Driven like NGUI's camera drives it: the object
// pressed gets "OnDragStart", then "OnDrag" (delta in screen pixels) and "OnDragEnd". While dragged the item
// follows the touch (so what rides on it can leave the menu zone) with its collider off, as in NGUI; on release
// it goes back to where it was, as its menu grid would put it back.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
  protected Transform mTrans;
  protected Collider mCollider;

  Vector3 mStartLocalPosition;

  protected virtual void Awake()
  {
    mTrans = transform;
    mCollider = GetComponent<Collider>();
  }

  protected virtual void OnDragStart()
  {
    mStartLocalPosition = mTrans.localPosition;
    if (mCollider != null) mCollider.enabled = false;
  }

  protected virtual void OnDrag(Vector2 delta)
  {
    Vector3 move = delta;
    Camera cam = Camera.main;
    if (cam != null) move = cam.ScreenToWorldPoint(move) - cam.ScreenToWorldPoint(Vector3.zero);
    mTrans.position = mTrans.position + new Vector3(move.x, move.y, 0f);
  }

  protected virtual void OnDragEnd()
  {
    mTrans.localPosition = mStartLocalPosition;
    if (mCollider != null) mCollider.enabled = true;
  }
}
