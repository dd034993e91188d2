/*
 * Manages play in the arena scene through a static Instance. On Awake, if no local player exists,
 * it shows a random spectator camera, waits, and then creates the player over Photon using the
 * prefab named in GameOptions.SelectedVehicle. It handles leaving the room online or offline,
 * loads the selected level when this client is the master, and finds spawn poses. AIMovement also
 * uses it for respawn positions. Orientation is a plain pair of position and rotation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Photon.PunBehaviour
{
    public static GameManager Instance;
    public GameObject[] spectatorCameras;
    public Transform[] spawnPoints;
    private GameObject activeCamera;
    public int countDownTime;
    private GameObject player;
    public Vector3 minpos;
    public Vector3 maxpos;
    public string layername;
    private int layerNumber;
    private Orientation spawnOrientation;
    private Ray ray = new Ray();

    void Awake()
    {
        // The first instance wins and any other GameManager object is destroyed.
        if(Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        layerNumber = LayerMask.NameToLayer(layername);

        if(activeCamera != null)
        {
            activeCamera.SetActive(false);
        }
        
        // The first spawn waits 3 seconds, and only if this client has no local player yet.
        if(PlayerNetworkMover.localPlayerInstance == null)
        {
            StartSpawningProcess(3f);
        }

    }

    public void StartSpawningProcess(float respawnTime)
    {
        StartCoroutine("SpawnPlayer", respawnTime);
    }

    /// <summary>
    /// A randomly chosen spectator camera stays active during the wait and is turned off just
    /// before the player is created.
    /// </summary>
    private IEnumerator SpawnPlayer(float respawnTime)
    {
        activeCamera = spectatorCameras[Random.Range(0, spectatorCameras.Length)];
        activeCamera.SetActive(true);
        yield return new WaitForSeconds(respawnTime);
        activeCamera.SetActive(false);
        activeCamera = null;
        spawnOrientation = FindPosition();
        
        player = PhotonNetwork.Instantiate(GameOptions.SelectedVehicle, spawnOrientation.position, spawnOrientation.rotation, 0);
        
    }

    public override void OnLeftRoom()
    {
        // Photon calls this after leaving a room, so the online path of LeaveRoom reaches the main
        // menu here, while the offline path loads it directly.
        SceneManager.LoadScene("MainMenu");
    }

    public void LeaveRoom()
    {
        if(!PhotonNetwork.offlineMode)
        {
            if(player != null)
            PhotonNetwork.Destroy(player);

            PhotonNetwork.LeaveRoom();
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    void LoadArena()
    {
        // Only the master client loads the level, and any other client just logs an error.
        if(PhotonNetwork.connectedAndReady == true)
        {
            if(PhotonNetwork.isMasterClient == false)
            {
                Debug.LogError("PhotonNetwork : Trying to Load a level but we are not the master Client");
            }
            else
            {
                PhotonNetwork.LoadLevel(GameOptions.SelectedLevel.GetLevelName());
            }
        }
    }

    /// <summary>
    /// Uses a random spawn point and its rotation when any exist. Otherwise it picks random points
    /// inside the box from minpos to maxpos and casts straight down 200 units from each. It repeats
    /// until the first thing hit is on layername's layer, and the rotation stays identity.
    /// </summary>
    public Orientation FindPosition()
    {
        Orientation targ = new Orientation();
        if(spawnPoints != null && spawnPoints.Length > 0)
        {
            Transform tr = spawnPoints[Random.Range(0, spawnPoints.Length)];
            targ.position = tr.position;
            targ.rotation = tr.rotation;
            return targ;
        }
        
        Vector3 origin;
        Vector3 point;
        RaycastHit hit;
        do
        {
            origin = new Vector3(Random.Range(minpos.x, maxpos.x), Random.Range(minpos.y, maxpos.y),Random.Range(minpos.z, maxpos.z));
            point = origin;
            point.y--;
    
            ray.origin = origin;
            ray.direction = point - origin;
            if(Physics.Raycast(ray, out hit, 200f))
            {
                if(hit.collider.gameObject.layer == layerNumber)
                {
                targ.position = hit.point;
                }
            }
        }
        while(hit.collider == null || hit.collider.gameObject.layer != layerNumber);
        
        return targ;
    }
}

/// <summary>
/// The parameterless constructor gives the zero position and no rotation.
/// </summary>
public class Orientation
{
    public Vector3 position;
    public Quaternion rotation;

    public Orientation()
    {
        position = new Vector3();
        rotation = Quaternion.identity;
    }

    public Orientation(Vector3 pos, Quaternion rot)
    {
        position = pos;
        rotation = rot;
    }
}
