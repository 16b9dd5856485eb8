/*
 * Plays pause music while other audio is paused: this object's AudioSource ignores the listener
 * pause, Update keeps the pause, music and cursor on, and disabling the panel stops the music and
 * unpauses audio.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// This script is just responsible for our audio logic on the pause panel

public class PausePanel : MonoBehaviour
{
    public AudioSource pauseMusic;

    private void Awake()
    {
        GetComponent<AudioSource>().ignoreListenerPause = true;
    }
    private void Start()
    {
        AudioListener.pause = true;

        pauseMusic.Play();
        Cursor.visible = true;
    }

    private void Update()
    {
        AudioListener.pause = true;
        if (!pauseMusic.isPlaying) pauseMusic.Play();
        if (!Cursor.visible) Cursor.visible = true;
    }

    private void OnDisable()
    {
        pauseMusic.Stop();
        AudioListener.pause = false;
    }
}
