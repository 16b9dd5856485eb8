using UnityEngine;

// This script freezes the player inside a cage if they don't have a key

public class Cage : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Unlocking relies on the Key having been parented to the player on pickup, so only
            // direct children of the player are searched.
            foreach (Transform child in collision.gameObject.transform)
            {
                if (child.gameObject.CompareTag("Key"))
                {
                    // Both the cage and the carried key are destroyed, so one key opens exactly
                    // one cage.
                    Destroy(gameObject);
                    Destroy(child.gameObject);
                    return;
                }
            }
            Debug.Log("You must find a key to unlock the cage");
        }
    }
}
