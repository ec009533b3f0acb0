// Stand-in for NGUI's UIRect (Tasharen NGUI add-on): base of the widgets; holds nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
}
