/*
 * Shows the listed panels while the game mode is PLAY and hides them in every other mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelEditorGUIController : MonoBehaviour
{

    public List<GameObject> panels;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, so panels follow a mode change on the next Update, and SetActive is
        // called every frame.
        if (MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.PLAY)
            Enable();
        else
            Disable();
    }

    void Enable()
    {
        foreach (var panel in panels)
        {
            panel.SetActive(true);
        }
    }

    void Disable()
    {
        foreach (var panel in panels)
        {
            panel.SetActive(false);
        }
    }
}
