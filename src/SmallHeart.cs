using System.Collections;
using UnityEngine;

//  This script is responsible for making sure that dropping .25 of a heart only occurs once and destroys
//  the sprite from the scene after a set amount of time, along with playing audio affects

public class SmallHeart : MonoBehaviour
{
    [SerializeField] private float _healthTimer = 0.8f;
    private float _timer;
    private bool _playerHealed = false;
    private void FixedUpdate()
    {
        // Restricts gaining of health to only once after dying from 1 health
        if (!_playerHealed) _timer = 0f;
        else
        {
            _timer += Time.deltaTime;
            // After _healthTimer seconds (0.8 by default) the flag clears and the timer resets to
            // zero on the next physics step.
            if (_timer >= _healthTimer) _playerHealed = false;
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            GetComponent<AudioSource>().Play();
            GetComponent<SpriteRenderer>().enabled = false;
            // Parenting keeps the object, and its playing audio, with the player until the delayed
            // destroy runs.
            gameObject.transform.SetParent(collision.transform);
            if (_timer == 0f && !_playerHealed)
            {
                collision.gameObject.GetComponent<PlayerHealth>().AddHealth();
                _playerHealed = true;
            }
            // The one second delay lets the pickup sound finish before the object is removed.
            StartCoroutine(DestroyGameObject());
        }
    }
    private IEnumerator DestroyGameObject()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
