using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// This script has all the logic for the panel/menu where users can quit the game, go into settings, or load their prior save

public class PauseParent : MonoBehaviour
{
    public GameObject settingsPanel;
    public GameObject pausePanel;
    /// <summary>
    /// The first instance to wake keeps the static slot; later ones do not replace it.
    /// </summary>
    public static PauseParent pauseInstance;
    private bool _canPause;
    private PlayerInput _playerInput;
    private InputAction _pauseOpenClose;
    [SerializeField] GameObject _pauseFirst;
    [SerializeField] GameObject _settingsFirst;
    public bool PauseInputPressed { get; private set; } = false;

    private void Awake()
    {
        if (pauseInstance == null)
        {
            pauseInstance = this;
        }
        _playerInput = GetComponent<PlayerInput>();

        // The action is looked up by name, so the input asset must define an action called
        // "Pause".
        _pauseOpenClose = _playerInput.actions["Pause"];
    }

    // Disallow pausing if on the game over panel or completed screen
    private bool CanPause()
    {
        // If a GameOver-tagged object exists, its active state alone decides; the Completed check
        // runs only when none is found.
        bool? canPause = !GameObject.FindGameObjectWithTag("GameOver")?.activeSelf
                    ?? !GameObject.FindGameObjectWithTag("Completed")?.activeSelf;

        // With neither tagged object present, pausing is allowed.
        return canPause ?? true;
    }
    private void Update()
    {
        _canPause = CanPause();

        // Read every frame so PauseInputPressed is current for anyone reading it, even when
        // pausing is blocked.
        PauseInputPressed = _pauseOpenClose.WasPressedThisFrame();

        if (_canPause && PauseInputPressed)
        {
            if (!pausePanel.activeSelf) 
            {
                // Game pauses, panel activates, and we set the actively selected panel
                Time.timeScale = 0f;
                pausePanel.SetActive(true);
                EventSystem.current.SetSelectedGameObject(_pauseFirst);
                Cursor.visible = true;
            }
            else ResumeGame();
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    
    // Opposite of games paused
    public void ResumeGame()
    {
        Time.timeScale = 1f;
        pausePanel.SetActive(false);
        Cursor.visible = false;

        // Clearing selection stops gamepad navigation from acting on hidden buttons.
        EventSystem.current.SetSelectedGameObject(null);
    }

    // For the settings button in the pause menu, loading the new settings panel and selecting the first settings button
    public void OpenSettingsMenu()
    {
        settingsPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(_settingsFirst);
    }
}
