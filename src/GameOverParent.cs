/*
 * Declares an empty component that defines no fields or behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameOverParent : MonoBehaviour
{
}
