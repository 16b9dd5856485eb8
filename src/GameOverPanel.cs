using UnityEngine;
using UnityEngine.EventSystems;

//  This script plays the game over menu music and selects the first specified button
//  on the game over menu

public class GameOverPanel : MonoBehaviour
{
    public AudioSource GameOverMusic;
    [SerializeField] GameObject _gameOverFirst;
    private void Awake()
    {
        // Lets the game over music keep playing while the listener pause silences gameplay audio.
        GetComponent<AudioSource>().ignoreListenerPause = true;
        EventSystem.current.SetSelectedGameObject(_gameOverFirst);
    }
    private void Start()
    {
        AudioListener.pause = true;

        GameOverMusic.Play();
    }

    private void OnDisable()
    {
        // The EventSystem may already be destroyed during scene unload, hence the null check
        // below.
        GameOverMusic.Stop();
        AudioListener.pause = false;
        if (EventSystem.current != null)
        EventSystem.current.SetSelectedGameObject(null);
    }
}
