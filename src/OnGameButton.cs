/*
 * Button that stays clickable and visible only while the current mode equals activeDuring,
 * switching its BoxCollider and UISprite every frame, and runs onClick when clicked.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class OnGameButton : MonoBehaviour
{
	public List<EventDelegate> onClick;
	
    public GameModeSelector.MODE activeDuring = GameModeSelector.MODE.PLAY;

    private BoxCollider selfCollider;
    private UISprite sprite;

    void Start()
    {
        selfCollider = this.gameObject.GetComponent<BoxCollider>();
        sprite = this.gameObject.GetComponent<UISprite>();
    }

    void Update()
    {
        // Any mismatch disables the button, and a match enables it unless activeDuring is NONE, so
        // NONE keeps it hidden even when the current mode is NONE.
        if (this.activeDuring != MainReferences.GameModeSelector.currentMode)
        {
            Disable();
        }
        else if (activeDuring == MainReferences.GameModeSelector.currentMode && activeDuring != GameModeSelector.MODE.NONE)
        {
            Enable();
        }
        else if (activeDuring == GameModeSelector.MODE.NONE)
        {
            Disable();
        }
    }

    void OnClick()
    {
		EventDelegate.Execute(onClick);
    }

    private void Disable()
    {
        selfCollider.enabled = false;
        sprite.enabled = false;
    }

    private void Enable()
    {
        selfCollider.enabled = true;
        sprite.enabled = true;
    }
}
