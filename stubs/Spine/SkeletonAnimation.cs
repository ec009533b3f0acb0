// Stand-in for Spine's SkeletonAnimation (Spine runtime add-on, namespace Spine.Unity): type only, plays nothing.
using UnityEngine;

namespace Spine.Unity
{
  public class SkeletonAnimation : MonoBehaviour
  {
  }
}
