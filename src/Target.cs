/*
 * Acts as a patrol waypoint. When a path-patrolling Enemy with EnemyPatroler enters and this
 * object's name matches the name of its current target, the waypoint marks it on target, advances
 * currentTarget and gives it a random wait between minCooldownTime and maxCooldownTime. Single-use
 * waypoints then destroy themselves.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public bool isSingleUse;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") && other.GetComponent<EnemyPatroler>() != null)
        {
            if (other.GetComponent<EnemyPatroler>().isPathPatrolling == true)
            {
                // Waypoints are matched by name, so another waypoint with the same name would also
                // match.
                if (other.GetComponent<EnemyPatroler>().target[other.GetComponent<EnemyPatroler>().currentTarget].name == transform.name)
                {
                    //EnemyPatroler is a script
                    other.GetComponent<EnemyPatroler>().onTarget = true;
                    other.GetComponent<EnemyPatroler>().currentTarget++;
                    other.GetComponent<EnemyPatroler>().currentCooldownTimer = Random.Range(other.GetComponent<EnemyPatroler>().minCooldownTime, other.GetComponent<EnemyPatroler>().maxCooldownTime);
                    if (isSingleUse)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
