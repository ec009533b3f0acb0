using UnityEngine;

// Decorations of a terrain (on the child holding its collider).
public class TerrainDecorable : Decorable
{
}
