/*
 * Keeps the player's menu choices in static properties that survive scene changes, such as the
 * vehicle prefab name and level GameManager reads. Awake keeps the first GameOptions object across
 * loads, subscribes LevelLoaded to scene loads, and fills any unset choice from the defaults. Each
 * time MainMenu loads, the Find methods look up that scene's name field, level dropdown, character
 * selector and weapon selector and attach the setters to their events. Pause and Resume stop and
 * restart time and every AudioSource.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOptions : MonoBehaviour {
    public static GameOptions instance;

    public string DEFAULT_VEHICLE;
    public int DEFAULT_LEVEL;
    public string DEFAULT_WEAPON;
    private InputField nameInputField;
    private Dropdown levelDropdown;
    private CharacterSelector characterSelector;
    private WeaponSelector weaponSelector;

    public GameLevel[] availableLevels;
    public static GameLevel SelectedLevel {get; private set;}      
    public static string SelectedVehicle {get; private set;}    
    public static string PlayerName {get; private set;}        
    public static string SelectedWeapon {get;private set;}

    void Awake()
    {
        if(instance == null)
        {
            instance = this;

            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // A duplicate also subscribes here, but Destroy later runs its OnDestroy, which removes
        // the subscription again.
        SceneManager.sceneLoaded += LevelLoaded;

        // These are static, so defaults apply only on the first Awake, and later menu visits keep
        // earlier choices.
        if(SelectedVehicle == null) SelectedVehicle = DEFAULT_VEHICLE;
        if(SelectedLevel == null) SetLevel(DEFAULT_LEVEL);
        if(SelectedWeapon == null) SelectedWeapon = DEFAULT_WEAPON;
    }

    public void SetLevel(int number)
    {
        // The number indexes availableLevels directly, so it must be in range; the dropdown passes
        // its option index here.
        SelectedLevel = availableLevels[number];
    }

    /// <summary>
    /// Cuts the name at its first "(", so "Robot(Clone)" becomes "Robot", a bare prefab name that
    /// PhotonNetwork.Instantiate can load.
    /// </summary>
    public void SetVehicle(GameObject obj)
    {
        if(obj.name.Contains("("))
        SelectedVehicle = obj.name.Substring(0, obj.name.IndexOf("("));
        else
        SelectedVehicle = obj.name;
    }

    public void SetVehicle(string str)
    {
        
        if(str.Contains("("))
        SelectedVehicle = str.Substring(0, str.IndexOf("("));
        else
        SelectedVehicle = str;
    }

    public void SetWeapon(string str)
    {
        if(str.Contains("("))
        SelectedWeapon = str.Substring(0, str.IndexOf("("));
        else
        SelectedWeapon = str;
    }

    public void SetPlayerName(string name)
    {
        // A non-empty name is kept and saved. An empty one keeps the current name, unless nothing
        // is saved, in which case it makes "Player" plus the 12-hour time, so 3:07:09 PM gives
        // "Player030709".
        if(name != String.Empty)
        {
            PlayerName = name;
            PlayerPrefs.SetString("PlayerName", PlayerName);
            Debug.Log("Name set " + PlayerName);
        }
        else
        {
            if(!PlayerPrefs.HasKey("PlayerName"))
            PlayerName = "Player" + DateTime.Now.ToString("hhmmss");
        }

        // The resulting name is always pushed to Photon as this player's nickname.
        PhotonNetwork.player.NickName = PlayerName;
    }

    public void Pause()
    {
        AudioSource[] aus = FindObjectsOfType<AudioSource>();
        foreach(AudioSource au in aus)
        {
            au.Pause();
        }
        // A timeScale of 0 halts time-scaled updates, including the WaitForSeconds coroutines
        // elsewhere.
        Time.timeScale = 0;
    }

    public void Resume()
    {
        // Undoes Pause in the reverse order.
        Time.timeScale = 1;

        AudioSource[] aus = FindObjectsOfType<AudioSource>();
        foreach(AudioSource au in aus)
        {
            au.UnPause();
        }
    }

    public void LevelLoaded(Scene sc, LoadSceneMode lm)
    {
        if(sc.name == "MainMenu")
        {
            FindNameInput();
            FindLevelInput();
            FindCharacterInput();
            FindWeaponInput();
        }
    }

    void FindNameInput()
    {
        // This takes the first InputField found in the freshly loaded menu, and listeners go to
        // that scene's objects on each visit.
        nameInputField = FindObjectOfType<InputField>();
        if(nameInputField != null)
        {
            nameInputField.onEndEdit.AddListener(SetPlayerName);
        }

        // A saved name wins, and if none is saved a time-based one is made.
        if(PlayerPrefs.HasKey("PlayerName"))
        PlayerName = PlayerPrefs.GetString("PlayerName");
        else
        PlayerName = "Player" + DateTime.Now.ToString("hhmmss");
        
        if(nameInputField != null)
        nameInputField.text = PlayerName;
    }

    void FindLevelInput()
    {
        levelDropdown = FindObjectOfType<Dropdown>();
        if(levelDropdown != null)
        {
            levelDropdown.onValueChanged.AddListener(SetLevel);
        }
    }

    void FindCharacterInput()
    {
        characterSelector = FindObjectOfType<CharacterSelector>();
        if(characterSelector != null)
        {
            characterSelector.mySelectionEvent.AddListener(SetVehicle);
        }
    }

    void FindWeaponInput()
    {
        weaponSelector = FindObjectOfType<WeaponSelector>();
        if(weaponSelector != null)
        {
            weaponSelector.mySelectionEvent.AddListener(SetWeapon);
        }
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= LevelLoaded;
    }
}

/// <summary>
/// Level settings filled in the inspector and read only through the getters.
/// </summary>
[System.Serializable]
public class GameLevel {
    [SerializeField]
    private int levelNumber;
    [SerializeField]
    private string levelname;
    [SerializeField]
    private byte maxPlayers;
    [SerializeField]
    private int numberOfLaps;

    public int GetLevelNumber()
    {
        return levelNumber;
    }

    public string GetLevelName()
    {
        return levelname;
    }

    public byte GetMaxPlayers()
    {
        return maxPlayers;
    }

    public int GetNumberOfLaps()
    {
        return numberOfLaps;
    }
}
