using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

// This script is responsible for loading our save files on the start menu and loading the game on the start menu. 
// It relies heavily on the JSON data service class and PlayerStats class.

public class StartParent : MonoBehaviour
{
    private PlayerStats _playerStats = new PlayerStats();
    private IDataService _dataService = new JSONDataService();
    public static StartParent startParentInstance;
    public GameObject settingsPanel;
    private GameObject _player;
    private System.Collections.Generic.List<GameObject> _enemies;
    [SerializeField] private AudioMixer _mixer;
    [SerializeField] GameObject _settingsFirst;

    private void Awake()
    {
        // New instance of the start parent class with this script
        if (startParentInstance == null)
        {
            startParentInstance = this;
        }
    }
    private void Start()
    {
        // Loading at Start applies saved mixer volumes to the menu before any choice is made;
        // failure is only logged.
        LoadFromJSON();
    }

    public void NewGame()
    {
        SceneManager.LoadScene("Level 1");
        // The scene keeps whatever timeScale was last set, so it is restored to normal here.
        Time.timeScale = 1f;
        Cursor.visible = false;
    }
    public void LoadSave()
    {
        // Applies the save file's information to the player as well as its enemies (based off what the player has killed already)
        if (LoadFromJSON())
        {
            // Saved values are applied only after the async load completes, because the player and
            // enemies exist only in the new scene.
            SceneManager.LoadSceneAsync(_playerStats.scene).completed += ((x) =>
            {
                _player = GameObject.FindGameObjectWithTag("Player");
                // Health and heart count both take the saved heart count, so a loaded player
                // starts full at that count.
                _player.GetComponent<PlayerHealth>()._health = _playerStats.heartCount;
                _player.GetComponent<PlayerHealth>()._numOfHearts = _playerStats.heartCount;
                _player.GetComponent<PlayerKeys>().loadedKeys = _playerStats.keyCount;
                _player.GetComponent<PlayerKeys>().keyNames = _playerStats.keyNames;

                _enemies = GameObject.FindGameObjectsWithTag("Enemy").ToList();
                // A save with no enemy list removes every enemy in the scene.
                if (_playerStats.enemies == null)
                {
                    foreach (GameObject enemy in _enemies)
                    {
                        Destroy(enemy);
                    }
                } else {
                    foreach (GameObject enemy in _enemies)
                    {
                        // Enemies survive only if their object name is listed, so names must be
                        // unique and match between save and scene.
                        if (!_playerStats.enemies.Contains(enemy.name))
                            Destroy(enemy);
                    }
                }
            });
        }
        else
        {
            Debug.Log("Something went wrong... Could not load the save file.");
        }
    }

    // Checks if the .json file is properly
    private bool LoadFromJSON()
    {
        try
        {
            // Any read or parse failure, or a missing mixer, is caught and reported as false
            // instead of thrown.
            _playerStats = _dataService.LoadData<PlayerStats>("/player-stats.json", true);
            // Saved volumes are stored in decibels and go straight into the mixer parameters.
            _mixer.SetFloat("masterVol", _playerStats.masterVol);
            _mixer.SetFloat("musicVol", _playerStats.musicVol);
            _mixer.SetFloat("fxVol", _playerStats.fxVol);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Could not read file! Message: " + e.Message + " Stack: " + e.StackTrace);
            return false;
        }
    }

    // For the settings button in the pause menu, loading the new settings panel and selecting the first settings button
    public void OpenSettingsMenu()
    {
        settingsPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(_settingsFirst);
    }
}
