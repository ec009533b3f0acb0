// Stand-in for RavingBots' Water2D add-on (namespace RavingBots.Water2D): Water2DMaterialScaler keeps the water
// material's texture scale in step with the object's scale, so the texture is not stretched. Renders nothing.
using UnityEngine;

namespace RavingBots.Water2D
{
  public class Water2DMaterialScaler : MonoBehaviour
  {
    public Vector2 textureScale = Vector2.one;

    public void UpdateVisualsToFitNewScale()
    {
      Vector3 scale = transform.lossyScale;
      textureScale = new Vector2(scale.x, scale.y);
    }
  }
}
