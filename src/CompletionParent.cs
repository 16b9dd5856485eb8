using UnityEngine;
using UnityEngine.SceneManagement;

//  This script is responsible for loading the scene specified on the completion menu

public class CompletionParent : MonoBehaviour
{
    [SerializeField] private string _nextLevelName;
    public void LoadNextLevel()
    {
        // timeScale is reset because the menus that lead here leave the game frozen at zero.
        SceneManager.LoadScene(_nextLevelName);
        Time.timeScale = 1f;
    }
}
