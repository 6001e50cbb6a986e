/*
 * Coordinates an enemy's components. Each frame it switches them on and off from detection and
 * sight. Once a second it rebuilds a score, logicPoint, from fixed weights, optionally replaces it
 * with the Cheats override, and scales it by a per-enemy cowardness. While the player is
 * undetected, Update starts an investigation when the detection meter drops below lookTime and
 * returns to patrol afterwards. Once the player is detected or the base is alerted,
 * DecideBehaviour turns off patrol, investigation, detection and hearing, and drives engagement
 * and cover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyLogicManager : MonoBehaviour
{



    // Various scripts for enemy.
    FieldOfView fov;
    EnemyHealth eH;
    EnemyPatroler eP;
    EnemyDetector eD;
    EnemyInvestigator eI;
    EnemyShooting eS;
    EnemyCoverManager eC;
    EnemyLookAtPlayer eLP;
    EnemyEngegament eE;
    EnemyHearNoise eHN;
    EnemyAlert eA;

    Health pH;
    EnemyManager eM;
    Cheats pC;
    CharacterMovementScript cMS;

    // Misc
    NavMeshAgent agent;
    /// <summary>
    /// A positive score leads to engaging and zero or less to defending. EnemyCoverManager also
    /// adds it into every cover's score.
    /// </summary>
    public float logicPoint;
    public bool passive = false;
    /// <summary>
    /// Rolled once in Start, so enemies facing the same situation still score differently.
    /// </summary>
    float cowardness = 1;
    float coverTargetPoint;


    void Start()
    {
        GetReferances();
        SetCowardness();
        // For Init.
        fov.enabled = true;
        eH.enabled = true;
        eD.enabled = true;
        eI.enabled = true;
        eP.enabled = true;
        eHN.enabled = true;
        StartCoroutine(BehaviorDecisionRoutine());

    }
    void GetReferances() // Set all of the references.
    {
        fov = GetComponent<FieldOfView>();
        eH = GetComponent<EnemyHealth>();
        eP = GetComponent<EnemyPatroler>();
        eD = GetComponent<EnemyDetector>();
        eI = GetComponent<EnemyInvestigator>();
        eS = GetComponent<EnemyShooting>();
        eC = GetComponent<EnemyCoverManager>();
        eLP = GetComponent<EnemyLookAtPlayer>();
        eE = GetComponent<EnemyEngegament>();
        eHN = GetComponent<EnemyHearNoise>();
        eA = GetComponent<EnemyAlert>();
        eM = GetComponentInParent<EnemyManager>();
        agent = GetComponent<NavMeshAgent>();

        pH = GameObject.FindWithTag("Player").GetComponent<Health>();
        pC = GameObject.FindWithTag("Player").GetComponent<Cheats>();
        cMS = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
    }
    void SetCowardness() // CCreated a sense of Cowardness to prevent robot like movement.
    {
        cowardness = Random.Range(0.5f, 1.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (passive) { BecomePassive(); return; } // A passive enemy keeps every component off.
        General();

        if (!eD.playerDetected)
        {
            #region Investigator Executer

            // This fires once the meter falls below lookTime (below 4.5 of 5 seconds by default)
            // with no investigation running. The return skips the patrol re-enable below for this
            // frame.
            if (eD.currentDetectionTime < eD.lookTime && eI.investigationCompleted && !eD.playerDetected)// Start Investigation Process.
            {
                eP.enabled = false;
                eP.agent.isStopped = true;
                eI.Investigate(GameObject.FindWithTag("Player").transform); // Investigation Starts from player location.
                return;
            }

            #endregion
            #region De-Investigator Executer. Resume regular path.

            // Once the investigation is completed, patrol is re-enabled every frame while undetected.
            if (eI.investigationCompleted)
            {
                eP.agent.isStopped = false;
                eP.enabled = true;
            }

            #endregion
        }

            

    }
    IEnumerator BehaviorDecisionRoutine() // Option Calculation should be done for a certain time to prevent mistakes.
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);
            // Reset each cycle so weights do not pile up between decisions.
            logicPoint =0;
            BehaviourCalculator();
        }
    }
    /// <summary>
    /// Example: enemy at 80 health (+7), player at 50 (0), enemies above the limit (+4), player
    /// seen (+3) at 10 units (+6), 5 covers (+5), defensive mission (-3), no reinforcements. That
    /// gives 22, and with cowardness 0.8 the score becomes 17.6.
    /// </summary>
    void BehaviourCalculator() // Point Calculator. | Pros give Pozitive Points Cons give Negative Points
    {
        #region Enemy Health Condition
        if (eH.currentHealth >= 70)
        {
            logicPoint += 7f; // Pro
        }

        if (eH.currentHealth <= 30)
        {
            logicPoint -= 7f; // Con
        }
        #endregion
        #region Player Health Condition
        if (pH.currentHealth >= 70) 
        {
            logicPoint -= 2f; // Con
        }

        if (pH.currentHealth <= 30)
        {
            logicPoint += 2f; // Pro
        }
        #endregion
        #region Enemy Amount Condition
        if (eM.enemyAmount >= eM.enemyMinLimit)
        {
            logicPoint += 4f; // Pro
        }

        // When the count equals the limit, both this and the previous branch apply and cancel to
        // 0.
        if (eM.enemyAmount <= eM.enemyMinLimit)
        {
            logicPoint -= 4f; // Con
        } 
        #endregion
        #region Player in eye Sight
        if (fov.canSeePlayer)
        {
            logicPoint += 3f; // Pro
        }

        if (!fov.canSeePlayer)
        {
            logicPoint -= 3f; // Con
        }
        #endregion
        #region Player is Close To Enemy
        if (fov.distanceToPlayer >= 15f)
        {
            logicPoint -= 6f; // Con
        }

        if (fov.distanceToPlayer < 15f)
        {
            logicPoint += 6f; // Pro
        }
        #endregion
        #region Cover Availability
        // EnemyCoverManager fills collidersFound 0.2 seconds in, before this routine's first run
        // after one second.
        if (eC.collidersFound.Length > 10)
        {
            logicPoint -= 5f; // Con
        }

        if (eC.collidersFound.Length <= 10)
        {
            logicPoint += 5f; // Pro
        } 
        #endregion
        #region Base Defense or Attack Mission parameters.

        if (!eM.enemyMissionIsOffensive)
        {
            logicPoint -= 3f; // Con
        }
        #endregion
        #region Recent Reinforcement Availabilty
        if (eM.recentlyHadReinforcements)
        {
            logicPoint += 4f; // Pro.
        }
        #endregion
        #region After Calculation and before decision making.
        // The override replaces the whole sum but is still scaled by cowardness below.
        if (pC.OverrideLogicManager)
        {
            logicPoint = pC.customLogicPoint;
        }

        logicPoint *= cowardness;

        // Scoring keeps running while passive, but nothing acts on it.
        if(!passive)
        {
            DecideBehaviour();
        }
        #endregion
    }
    void General() // Activations and Deactivations for scripts.
    {
        #region ShootingEnabler
        eS.enabled = eD.playerDetected; // Only engage if enemy is detectable.
        #endregion
        #region Stopper in coverArea
        if (fov.availableToShoot)
        {
            agent.speed = 1f; // Slow down while able to shoot.
        }
        else
        {
            agent.speed = 3.5f;
        }
        #endregion
        #region LookAtPlayer Enabler
        // Before detection the enemy turns toward the player while it sees them or once the meter
        // is below lookTime; after detection, only while it can shoot.
        eLP.enabled = fov.canSeePlayer || eD.currentDetectionTime < eD.lookTime;


            if (eD.playerDetected)
        {
            eLP.enabled = fov.availableToShoot;
        }
        #endregion
        #region Alert
        eA.enabled = eD.playerDetected;
        #endregion
    }
    void DecideBehaviour() 
    {

        if (eD.playerDetected || cMS.BaseAlerted) // If player detected or the base is alerted.
        {
            if (logicPoint > 0)
            {
                Offensive();
            }
            else
            {
                Defensive();
            }

            // Disabling the detector freezes playerDetected at its current value.
            eI.enabled = false;
            eP.enabled = false;
            eD.enabled = false;
            eHN.enabled = false;
            eC.enabled = true;
        }
    }

    void Offensive()
    {
        if (logicPoint < 0)
        {
            // If logic is at the negetive side, enemy will give more time to it's current location.
            eE.engagementTime = (-logicPoint) * 5; // Reverse logic
        }
        else
        {
            // logicPoint 6 sets 30 seconds, which EnemyEngegament reads only when an engagement
            // starts.
            eE.engagementTime = logicPoint * 5;
        }

        eE.enabled = true;
        // While finishedEngaging is set, each offensive decision sends the enemy to cover.
        if (eE.finishedEngaging)
        {
            eE.enabled = false;
            coverTargetPoint = logicPoint;
            eC.MoveToCover(coverTargetPoint);

        }


    }
    void Defensive()
    {
        eE.enabled = false;
        // Negating makes a more negative score target covers farther from the player: -12 aims at
        // covers about 12 units away.
        coverTargetPoint = -logicPoint;
        eC.MoveToCover(coverTargetPoint);
    }
    void BecomePassive()
    {
        passive = true;
        eP.agent.ResetPath(); // Stops where it is put; FieldOfView's coroutine still sets isStopped.
        fov.enabled = false;
        eH.enabled = false;
        eP.enabled = false;
        eD.enabled = false;
        eI.enabled = false;
        eS.enabled = false;
        eC.enabled = false;
        eLP.enabled = false;
        eE.enabled = false;
        eHN.enabled = false;
        eA.enabled = false;
    }
}
