using UnityEngine;
using UnityEngine.SceneManagement;

// This script has multiple parent capabilities such as restarting the level or quitting the game.

public class StandardMenuParent : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }

    public void RestartLevel()
    {
        // timeScale is reset first because a game over or pause may have left it at zero, and it
        // persists across scene loads.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
