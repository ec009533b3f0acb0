/*
 * Component holding references to a level editor, a level player and one level's data, with no
 * methods of its own.
 */
using UnityEngine;

public class EditorLevelDataCloner : MonoBehaviour {
    public LevelEditor      editor;
    public LevelPlayer      player;
    public LevelData        levelToBeCloned;
}
