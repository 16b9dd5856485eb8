using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

[System.Serializable]
// Controls the logic of heart amount, heart UI display, damage, and adding health
public class PlayerHealth : MonoBehaviour
{
    /// <summary>
    /// Awake sets health to this cap, before a loaded save sets _health.
    /// </summary>
    private float _maxHealth = 4;
    public float _health;
    public float _numOfHearts;
    public Image[] heartImageArray;
    public Sprite heartSprite;
    public GameObject gameOverMenu;

    void Awake()
    {
        _health = _maxHealth;
    }
    void Update()
    {
        // Extra healing is capped at the maximum, so a heart pickup at full health does nothing.
        if (_health > _maxHealth)
        {
            _health = _maxHealth;
        }
        // Displayed hearts follow current health, so lost hearts are hidden rather than shown
        // empty.
        _numOfHearts = _health;
        for (int i = 0; i < heartImageArray.Length; i++)
        {
            // Sprites are only assigned, never switched to an empty heart.
            if (i < _health)
            {
                heartImageArray[i].sprite = heartSprite;
            }
            if (i < _numOfHearts)
            {
                heartImageArray[i].enabled = true;
            } else {
                heartImageArray[i].enabled = false;
            }
        }
        // Zero health freezes time, shows the game over menu and disables this player, which stops
        // this Update.
        if (_health <= 0)
        {
            Time.timeScale = 0;
            gameOverMenu.SetActive(true);
            gameObject.SetActive(false);
            // Throws if no active object is tagged HUD, since the find returns null.
            GameObject.FindGameObjectWithTag("HUD").SetActive(false);
            Cursor.visible = true;
        }
    }
    public void SetMaxHealth(float newMaxHealth) => _maxHealth = newMaxHealth;
    public void IncreaseMaxHealthBy1() => _maxHealth++;
    public void AddHealth() => _health++;
    public void TakeDamage()
    {
        _health--;

        // Restarts the damage animation from its first frame even if it is already playing.
        GetComponent<Animator>().Play("take_damage", -1, 0f);
        PlayerController controller = GetComponent<PlayerController>();
        controller.DisablePlayerMovement();
        StartCoroutine(ReEnablePlayerMovements(controller));
    }

    // Due to more sophisticated design for disabling (leading to enabling at the end of the take damage animation)
    private IEnumerator ReEnablePlayerMovements(PlayerController controller)
    {
        // WaitForSeconds uses scaled time, so a freeze at zero timeScale delays re-enabling
        // controls.
        yield return new WaitForSeconds(0.4f);
        controller.EnableMovement();
    }
}
