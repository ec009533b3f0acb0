/*
 * Switches a cage between open and closed: Open shows the open sprite and makes the collider a
 * trigger so objects pass through, and Close reverses both.
 */
using UnityEngine;

public class Cage : MonoBehaviour {
  
    public Sprite open;
    public Sprite close;
    private SpriteRenderer renderer;
    private PolygonCollider2D collider;

    // Use this for initialization
    void Start () {
        // The renderer and collider are fetched here, so they are unset until Start has run.
        collider = GetComponent<PolygonCollider2D>();
        renderer = GetComponent<SpriteRenderer>();
    }
	
	public void Open()
    {
        renderer.sprite = open;
        collider.isTrigger = true;
    }

    public void Close()
    {
        renderer.sprite = close;
        collider.isTrigger = false;
    }
}
