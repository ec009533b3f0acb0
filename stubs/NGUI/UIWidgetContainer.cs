// Stand-in for NGUI's UIWidgetContainer (Tasharen NGUI add-on): base of grids and buttons; holds nothing.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
