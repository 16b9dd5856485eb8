using UnityEngine;
using UnityEngine.EventSystems;

//  This script plays the level complete menu music and selects the first specified button
//  on the completion menu

public class CompletionPanel : MonoBehaviour
{
    [SerializeField] GameObject _completeMenuFirst;
    public AudioSource CompletionMusic;
    private void Awake()
    {
        // This music must keep playing while AudioListener.pause silences every other source.
        GetComponent<AudioSource>().ignoreListenerPause = true;
        Cursor.visible = true;
        EventSystem.current.SetSelectedGameObject(_completeMenuFirst);
    }
    private void Start()
    {
        // Done in Start, after Awake, so the menu music is set to ignore the pause before gameplay
        // audio is paused.
        AudioListener.pause = true;

        CompletionMusic.Play();
    }

    private void Update()
    {
        if (!Cursor.visible) Cursor.visible = true;
    }

    /// <summary>
    /// Undoes the listener pause so gameplay audio resumes when the menu closes.
    /// </summary>
    private void OnDisable()
    {
        CompletionMusic.Stop();
        AudioListener.pause = false;
        if (EventSystem.current != null)
        EventSystem.current.SetSelectedGameObject(null);
    }
}
