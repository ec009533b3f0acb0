/*
 * Builds a playable scene from LevelData and tears it down again. Loading moves the scene's
 * existing cannon, kicker and ball, instantiates balloons, terrains and interactables under their
 * containers, and records identifier-to-object pairs so links can attach ropes or wires to the
 * right ends. Play starts separately through Init, which starts the gameplay objects and sends
 * "InitNow" to spawned balloons and interactables. The initialized flag tells TapToPlay whether
 * play has already begun; RestartLevel sets it and schedules Init itself, while the paused
 * variants leave play for a tap to start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class LevelPlayer : MonoBehaviour {
    public delegate void LevelPlayerEvent();
    public LevelPlayerEvent OnEnabled;
    [Header("Gameplay")]
    public Kicker kicker;
    public Cannon cannon;
    public Ball ball;
    [Header("Containers")]
    public Transform terrainsContainer;
    public Transform balloonsContainer;
    public Transform interactablesContainer;
    public Transform linksContainer;
    public Transform weightsContainer;
    public Transform waterContainer;
    public Transform uiRopesContainer;
    public Transform uiTerrainsContainer;
    [Header("References")]
    public RopeCreator ropeCreator;
    public Transform curtains;
    public TapToPlay tapToPlay;
    [Header("Loaded Level Data")]
    public LevelData levelData;
    /// <summary>
    /// TapToPlay reads this and will not re-arm its tap overlay while it is true.
    /// </summary>
    public bool initialized = false;
    bool loadingLevel = false;
    /// <summary>
    /// Maps data identifiers to scene objects for link resolution. Cannon, kicker, balloons and
    /// interactables are entered, terrains are not. A duplicate identifier overwrites the earlier
    /// entry.
    /// </summary>
    Dictionary<string, GameObject> loadedInstanceTable = new Dictionary<string, GameObject>();
    GameObject LoadedInstanceWithIdentifier(string identifier) {
        // The dictionary indexer throws KeyNotFoundException when a link names an identifier that
        // was never loaded.
        return this.loadedInstanceTable[identifier];
    }
    public void Init() {
        this.initialized = true;
        this.kicker.Init();
        this.cannon.Init();
        this.ball.Init();
        // SendMessage uses DontRequireReceiver, so children without an InitNow method are skipped
        // silently.
        this.SendMessageToAllChildren(this.balloonsContainer, "InitNow");
        this.SendMessageToAllChildren(this.interactablesContainer, "InitNow");
    }
    public void LoadLevel(LevelData levelData) {
        this.loadingLevel = true;
        this.CloseCurtains();
        // The table is cleared before loading so identifiers from the previous level cannot
        // resolve to destroyed objects.
        this.loadedInstanceTable.Clear();
        // The reference itself is kept, not a copy, and RestartLevel reloads from it.
        this.levelData = levelData;
        this.LoadLevelInfo();
        this.loadingLevel = false;
    }
    public void LoadLevelPaused(LevelData levelData) {
        this.initialized = false;
        // Resets gameplay objects and clears spawned children before loading. Init is not called,
        // so play waits for TapToPlay.
        this.Reset();
        this.ClearAll();
        this.LoadLevel(levelData);
    }
    public void Reset() {
        this.kicker.Reset();
        this.cannon.Reset();
        this.ball.Reset();
        // The ball goes back to the cannon's x and y while keeping its own z, and its velocity is
        // zeroed.
        this.ball.transform.position = new Vector3(this.cannon.transform.position.x, this.cannon.transform.position.y, this.ball.transform.position.z);
        this.ball.rbd.velocity = Vector2.zero;
    }
    void LoadLevelInfo() {
        // The referee is restarted before anything is cleared or spawned.
        MainReferences.GameReferee.RestartGame();
        ClearAll();
        // The cannon must be placed first because the ball is positioned at the cannon's new
        // location on the next line.
        LoadCannonData(levelData);
        this.ball.transform.position = new Vector3(this.cannon.transform.position.x, this.cannon.transform.position.y, this.ball.transform.position.z);
        this.ball.rbd.velocity = Vector2.zero;
        LoadKickerData(levelData);
        LoadBalloonsData(levelData);
        LoadTerrainsData(levelData);
        LoadInteractablesData(levelData);
        // Links come last because they look up both ends in the table filled by the cannon,
        // kicker, balloon and interactable loaders.
        LoadLinksData(levelData);
    }
    void CloseCurtains() {
        if(curtains == null) {
            return;
        }
        // Turning the curtains off and then on fires their OnDisable and OnEnable again even when
        // they were already active.
        curtains.gameObject.SetActive(false);
        curtains.gameObject.SetActive(true);
    }
    void OnEnable() {
        if(OnEnabled != null) {
            this.OnEnabled();
        }
    }
    void OnDisable() { 
        // Disabling the player clears the flag and removes spawned objects, so re-enabling needs a
        // fresh load.
        this.initialized = false;
        ClearAll();
    }
    void SendMessageToAllChildren(Transform target, string message) {
        foreach (Transform child in target) {
            child.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
    public void RestartLevel() {
        ClearAll();
        LoadLevel(levelData);
        // The flag is set right away, before the delayed Init, so
        // TapToPlay.SetInWaitingForTapState returns early during the 0.4 second wait.
        this.initialized = true;
        DisableTapToPlay();
        StartCoroutine(DelayedInit());
    }
    void DisableTapToPlay() {
        tapToPlay.DisableColliderAndVisualObject();
    }
    IEnumerator DelayedInit() {
        yield return new WaitForSeconds(.4f);
        Init();
    }
    public void RestartLevelPaused() {
        // Unlike RestartLevel, this neither calls Init nor changes initialized.
        ClearAll();
        LoadLevel(levelData);
    }
    void ClearAll() {
        // Only these five containers are emptied; terrainsContainer, linksContainer and
        // waterContainer keep their children.
        DestroyChildren(uiTerrainsContainer);
        DestroyChildren(balloonsContainer);
        DestroyChildren(weightsContainer);
        DestroyChildren(interactablesContainer);
        DestroyChildren(uiRopesContainer);
    }
    void LoadCannonData(LevelData levelData) {
        // Only x and y come from the data; the cannon keeps its scene z.
        cannon.transform.position = new Vector3(levelData.cannonData.positionData.X, levelData.cannonData.positionData.Y, cannon.transform.position.z);
        // The force is assigned before AdjustRotation is called.
        cannon.GetComponent<Cannon>().force = new Vector2(levelData.cannonData.shotForceData.X, levelData.cannonData.shotForceData.Y);
        cannon.GetComponent<Cannon>().AdjustRotation();
        this.loadedInstanceTable[levelData.cannonData.identifier] = cannon.gameObject;
    }
    void LoadKickerData(LevelData levelData) {
        // The kicker's z is forced to 0, unlike the cannon's, and its axis is moved to the same x
        // and y.
        kicker.transform.position = new Vector3(levelData.kickerData.positionData.X, levelData.kickerData.positionData.Y, 0);
        kicker.axis.position = new Vector3(kicker.transform.position.x, kicker.transform.position.y, 0);
        this.loadedInstanceTable[levelData.kickerData.identifier] = kicker.gameObject;
    }
    void LoadBalloonsData(LevelData levelData) {
        foreach(BalloonData balloonData in levelData.balloonsData) {
            // The prefab's first child is expected to carry the Balloon component; it is set to
            // local z -1.05 and tagged with the data identifier.
            GameObject balloonSeed = (GameObject)Instantiate(MainReferences.PrefabReferences.balloon, new Vector3(balloonData.positionData.X, balloonData.positionData.Y, 0), Quaternion.identity, balloonsContainer);
            balloonSeed.transform.GetChild(0).localPosition = new Vector3(0, 0, -1.05f);
            balloonSeed.transform.GetChild(0).GetComponent<Balloon>().storedInstanceId = balloonData.identifier;
            LoadDecorationData(balloonData, balloonSeed.transform.GetChild(0).gameObject);
            // The table stores the spawned root, not the child. InitializeDelegatesForRopeDeletion
            // therefore finds the Balloon with GetComponentInChildren.
            this.loadedInstanceTable[balloonData.identifier] = balloonSeed;
        }
    }
    void LoadTerrainsData(LevelData levelData) {
        foreach(TerrainData terrainData in levelData.terrainData) {
            GameObject levelTerrain = (GameObject)GameObject.Instantiate(MainReferences.PrefabReferences.terrainView, new Vector3(terrainData.positionData.X, terrainData.positionData.Y, 0), Quaternion.identity, uiTerrainsContainer);
            // Scale is applied before the terrain view is built from the saved vertices in PLAY
            // mode.
            levelTerrain.transform.localScale = new Vector3(terrainData.scaleData.X, terrainData.scaleData.Y, 1);
            Ferr2D_TerrainView  ferr2dTerrainView = levelTerrain.GetComponent<Ferr2D_TerrainView>();
            ferr2dTerrainView.terrainViewContainer = terrainsContainer;
            ferr2dTerrainView.Init(terrainData.vertices, GameModeSelector.MODE.PLAY);
            // The collider on the view's first child is made solid rather than a trigger, so the
            // ball collides with the terrain during play.
            ferr2dTerrainView.ferr2dTerrainView.transform.GetChild(0).GetComponent<Collider2D>().isTrigger = false;
            LoadDecorationData(terrainData, ferr2dTerrainView.ferr2dTerrainView.transform.GetChild(0).gameObject);
         }
    }
    void LoadInteractablesData(LevelData levelData) {
        foreach(InteractableData interactableData in levelData.interactablesData) {
            // The stored type name is mapped to an enum value, which then picks the prefab to
            // spawn.
            INTERACTABLE_TYPE type = Interactable.TypeFromName(interactableData.type);
            GameObject interactableClone = Instantiate(Interactable.PrefabForType(type), new Vector3(interactableData.positionData.X, interactableData.positionData.Y, 0), Quaternion.identity, interactablesContainer);
            // The object spawns unrotated and is then turned by the stored z angle in degrees.
            interactableClone.transform.Rotate(new Vector3(0, 0, interactableData.rotationData.Z));
            LoadDecorationData(interactableData, interactableClone);
            // The state is applied after decoration, once the clone is fully placed.
            LoadStateData(interactableClone, interactableData);
            this.loadedInstanceTable[interactableData.identifier] = interactableClone;
        }
    }
    void LoadDecorationData(ComponentData interactableData, GameObject interactable) {
        int decoIndex = interactableData.decorationData.activeDecalIndex;
        // Any index other than -1 requires a Decorable component on the object; without one,
        // GetComponent returns null and the call fails.
        if(decoIndex != DecorationData.NOT_DECORABLE) {
            Decorable decorable = interactable.GetComponent<Decorable>();
            decorable.LoadDecoration(decoIndex);
        }
    }
    void LoadStateData(GameObject interactable, InteractableData interactableData) {
        if(interactableData.state != "NONE") {
            interactable.GetComponent<FSM>().TransitionTo(interactableData.state);
        }
    }
    void LoadLinksData(LevelData levelData) {
        foreach (LinkData linkData in levelData.linksData) {
            GameObject fromInstance = LoadedInstanceWithIdentifier(linkData.fromIdentifier);
            GameObject toInstance = LoadedInstanceWithIdentifier(linkData.toIdentifier);
            if (linkData.type == "ROPE") {
                // Both ends are passed with their stored offsets, and the new rope or wire is
                // parented under linksContainer.
                ropeCreator.CreateRope(fromInstance, linkData.fromPosition.Vector3(), toInstance, linkData.toPosition.Vector3(), linksContainer.gameObject);
            } else { 
                ropeCreator.CreateWire(fromInstance, linkData.fromPosition.Vector3(), toInstance, linkData.toPosition.Vector3(), linksContainer.gameObject);
            }
            // This relies on GetLastRopeCreated returning the link made just above, so nothing
            // else may create a rope between the two calls.
            InitializeDelegatesForRopeDeletion(fromInstance, toInstance, ropeCreator.GetLastRopeCreated());
        }
    }
        
    void InitializeDelegatesForRopeDeletion(GameObject tail, GameObject tip, GameObject ropeObject) {
        // Balloons are searched in children including inactive ones, because the table holds the
        // balloon's root. Interactables are read only from the root object. An end with neither
        // component, such as the cannon or kicker, registers nothing.
        Balloon tailBalloon = tail.GetComponentInChildren<Balloon>(true);
        Balloon tipBalloon = tip.GetComponentInChildren<Balloon>(true);
        Interactable tailInteractable = tail.GetComponent<Interactable>();
        Interactable tipInteractable = tip.GetComponent<Interactable>();
        if(tailBalloon != null) {
            tailBalloon.ropeAttachedObjects.Add(ropeObject);
        }
        if(tipBalloon != null) {
            tipBalloon.ropeAttachedObjects.Add(ropeObject);
        }
        if(tailInteractable != null ) {
            tailInteractable.ropeAttachedObjects.Add(ropeObject);
        }
        if(tipInteractable != null) {
            tipInteractable.ropeAttachedObjects.Add(ropeObject);
        }
    }

    void DestroyChildren(Transform father) {
        // Children are collected first and destroyed afterwards, because DestroyImmediate would
        // change the child list during iteration.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in father) {
            children.Add(child.gameObject);
        }
        if(Application.isPlaying) {
            // Destroy is deferred and allowed only in play mode; outside play mode
            // DestroyImmediate removes the objects at once.
            children.ForEach(child => Destroy(child));
        } else {
            children.ForEach(child => DestroyImmediate(child));
        }
    }
}
