/*
 * Per-weapon settings and ammo state that the camera script reads and changes when aiming, firing
 * and reloading.
 */
using UnityEngine;

public class GunInfo : MonoBehaviour
{
    [Tooltip("True is full auto. False is semi auto")]
    public bool shootingMod;
    public bool hasScope;
    /// <summary>
    /// Seconds of cooldown set after each full-auto shot; semi-auto shots don't reset it.
    /// </summary>
    public float shootingRate;
    public int totalAmmoCount;
    public Transform firePoint;

    public int magazineSize;
    public int ammoInMagazine;
    public int BulletDamage;
    public float BulletForce;
    public float BulletSpeed;

    public GameObject bulletPrefab;

    public AudioClip shotSound1;

    public float scopeFOV = 60;
}
