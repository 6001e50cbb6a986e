/*
 * Tracks enemy hit points from maxHealth. Each hit forces the enemy's detector to notice the
 * player, and at zero or below the enemy spawns its corpse prefab in place and destroys itself.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [SerializeField]
    int maxHealth = 100;

    [HideInInspector]
    public int currentHealth = 100;
    public GameObject corpse;
    void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        // let enemy know that it was taken damage.
        GetComponent<EnemyDetector>().ShotDetection();
        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        Instantiate(corpse, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
