using UnityEngine;

// This script sets the namesake key active for the player and is responsible for its accompanying audio affect

public class Key : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            GetComponent<SpriteRenderer>().enabled = false;
            // Parenting to the player is what lets Cage find this key later; the sprite is hidden
            // so it is not seen following the player.
            gameObject.transform.SetParent(collision.transform);
            GetComponent<AudioSource>().Play();
        }
    }
}
