/*
 * Sets up a level. It registers a single static instance and syncs the simplified and third-person
 * flags with DataManager. It then gathers scene cameras and spawn points from named children, and
 * spawns or finds the player. Start drives this sequence: StartGame stores a spawn point name in
 * DataManager and SpawnPlayer uses it, so the "SpawnPoints" and "SceneCameras" children must exist
 * before Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {
    [Header("Spawn Settings")]
    [Tooltip("How long it takes for the player to respawn.")]
    public float respawnTime = 3f;
    [Tooltip("Allows you to choose where you would like the player to spawn.")]
    public int spawnPoint = 1;
    [Tooltip("These are all the spawn locations that have been detected in the scene.")]
    List<string> spawnLocations = new List<string>();

    public bool simplified;
    public bool thirdPerson;
    // static field reference to this class for static function calls
    public static GameManager instance;

    // field toggling whether alternative spawning is possible or not
    [Tooltip("This enables the tool below, allowing the choice of where the player spawns and locking them to that spawn point. This must be turned off while attempting a proper playthrough.")]
    public bool enabledAltSpawning;

    [HideInInspector] public List<GameObject> sceneCameras = new List<GameObject>();

    [Header("Object Caching")]
    [SerializeField] private GameObject player;
    [HideInInspector] public GameObject playerInstance;
    [HideInInspector] public GameObject sceneCamera;

    void Awake() {
        // A second GameManager logs an error and does not replace instance.
        if (instance != null) {
            Debug.LogError("More than one GameManager in scene.");
            return;
        } else {
            instance = this;
        }
    }

    void Start() {
        // Only the first manager or menu to run writes its inspector flags into DataManager. After
        // that, the stored values override the inspector ones.
        if (!DataManager.versionReceived) {
            DataManager.simplified = simplified;
            DataManager.thirdPerson = thirdPerson;
            DataManager.versionReceived = true;
        }
        simplified = DataManager.simplified;
        thirdPerson = DataManager.thirdPerson;
        for (int i = 0; i < transform.Find("SceneCameras").childCount; i++) {
            // Each camera is the first child of a "SceneCameras" child. The first camera becomes
            // sceneCamera, so at least one must exist.
            sceneCameras.Add(transform.Find("SceneCameras").GetChild(i).GetChild(0).gameObject);
        }
        sceneCamera = sceneCameras[0];
        DataManager.EnemiesKilled = 0;
        StartGame();
    }

    private void StartGame() {
        SetSceneCameraActive(false);
        for (int i = 0; i < transform.Find("SpawnPoints").childCount; i++) {
            spawnLocations.Add(transform.Find("SpawnPoints").GetChild(i).name);
        }
        DataManager.SpawnLocation = spawnLocations[0];
        if (enabledAltSpawning) {
            // spawnPoint is 1-based: a value of 2 selects the second child of "SpawnPoints".
            // Otherwise the first child is used.
            DataManager.SpawnLocation = spawnLocations[spawnPoint - 1];
        }
        SpawnPlayer();
    }

    public void SpawnPlayer() {
        // An existing object named "Player" is reused instead of spawning a new one. A new
        // instance is renamed to the prefab's name so later lookups by name can match it.
        if (!GameObject.Find("Player")) {
            playerInstance = Instantiate(player, transform.Find("SpawnPoints").Find(DataManager.SpawnLocation).position, transform.Find("SpawnPoints").Find(DataManager.SpawnLocation).rotation);
            playerInstance.name = player.name;
        } else {
            playerInstance = GameObject.Find("Player");
        }
    }

    // public method for use of the likes of a pause menu.
    public void SetSceneCameraActive(bool isActive) {
        // abort condition for if no scene camera is refereced
        if (sceneCamera == null) {
            return;
        }
        sceneCamera.SetActive(isActive);
    }
}
