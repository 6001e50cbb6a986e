/*
 * While enabled, fires in FixedUpdate whenever the player is alive and seen, the magazine has
 * rounds and the shot interval has passed. Each shot plays a sound on the player's AudioSource. It
 * then raycasts from the fire point toward the EnemyAimTarget object and damages the player if the
 * first hit on layers within 100 units is tagged Player. It also launches a bullet object that is
 * destroyed after 2 seconds. Recoil jitters the fire point first unless the Cheats flag disables
 * it, and an empty magazine starts a timed reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyShooting : MonoBehaviour
{
    Health playerHealth;

    public Transform firePoint;
    public GameObject bulletPrefab;

    /// <summary>
    /// Seconds between shots, counted down in FixedUpdate, where Time.deltaTime is the fixed step;
    /// 0.2 allows up to 5 shots a second.
    /// </summary>
    public float shootingRate = 0.2f;
    float currentShootingRate;

    public LayerMask layers;
    FieldOfView FOV;
    Cheats cheats;
    public int bulletDamage = 50;
    public float recoil = 0.2f;
    /// <summary>
    /// The first magazine holds 30 whatever magazineSize is; each reload fills it to magazineSize.
    /// </summary>
    int ammoInMagazine = 30;
    bool reloading;
    public int magazineSize = 30;
    public float reloadTime = 3;
    GameObject enemyAimTarget;
    Vector3 firePointRest;
    AudioSource src;
    public AudioClip enemyShotSound1;
    void Start()
    {
        src = GameObject.FindWithTag("Player").GetComponent<AudioSource>();
        playerHealth = GameObject.FindWithTag("Player").GetComponent<Health>();
        FOV = GetComponent<FieldOfView>();
        cheats = GameObject.FindWithTag("Player").GetComponent<Cheats>();
        enemyAimTarget = GameObject.FindWithTag("EnemyAimTarget");
        firePointRest = firePoint.localPosition;

    }

    private void FixedUpdate()
    {
        if (playerHealth.currentHealth > 0 && ammoInMagazine > 0 && currentShootingRate <= 0 && FOV.canSeePlayer )
        {
            if (!cheats.EnemiesNoRecoil)
            {
                Recoil();
            }

            Shoot();
            AimAtPlayer();
            currentShootingRate = shootingRate;
            ammoInMagazine--;
        }

        if (ammoInMagazine <= 0 && !reloading)
        {
            // Started once while empty; the next starts after this one has refilled the magazine.
            StartCoroutine(Reload());
        }
        if (currentShootingRate > 0)
        {
            currentShootingRate -= Time.deltaTime;
        }
    }

    void Recoil()
    { 
        float recoilRandomX = Random.Range(-recoil, recoil);
        float recoilRandomY = Random.Range(-recoil, recoil);


        // Recoil shifts the fire point in world x and y from its place on the weapon, so offsets
        // do not accumulate.
        firePoint.localPosition = firePointRest;
        firePoint.position = new Vector3(firePoint.position.x + recoilRandomX, firePoint.position.y + recoilRandomY, firePoint.position.z);

    }

    void AimAtPlayer()
    {

        Vector3 direction = (enemyAimTarget.transform.position - firePoint.position).normalized;
        Quaternion rotation = Quaternion.LookRotation(direction);
        // Turns at most 30 degrees times the fixed step per shot, for example 0.6 degrees at a
        // 0.02 step.
        firePoint.rotation = Quaternion.RotateTowards(firePoint.rotation, rotation, 30f * Time.deltaTime);
        
    }
    void Shoot()
    {
        src.PlayOneShot(enemyShotSound1);
        // Ray normalizes this direction, so the bullet below receives an impulse of magnitude 100
        // along it.
        Ray ray = new Ray(firePoint.position, enemyAimTarget.transform.position - firePoint.position);
        RaycastHit rayHit;

        if (Physics.Raycast(ray, out rayHit, 100, layers, QueryTriggerInteraction.Ignore))
        {
            if (rayHit.transform.CompareTag("Player"))
            {
                rayHit.transform.GetComponent<Health>().TakeDamage(bulletDamage);
                Debug.Log(rayHit.transform.name);
            }
        }

        // The bullet takes the enemy's rotation, not the fire point's.
        GameObject tempBullet = Instantiate(bulletPrefab, firePoint.position, transform.rotation);
        Destroy(tempBullet, 2f);
        tempBullet.GetComponent<Rigidbody>().AddForce(ray.direction * 100, ForceMode.Impulse);
    }
    public IEnumerator Reload()
    {
        reloading = true;
        yield return new WaitForSeconds(reloadTime);
        
        // Shooting stays blocked for reloadTime, 3 seconds by default, because the magazine is
        // empty until this refill.
        ammoInMagazine = magazineSize;
        reloading = false;
    }

}
