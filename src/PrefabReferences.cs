/*
 * Holds prefab GameObjects assigned in the Unity Inspector and reached at run time through
 * MainReferences.PrefabReferences. They are grouped under headers for play-mode objects,
 * interactables, their editor-mode counterparts, particle effects and social UI.
 */
using UnityEngine;

/// <summary>
/// ReadOnly is an empty PropertyAttribute subclass with no members of its own, so it only marks
/// fields.
/// </summary>
public class ReadOnly : PropertyAttribute { }


public class PrefabReferences : MonoBehaviour {

	//Here just every non enemy related prefab
	[Header("Prefabs")]	
	public GameObject balloon;	
	public GameObject water;	
	public GameObject visualTerrainPlayMode;
	public GameObject terrainView;
	
	//BoardObjects
	[Header("Interactables")]
	public GameObject weight;
	public GameObject killswitch;
	public GameObject explosive;
	public GameObject gear;
	public GameObject glue;
	public GameObject springboard;
	public GameObject water_pool;
	public GameObject pusher_wind;
	public GameObject crate;
	public GameObject ring;
	public GameObject cage;
	
	/// <summary>
	/// plug sits with the interactables but has no counterpart in the Editor group.
	/// </summary>
	public GameObject plug;
	
	[Header("Editor")]
	public GameObject Editor_Rope;
	public GameObject Editor_Balloon;
	public GameObject Editor_Terrain;
	public GameObject Editor_Weight;
	public GameObject Editor_Killswitch;
	public GameObject Editor_Explosive;
	public GameObject Editor_Gear;	
	public GameObject Editor_WaterZone;
	public GameObject Editor_Glue;
	public GameObject Editor_Springboard;
	public GameObject Editor_WaterPool;
	public GameObject Editor_PusherWind;
	public GameObject Editor_Crate;
	public GameObject Editor_Ring;
	public GameObject Editor_Cage;	
	
	/// <summary>
	/// Belongs to the Editor header and pairs with visualTerrainPlayMode under Prefabs.
	/// </summary>
	public GameObject visualTerrainEditMode;
	
	//ParticleEffects
	[Header("Effects")]
	public GameObject effect_ropeBurnt;
	public GameObject effect_candyIncreased;
	public GameObject effect_ticketsIncreased;
	public GameObject effect_balloonPop;
	public GameObject effect_explosion;
	public GameObject effect_balloonIndicator;
	public GameObject effect_waterSplash;
	public GameObject effect_cannonShoot;
	public GameObject effect_lightTicketsIncreased;
	
	[Header("Social")]
	public GameObject friendInLeaderboard;
}
