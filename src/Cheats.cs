using UnityEngine;

public class Cheats : MonoBehaviour
{
    #region Time

    // 0 is paused and 1 is normal.
    public float timeScale = 1f;

    #endregion
    #region Cheat codes

    Health health;
    PlayerCamera gun;

    // Cheat codes.
    public bool GodMode;                // Prevets the player getting damaged.
    public bool InfiniteAmmo;           // Guns do not run out of ammo.
    public bool DebugMode;              // Shows the debug graph.
    public bool EnemiesNoRecoil;        // Disables enemy reccioil.
    public GameObject graphy;           // Debug mode harbinger.
    public bool OverrideLogicManager;   // Player controlled enemy AI.
    public float customLogicPoint;      // Logic manager custom override.

    #endregion
    void Start()
    {
        health = GetComponent<Health>();
        gun = GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>();
    }
    void Update()
    {
        // Written every frame, so changing Time.timeScale elsewhere is overwritten on the next
        // frame by this field.
        Time.timeScale = timeScale;

        // Cheat activations.
        if (health != null)
        {
            health.GodMode = GodMode;
        }
         if (InfiniteAmmo)
        {
            gun.infiniteAmmo = true;
        }
        else
        {
            gun.infiniteAmmo = false;
        }
        // Graph enabler.
        graphy.SetActive(DebugMode);
    }
}
