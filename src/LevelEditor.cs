/*
 * Runs an in-scene level editor that rebuilds editable scene objects from a LevelData and writes
 * the scene back into a LevelData when saving. Loading goes in a fixed order: cannon, kicker,
 * balloons, terrains, interactables, then ropes. Each step fills loadedInstanceTable, which the
 * rope step reads to reattach links, so links must load last. Saving walks the container
 * transforms and stores balloon, terrain and interactable Transform instance IDs as identifiers,
 * which is what link endpoints refer to. Unity enable and disable callbacks toggle the editor GUI
 * and reset or reload the level, taps drive an optional radial menu, and storage is left to
 * handlers on the public delegates.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditor : MonoBehaviour
{
	/// <summary>
	/// Handed the rebuilt level by SaveLevelToPlaytest; nothing happens when no handler is
	/// attached.
	/// </summary>
	public delegate void LevelSaveLocally (LevelData LevelData);
	public LevelSaveLocally OnLevelSaveLocally;

	/// <summary>
	/// Handed the level by SaveAndUploadLevel and SaveAndUploadLevelWithData, and through them by
	/// SaveAndPlayTestLevelNow and EditEvent.
	/// </summary>
	public delegate void LevelSave (LevelData LevelData);
	public LevelSave OnLevelSave;

	/// <summary>
	/// Supplies the LevelData for an identifier. RequestLevelData returns null when this is unset,
	/// and with several handlers only the last handler's return value is used.
	/// </summary>
	public delegate LevelData LevelDataWithIdentifier (string levelIdentifier);
	public LevelDataWithIdentifier OnLevelDataWithIdentifier;

	/// <summary>
	/// Raised by EditEvent just before it re-sends the current data.
	/// </summary>
	public delegate void LevelOverride ();
	public LevelOverride OnUserOverrideLevel;

	/// <summary>
	/// Raised first thing in OnEnable, before the editor enables itself or reloads.
	/// </summary>
	public delegate void LevelEditorEvent ();
	public LevelEditorEvent OnEnabled;

	[Header ("Main references")]
	public GameObject cannon;
	public GameObject kicker;

	[Header ("Holders")]
	public Transform terrainsContainer;
	public Transform balloonsContainer;
	public Transform weightsContainer;
	public Transform interactablesContainer;
	public Transform uiTerrainsContainer;
	public Transform uiRopesContainer;
	public Transform waterContainer;

	[Header ("References")]
	public TypeOfGUI typeOfEditorMenu;

	public Transform EditorGUIShared;

	public Transform EditorGUITab;

	public Transform EditorGUIRadial;

	/// <summary>
	/// levelIdentifier selects what ReloadCurrentEditingLevel builds. NEW_GAME, NEW_PLAYER and
	/// DEMO_LEVEL are special cases, and any other value is looked up through
	/// OnLevelDataWithIdentifier.
	/// </summary>
	[Header ("Basic info")]
	public string levelIdentifier = string.Empty;

	/// <summary>
	/// True between Enable and Disable; LoadLevel and OnEnable check it so they don't enable twice.
	/// </summary>
	public bool isEnabled;

	public LevelData currentLevelData;

	/// <summary>
	/// Maps identifiers read from the level being loaded to the scene objects built for them. It is
	/// cleared at the start of every LoadLevel and read by LoadLinksData to find rope endpoints.
	/// </summary>
	private Dictionary<string, GameObject> loadedInstanceTable = new Dictionary<string, GameObject> ();

	private InputManager inputManager;

	/// <summary>
	/// Guards OpenRadialMenu and CloseRadialMenu so each plays its tween only on a real change of
	/// state.
	/// </summary>
	private bool radialMenuOpen;

	private bool radialClosedOnStart;

	/// <summary>
	/// Set by EditLevelLoadedInPlayer so the next OnEnable keeps the level just loaded instead of
	/// resetting and reloading. OnEnable clears it after one use.
	/// </summary>
	private bool skipNextAutoReload;

	/// <summary>
	/// VerticalTab also shows EditorGUITab on Enable. RadialMenu leaves the tab hidden and lets
	/// OnTap and OnTouchStart drive EditorGUIRadial.
	/// </summary>
	public enum TypeOfGUI
	{
		VerticalTab,
		RadialMenu
	}

	/// <summary>
	/// Subscribes the radial menu handlers to the shared InputManager. Both handlers do nothing
	/// unless the GUI type is RadialMenu and this object is active.
	/// </summary>
	void Start ()
	{
		inputManager = MainReferences.InputManager;
		
		inputManager.OnTap += OnTap;
		inputManager.OnTouchStart += OnTouchStart;
	}

	public void Init ()
	{
		Reset ();
	}

	/// <summary>
	/// Enabling first switches the game to EDIT mode and shows the GUI, then the scene is rebuilt
	/// from levelData.
	/// </summary>
	public void LoadLevel (LevelData levelData)
	{
		if (!isEnabled) {
			Enable ();
		}

		currentLevelData = levelData;
		LoadLevel ();
	}

	void OnTouchStart (Vector3 touchPosition)
	{
		if (typeOfEditorMenu != TypeOfGUI.RadialMenu) {
			return;
		}

		if (!gameObject.activeInHierarchy) {
			return;
		}

		// When the touch overlaps something, the menu closes unless that overlap is with
		// EditorGUIRadial itself, so touches on the menu keep it open.
		bool closeMenu = inputManager.IsTouchOverlappingWithSomething (touchPosition);

		if (closeMenu) {
			closeMenu = !inputManager.IsTouchOverlappingWithSelf (touchPosition, EditorGUIRadial);
		}

		if (closeMenu) {
			CloseRadialMenu ();
		}
	}

	void OnTap (Vector3 touchPosition)
	{
		if (typeOfEditorMenu != TypeOfGUI.RadialMenu) {
			return;
		}

		if (!gameObject.activeInHierarchy) {
			return;
		}

		Transform overlappingReferenceStart = (radialMenuOpen) ? EditorGUIRadial : transform;

		// An open menu closes on a tap that overlaps nothing. A closed menu opens on such a tap,
		// at the tap's x and y but with the editor's own z.
		if (radialMenuOpen) {
			if (!inputManager.IsTouchOverlappingWithSomething (touchPosition)) {
				CloseRadialMenu ();
			}
		} else {
			if (!inputManager.IsTouchOverlappingWithSomething (touchPosition)) {
				OpenRadialMenu (new Vector3 (touchPosition.x, touchPosition.y, transform.position.z));
			}
		} 
	}

	public void OpenRadialMenu (Vector3 touchPosition)
	{
		if (radialMenuOpen) {
			return;
		}

		radialMenuOpen = true;

		// The spawn point is set from the raw tap before the menu is clamped. Objects therefore
		// appear where the user tapped even when the menu is shifted to stay on screen.
		RadialMenu radial = EditorGUIRadial.GetComponent<RadialMenu> ();

		radial.SetPositionToInstantiateObject (touchPosition);
	
		touchPosition = TweakPositionToMakeRadialFitScreenBoundaries (touchPosition, radial.radiusOfVisualRadialMenu);

		EditorGUIRadial.position = touchPosition;
		EditorGUIRadial.gameObject.SetActive (true);

		EditorGUIRadial.GetComponent<UIPlayTween> ().Play (true);
	}

	/// <summary>
	/// Moves the menu centre so a circle of the given radius stays inside the main camera's view,
	/// keeping z. For example, with the right edge at x 10 and radius 2, a centre at x 9 moves to
	/// 8. If the view is smaller than the diameter, the left and bottom checks run last and win.
	/// </summary>
	public Vector3 TweakPositionToMakeRadialFitScreenBoundaries (Vector3 positionToPlaceRadialMenu, float radiusOfVisualRadialMenu)
	{
		// Viewport (1,1) and (0,0) are the top-right and bottom-left screen corners, converted to
		// world space; only their x and y are used.
		Vector2 upperRight = (Vector2)Camera.main.ViewportToWorldPoint (new Vector3 (1.0f, 1.0f, 0.0f));
		Vector2 bottomLeft = (Vector2)Camera.main.ViewportToWorldPoint (new Vector3 (0.0f, 0.0f, 0.0f));

		if (positionToPlaceRadialMenu.x + radiusOfVisualRadialMenu > upperRight.x) {
			positionToPlaceRadialMenu.Set (upperRight.x - radiusOfVisualRadialMenu, positionToPlaceRadialMenu.y, positionToPlaceRadialMenu.z);
		}

		if (positionToPlaceRadialMenu.x - radiusOfVisualRadialMenu < bottomLeft.x) {
			positionToPlaceRadialMenu.Set (bottomLeft.x + radiusOfVisualRadialMenu, positionToPlaceRadialMenu.y, positionToPlaceRadialMenu.z);
		}

		if (positionToPlaceRadialMenu.y + radiusOfVisualRadialMenu > upperRight.y) {
			positionToPlaceRadialMenu.Set (positionToPlaceRadialMenu.x, upperRight.y - radiusOfVisualRadialMenu, positionToPlaceRadialMenu.z);
		}

		if (positionToPlaceRadialMenu.y - radiusOfVisualRadialMenu < bottomLeft.y) {
			positionToPlaceRadialMenu.Set (positionToPlaceRadialMenu.x, bottomLeft.y + radiusOfVisualRadialMenu, positionToPlaceRadialMenu.z);
		}

		return positionToPlaceRadialMenu;
	}

	public void CloseRadialMenu ()
	{
		if (!radialMenuOpen) {
			return;
		}

		radialMenuOpen = false;

		EditorGUIRadial.GetComponent<UIPlayTween> ().Play (false);
	}

	/// <summary>
	/// Disable undoes the GUI part of this, but neither method switches the game mode back.
	/// </summary>
	public void Enable ()
	{
		isEnabled = true;
		MainReferences.GameModeSelector.ActivateMode (GameModeSelector.MODE.EDIT);
		EditorGUIShared.gameObject.SetActive (true);

		if (typeOfEditorMenu == TypeOfGUI.VerticalTab) {
			EditorGUITab.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Unity calls this on each activation. Unless skipNextAutoReload is set, Reset clears the
	/// whole scene, terrains included, and then the level is rebuilt from levelIdentifier.
	/// ReloadCurrentEditingLevel on its own leaves terrains in place.
	/// </summary>
	void OnEnable ()
	{
		if(OnEnabled != null) {
			OnEnabled.Invoke();
		}

		if (!isEnabled) {
			Enable ();
		}

		if (!skipNextAutoReload) {
			Reset();
			ReloadCurrentEditingLevel ();
		}

		skipNextAutoReload = false;
	}

	public void Disable ()
	{
		isEnabled = false;
		EditorGUIShared.gameObject.SetActive (false);

		if (typeOfEditorMenu == TypeOfGUI.VerticalTab) {
			EditorGUITab.gameObject.SetActive (false);
		}
	}

	void OnDisable ()
	{
		// While the application quits, the early return skips Disable and Reset, so no GUI or
		// scene objects are touched during shutdown.
		if (MainReferences.GameQuit) {
			return;
		}

		Disable ();
		Reset ();
	}

	public void Reset ()
	{
		ResetInteractablesAndTerrains ();

		// The cannon goes back to (0, 0) and the kicker to (-5, 0); both keep their current z.
		cannon.transform.position = new Vector3 (0.0f, 0.0f, cannon.transform.position.z);
		kicker.transform.position = new Vector3 (-5.0f, 0.0f, kicker.transform.position.z);
	}

	public void SaveLevelToPlaytest ()
	{
		// Rebuilds currentLevelData from the scene before handing it to the local-save handler.
		CreateLevelDataObject ();

		if (OnLevelSaveLocally != null) {
			OnLevelSaveLocally.Invoke (currentLevelData);
		}
	}

	public void SaveAndPlayTestLevelNow ()
	{
		// The save notification fires before the presentation layer starts the playtest, and both
		// get the same freshly built data.
		SaveAndUploadLevel ();

		MainReferences.PresentationLayer.OnUserPlaytestingOwnLevel (currentLevelData);
	}

	public void SaveAndUploadLevel ()
	{
		CreateLevelDataObject ();
		NotifyLevelSave (currentLevelData);
	}

	/// <summary>
	/// Unlike SaveAndUploadLevel, the data is stored and sent as given, without reading the scene.
	/// The parameter shadows the field, hence the explicit this.
	/// </summary>
	public void SaveAndUploadLevelWithData (LevelData currentLevelData)
	{
		this.currentLevelData = currentLevelData;
		NotifyLevelSave (this.currentLevelData);
	}

	void NotifyLevelSave (LevelData levelData)
	{
		if (OnLevelSave != null) {
			OnLevelSave.Invoke (levelData);
		}
	}

	GameObject LoadedInstanceWithIdentifier (string identifier)
	{
		// The Dictionary indexer throws KeyNotFoundException when no earlier load step registered
		// the identifier.
		return loadedInstanceTable [identifier];
	}

	public void LoadLevel ()
	{
		// Every step before LoadLinksData registers its objects in loadedInstanceTable, and the
		// links step needs both ends of each rope already there.
		loadedInstanceTable.Clear ();
		LoadCannonData ();
		LoadKickerData ();
		LoadBalloonData ();
		LoadTerrainData ();
		LoadInteractablesData ();
		LoadLinksData ();
	}

	/// <summary>
	/// The cannon is a persistent scene object, so it is moved rather than instantiated, and only
	/// its x and y come from the data.
	/// </summary>
	void LoadCannonData ()
	{
		cannon.transform.position = new Vector3 (currentLevelData.cannonData.positionData.X, currentLevelData.cannonData.positionData.Y, cannon.transform.position.z);
		cannon.GetComponentInChildren<CannonForceController> ().SetForce (new Vector2 (currentLevelData.cannonData.shotForceData.X, currentLevelData.cannonData.shotForceData.Y));
		// After setting the force, the stored Y is overwritten with the Y the controller reports,
		// so the data matches what the controller kept.
		currentLevelData.cannonData.shotForceData.Y = cannon.GetComponentInChildren<CannonForceController> ().currentForce.y;
		loadedInstanceTable [currentLevelData.cannonData.identifier] = cannon;
	}

	void LoadKickerData ()
	{
		kicker.transform.position = new Vector3 (currentLevelData.kickerData.positionData.X, currentLevelData.kickerData.positionData.Y, kicker.transform.position.z);
		loadedInstanceTable [currentLevelData.kickerData.identifier] = kicker;
	}

	void LoadBalloonData ()
	{
		foreach (BalloonData balloonData in currentLevelData.balloonsData) {
			// Each balloon is a new instance at z 0 under balloonsContainer. It is registered
			// under its saved identifier so ropes can attach to it.
			GameObject balloon = (GameObject)Instantiate (
				             MainReferences.PrefabReferences.Editor_Balloon,
				             new Vector3 (balloonData.positionData.X, balloonData.positionData.Y, 0f),
				             Quaternion.identity
			             );
			balloon.transform.SetParent (balloonsContainer);
			loadedInstanceTable [balloonData.identifier] = balloon;
			LoadDecorationData (balloonData, balloon);
		}
	}

	void LoadTerrainData ()
	{
		foreach (TerrainData terrainData in currentLevelData.terrainData) {
			GameObject newTerrain = (GameObject)Instantiate (MainReferences.PrefabReferences.Editor_Terrain, Vector3.zero, Quaternion.identity); // the vertices are in world space
			newTerrain.transform.SetParent (uiTerrainsContainer);
			newTerrain.transform.localScale = new Vector3 (terrainData.scaleData.X, terrainData.scaleData.Y, 1f);

			Ferr2D_TerrainView terrainView = newTerrain.GetComponent<Ferr2D_TerrainView> ();
			EditorComponentTerrain terrainEditor = newTerrain.GetComponent<EditorComponentTerrain> ();

			// The editor component and the view both get terrainsContainer. The view's Init then
			// builds the terrain from the saved vertices in EDIT mode, and its ferr2dTerrainView
			// is handed to the editor afterwards.
			terrainEditor.terrainView = terrainView;
			terrainEditor.terrainsContainer = terrainsContainer;
			terrainView.terrainViewContainer = terrainsContainer;

			terrainView.Init (terrainData.vertices, GameModeSelector.MODE.EDIT);
			terrainEditor.terrainObject = terrainView.ferr2dTerrainView;
			// Decoration goes onto the first child of the built terrain, while SaveTerrainData
			// reads it from the collider's transform.
			LoadDecorationData (terrainData, terrainView.terrain.transform.GetChild (0).gameObject);
		}
	}

	/// <summary>
	/// NOT_DECORABLE marks data saved from objects without a Decorable, so the component is looked
	/// up only for other indices.
	/// </summary>
	void LoadDecorationData (ComponentData interactableData, GameObject interactable)
	{
		int index = interactableData.decorationData.activeDecalIndex;

		if (index != DecorationData.NOT_DECORABLE) {
			Decorable decorable = interactable.GetComponent<Decorable> ();
			decorable.LoadDecoration (index);
		}
	}

	void LoadInteractablesData ()
	{
		foreach (InteractableData interactableData in currentLevelData.interactablesData) {
			INTERACTABLE_TYPE type = Interactable.TypeFromName (interactableData.type);
			GameObject newInteractable = (GameObject)Instantiate (
				                             Interactable.EditorPrefabForType (type),
				                             new Vector3 (interactableData.positionData.X, interactableData.positionData.Y, 0f),
				                             Quaternion.identity
			                             );
			// Rotation is reset, then only the saved z angle in degrees is applied, matching the
			// single eulerAngles.z that saving stores.
			Vector3 rotation = new Vector3 (0f, 0f, interactableData.rotationData.Z);
			newInteractable.transform.rotation = Quaternion.EulerAngles (Vector3.zero);
			newInteractable.transform.Rotate (rotation);
			newInteractable.transform.SetParent (interactablesContainer);

			LoadDecorationData (interactableData, newInteractable);
			LoadStateData (newInteractable, interactableData);
			// Registered under the identifier read from the data, for LoadLinksData to find.
			loadedInstanceTable [interactableData.identifier] = newInteractable;
		}
	}

	void LoadStateData (GameObject interactable, InteractableData interactableData)
	{
		// NONE is the value SaveStateData writes for objects without an FSM, so no transition is
		// attempted for them.
		if (interactableData.state != "NONE") {
			interactable.GetComponent<FSM> ().TransitionTo (interactableData.state);
		}
	}

	void LoadLinksData ()
	{
		foreach (LinkData linkData in currentLevelData.linksData) {
			// Each rope is created at the origin under uiRopesContainer and then connected between
			// two already loaded objects at the saved world anchor points.
			GameObject newLink = (GameObject)Instantiate (MainReferences.PrefabReferences.Editor_Rope, Vector3.zero, Quaternion.identity);
			newLink.transform.SetParent (uiRopesContainer);
			newLink.transform.localScale = new Vector3 (1f, 1f, 1f);

			GameObject fromInteractable = LoadedInstanceWithIdentifier (linkData.fromIdentifier);
			GameObject toInteractable = LoadedInstanceWithIdentifier (linkData.toIdentifier);

			RopeEditorConnector rope = newLink.GetComponent<RopeEditorConnector> ();
			rope.Connect (fromInteractable, linkData.fromPosition.Vector3 (), toInteractable, linkData.toPosition.Vector3 ());

			// The type string is compared with the LINK_TYPE name that SaveLinksData writes; any
			// other value stays a plain rope.
			if (linkData.type == LINK_TYPE.WIRE.ToString ()) {
				rope.EnableWire ();
			}
		}
	}

	/// <summary>
	/// Builds the level data from the scene. Existing data is replaced by a LevelData constructed
	/// from it and keeps its identifier. With no data, a new one gets the fixed identifier
	/// FO_LV_NEW_LEVEL and a creation date. Metadata then gets the developer name from PlayerPrefs
	/// (default V), a year-first modification timestamp and the current user id, and every object
	/// list is rebuilt from the containers.
	/// </summary>
	void CreateLevelDataObject ()
	{
		string prevIdentifier = string.Empty;
		bool currentLevelExists = false;

		if (currentLevelData != null) {
			LevelData newLevelData = new LevelData (currentLevelData);
			currentLevelData = newLevelData;
			prevIdentifier = currentLevelData.identifier;

			C91Debug.Log ("Currente level data found for levle with " + prevIdentifier);
			currentLevelExists = true;

		} else {
			currentLevelData = new LevelData ();
			currentLevelData.informationData.creationDate = System.DateTime.Now.ToString ();
			currentLevelData.identifier = "FO_LV_NEW_LEVEL";
			prevIdentifier = currentLevelData.identifier;

			C91Debug.Log ("Created new level data ");
		}

		// LEVEL IDENTIFIER
		C91Debug.Log ("Final identifier " + prevIdentifier);
		currentLevelData.identifier = prevIdentifier;

		// LEVEL CREATOR AND PUBLISHER
		currentLevelData.informationData.creatorName = PlayerPrefs.GetString (PlayerPrefsStrings.DeveloperName, "V");

		currentLevelData.informationData.modificationDate = System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss");
		currentLevelData.informationData.creatorIdentifier = MainReferences.PresentationLayer.services.playerData.userId;

		// INTERACTABLES
		SaveCannonData ();
		SaveKickerData ();
		SaveBalloonsData ();
		SaveTerrainData ();
		SaveInteractablesData ();
		SaveLinksData ();

		currentLevelData.informationData.scoreData.optimalBallShots = 2;
		currentLevelData.informationData.scoreData.optimalCompletionTime = 57;
	}

	void SaveCannonData ()
	{
		// A fresh CannonData is built on each save. Its identifier is the cannon GameObject's
		// instance ID, and Unity instance IDs are not stable across sessions.
		currentLevelData.cannonData = new CannonData ();
		currentLevelData.cannonData.identifier = cannon.GetInstanceID ().ToString ();
		currentLevelData.cannonData.positionData.X = cannon.transform.position.x;
		currentLevelData.cannonData.positionData.Y = cannon.transform.position.y;
		currentLevelData.cannonData.shotForceData.X = cannon.GetComponentInChildren<CannonForceController> ().currentForce.x;
		currentLevelData.cannonData.shotForceData.Y = cannon.GetComponentInChildren<CannonForceController> ().currentForce.y;
	}

	void SaveKickerData ()
	{
		currentLevelData.kickerData = new KickerData ();
		currentLevelData.kickerData.identifier = kicker.GetInstanceID ().ToString ();
		currentLevelData.kickerData.positionData.X = kicker.transform.position.x;
		currentLevelData.kickerData.positionData.Y = kicker.transform.position.y;
	}

	void SaveBalloonsData ()
	{
		// The list is replaced rather than edited, so it always reflects balloonsContainer's
		// current children.
		currentLevelData.balloonsData = new List<BalloonData> ();

		foreach (Transform balloonEditorComponenet in balloonsContainer) {
			BalloonData newBalloonData = new BalloonData ();
			// The Transform's instance ID is used so that a rope anchored to this transform saves
			// the same identifier in SaveLinksData.
			newBalloonData.identifier = balloonEditorComponenet.GetInstanceID ().ToString ();
			newBalloonData.positionData.X = balloonEditorComponenet.position.x;
			newBalloonData.positionData.Y = balloonEditorComponenet.position.y;
			newBalloonData.rotationData.Z = balloonEditorComponenet.rotation.eulerAngles.z;
			currentLevelData.balloonsData.Add (newBalloonData);
			SaveDecorableData (balloonEditorComponenet, newBalloonData);
		}
	}

	void SaveTerrainData ()
	{
		currentLevelData.terrainData = new List<TerrainData> ();

		foreach (Transform terrainEditorComponent in uiTerrainsContainer) {
			TerrainData newTerrainData = new TerrainData ();
			newTerrainData.identifier = terrainEditorComponent.GetInstanceID ().ToString ();
			newTerrainData.positionData.X = terrainEditorComponent.position.x;
			newTerrainData.positionData.Y = terrainEditorComponent.position.y;
			newTerrainData.rotationData.Z = terrainEditorComponent.rotation.eulerAngles.z;
			newTerrainData.scaleData.X = terrainEditorComponent.localScale.x;
			newTerrainData.scaleData.Y = terrainEditorComponent.localScale.y;
			// Vertices come from the terrain collider's points, copied into a list for
			// VerticesData.VerticesFromList.
			newTerrainData.vertices = VerticesData.VerticesFromList (new List<Vector2> (terrainEditorComponent.GetComponent<EditorComponentTerrain> ().terrainView.collider.points));
			SaveDecorableData (terrainEditorComponent.GetComponent<EditorComponentTerrain> ().terrainView.collider.transform, newTerrainData);
			currentLevelData.terrainData.Add (newTerrainData);
		}
	}

	void SaveInteractablesData ()
	{
		currentLevelData.interactablesData = new List<InteractableData> ();

		foreach (Transform interactableEditorComponent in interactablesContainer) {
			InteractableData interactableData = new InteractableData ();
			EditorComponent editorComponent = interactableEditorComponent.GetComponent<EditorComponent> ();
			EditorPositionValidator editorValidator = interactableEditorComponent.GetComponent<EditorPositionValidator> ();

			// The identifier is the EditorComponent's Transform instance ID, and the type is
			// stored as the name that Interactable.TypeFromName reads back on load.
			SavePositionAndIdentifierData (interactableData, editorComponent);
			SavePositionAndRotationData (interactableEditorComponent, interactableData);
			SaveDecorableData (interactableEditorComponent, interactableData);
			SaveStateData (interactableEditorComponent, interactableData);

			// Objects without a position validator are kept. Those whose validator reports an
			// invalid position are left out of the data and sent a Destroy message.
			if (editorValidator == null || editorValidator.IsPositionValid ()) {
				currentLevelData.interactablesData.Add (interactableData);
			} else {
				interactableEditorComponent.gameObject.SendMessage ("Destroy");
			}

			C91Debug.Log ("Added interactable " + interactableData.type + " with id " + interactableData.identifier);
		}
	}

	void SavePositionAndIdentifierData (InteractableData interactableData, EditorComponent editorComponent)
	{
		interactableData.identifier = editorComponent.transform.GetInstanceID ().ToString ();
		interactableData.type = Interactable.NameFromType (editorComponent.interactableType);
	}

	void SavePositionAndRotationData (Transform editorComponent, InteractableData interactableData)
	{
		interactableData.positionData.X = editorComponent.position.x;
		interactableData.positionData.Y = editorComponent.position.y;
		interactableData.rotationData.Z = editorComponent.rotation.eulerAngles.z;
	}

	void SaveDecorableData (Transform editorComponent, ComponentData interactableData)
	{
		Decorable decorable = editorComponent.GetComponent<Decorable> ();

		if (decorable != null) {
			interactableData.decorationData.activeDecalIndex = decorable.activeDecorationIndex;
		} else {
			interactableData.decorationData.activeDecalIndex = DecorationData.NOT_DECORABLE;
		}
	}

	void SaveStateData (Transform editorComponent, InteractableData interactableData)
	{
		FSM interactableFSM = editorComponent.GetComponent<FSM> ();
		string state = "NONE";

		if (interactableFSM != null) {
			state = interactableFSM.currentState;
		}

		interactableData.state = state;
	}

	void SaveLinksData ()
	{
		// The list is cleared in place rather than replaced, so linksData must be non-null here.
		currentLevelData.linksData.Clear ();

		foreach (Transform linkEditorComponent in uiRopesContainer) {
			RopeEditorConnector editorRope = linkEditorComponent.GetComponent<RopeEditorConnector> ();

			// A rope with either end unattached is removed from the scene and left out of the
			// data; Unity's Destroy takes effect at the end of the frame.
			if (editorRope.tail.anchored == null || editorRope.tip.anchored == null) {
				Destroy (linkEditorComponent.gameObject);
				continue;
			}

			LinkData newLinkData = new LinkData ();

			// A link is a WIRE only when both ends are tagged Conductor; any other pairing is a
			// ROPE.
			if (editorRope.tail.anchored.tag == "Conductor" && editorRope.tip.anchored.tag == "Conductor") {
				newLinkData.type = LINK_TYPE.WIRE.ToString ();
			} else {
				newLinkData.type = LINK_TYPE.ROPE.ToString ();
			}

			// Endpoints are stored as the anchored objects' Transform instance IDs plus the world
			// positions of the rope's tail and tip, which LoadLinksData passes back to Connect.
			newLinkData.fromIdentifier = editorRope.tail.anchored.transform.GetInstanceID ().ToString ();
			newLinkData.fromPosition.X = editorRope.tail.transform.position.x;
			newLinkData.fromPosition.Y = editorRope.tail.transform.position.y;
			newLinkData.toIdentifier = editorRope.tip.anchored.transform.GetInstanceID ().ToString ();
			newLinkData.toPosition.X = editorRope.tip.transform.position.x;
			newLinkData.toPosition.Y = editorRope.tip.transform.position.y;

			currentLevelData.linksData.Add (newLinkData);
		}
	}

	/// <summary>
	/// Picks the data for levelIdentifier and rebuilds the scene from it. NEW_GAME creates empty
	/// data with a placeholder identifier and loads nothing. NEW_PLAYER copies the presentation
	/// layer's empty level, marks it user made and loads it. DEMO_LEVEL uses the player's level
	/// data object itself, and anything else comes from RequestLevelData. A null result loads
	/// nothing, and only interactables are cleared here, not terrains.
	/// </summary>
	public void ReloadCurrentEditingLevel ()
	{
		ResetInteractables ();

		bool newLevel = false;

		C91Debug.Log ("level index called: " + levelIdentifier);

		if (levelIdentifier == "NEW_GAME") {
			C91Debug.Log ("new game level");
			currentLevelData = new LevelData ();
			currentLevelData.identifier = "GAME_LEVEL_XXXXXXXXXX";
			newLevel = true;
		} else if (levelIdentifier == "NEW_PLAYER") {
			C91Debug.Log ("new player level");
			currentLevelData = new LevelData (MainReferences.PresentationLayer.myCircuses.emptyLevel);
			currentLevelData.informationData.isUserMade = true;
			currentLevelData.identifier = "PLAYER_LEVEL_XXXXXXXXXX";
			currentLevelData.informationData.creatorIdentifier = MainReferences.PresentationLayer.services.playerData.userId;
			newLevel = false;
		} else if (levelIdentifier == "DEMO_LEVEL") {
			C91Debug.Log ("demo level");
			currentLevelData = MainReferences.PresentationLayer.player.levelData;
		} else {
			C91Debug.Log ("Load data");
			currentLevelData = RequestLevelData (levelIdentifier);
		}

		C91Debug.Log ("EDITOR> currentLevelData.identifier: " + (currentLevelData != null ? currentLevelData.identifier : "null"));

		if (currentLevelData != null && !newLevel) {
			LoadLevel ();
		}
	}

	/// <summary>
	/// Raises OnUserOverrideLevel, then re-sends currentLevelData unchanged without reading the
	/// scene.
	/// </summary>
	public void EditEvent ()
	{
		if (OnUserOverrideLevel != null) {
			OnUserOverrideLevel.Invoke ();
		}
		SaveAndUploadLevelWithData (currentLevelData);
	}

	/// <summary>
	/// If the component is enabled afterwards, the flag stops OnEnable from wiping and reloading
	/// the player's level that this method loads.
	/// </summary>
	public void EditLevelLoadedInPlayer ()
	{
		skipNextAutoReload = true;
		ResetInteractables ();
		LoadLevel (MainReferences.PresentationLayer.player.levelData);
	}

	LevelData RequestLevelData (string levelIdentifier)
	{
		if (OnLevelDataWithIdentifier != null) {
			return OnLevelDataWithIdentifier (levelIdentifier);
		}

		return null;
	}

	/// <summary>
	/// Clears every container except the two terrain ones; ResetInteractablesAndTerrains adds
	/// those.
	/// </summary>
	void ResetInteractables ()
	{
		DestroyChildren (interactablesContainer);
		DestroyChildren (balloonsContainer);
		DestroyChildren (weightsContainer);
		DestroyChildren (waterContainer);
		DestroyChildren (uiRopesContainer);
	}

	void ResetInteractablesAndTerrains ()
	{
		ResetInteractables ();
		DestroyChildren (terrainsContainer);
		DestroyChildren (uiTerrainsContainer);
	}

	void DestroyChildren (Transform father)
	{
		// Children are collected first because destroying them while iterating the transform would
		// change the list being walked. DestroyImmediate empties the container at once, so a
		// following load or save sees no leftovers.
		List<GameObject> children = new List<GameObject> ();

		foreach (Transform child in father) {
			children.Add (child.gameObject);
		}

		children.ForEach (child => DestroyImmediate (child));
	}

	/// <summary>
	/// Unlike ReloadCurrentEditingLevel, this also clears terrains and always asks the delegate,
	/// with no special identifiers.
	/// </summary>
	public void SetupLevel ()
	{
		ResetInteractablesAndTerrains ();

		currentLevelData = RequestLevelData (levelIdentifier);

		if (currentLevelData != null) {
			LoadLevel ();
		}
	}
}
