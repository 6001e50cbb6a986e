/*
 * Tracks the player's hit points and, once they fall to zero or below, disables the movement and
 * camera scripts and shows the death panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class Health : MonoBehaviour
{
    [SerializeField]
    private int maxHealth = 100; // Maximum health

    [HideInInspector]
    public int currentHealth; // Current health

    private CharacterMovementScript player;

    private PlayerCamera playerShooting;

    public GameObject deathPanel;

    [HideInInspector]
    public bool GodMode;


    void Start()
    {
        currentHealth = maxHealth; // Initialize current health
        player = GetComponent<CharacterMovementScript>();
        deathPanel.SetActive(false);
        playerShooting = GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>();
    }

    // Method to reduce health
    public void TakeDamage(int damage)
    {
        // While GodMode is set, hits are ignored entirely, so health stays unchanged.
        if (!GodMode)
        {
            currentHealth -= damage;

            Debug.Log(currentHealth);

            // Negative health is kept, so each later hit calls Die again; for example, 100 health
            // taking 60 twice gives -20.
            if (currentHealth <= 0)
            {
                Die(); // Handle death
            }
        }
    }

    void Die()
    {
        player.enabled = false;

        playerShooting.enabled = false;
        deathPanel.SetActive(true);
    }
}
