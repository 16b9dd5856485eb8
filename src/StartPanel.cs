using UnityEngine;
using UnityEngine.EventSystems;

// This script selects the first button (when computer moves highlight) to the start menu and plays start music

public class StartPanel : MonoBehaviour
{
    [SerializeField] GameObject _startMenuFirst;
    /// <summary>
    /// A public field with an underscore name; it is never read or written here.
    /// </summary>
    public bool _gameLoaded;
    public AudioSource startMusic;

    private void Awake()
    {
        GetComponent<AudioSource>().ignoreListenerPause = true;
        Cursor.visible = true;
        EventSystem.current.SetSelectedGameObject(_startMenuFirst);
    }
    private void Start()
    {
        // Runs after Awake has made the start music ignore the listener pause, so only gameplay
        // audio goes quiet.
        AudioListener.pause = true;

        startMusic.Play();
    }

    private void Update()
    {
        if (!Cursor.visible) Cursor.visible = true;
    }

    private void OnDisable()
    {
        startMusic.Stop();
        // Leaving the start menu lifts the listener pause so level audio can be heard.
        AudioListener.pause = false;
        if (EventSystem.current != null)
        EventSystem.current.SetSelectedGameObject(null);
    }
}
