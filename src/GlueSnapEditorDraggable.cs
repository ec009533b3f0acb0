/*
 * EditorDraggable subtype with no added behaviour, usable as a separate component type.
 */
using UnityEngine;

public class GlueSnapEditorDraggable : EditorDraggable
{
}
