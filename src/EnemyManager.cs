/*
 * Holds mission settings read by EnemyLogicManager and recounts the objects tagged Enemy into
 * enemyAmount every frame.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public float enemyAmount;
    public float enemyMinLimit;
    public bool enemyMissionIsOffensive;
    public bool recentlyHadReinforcements;

    void Update()
    {
        EnemyAmountCalculator();
    }

    public void EnemyAmountCalculator()
    {
        enemyAmount = GameObject.FindGameObjectsWithTag("Enemy").Length;
    }
}
