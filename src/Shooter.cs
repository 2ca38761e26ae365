/*
 * Player gun. Awake picks the first active child on ShipLayer as the current ship and collects the
 * points named ShooterPointName inside its children whose names end in " Model". While Fire1 is
 * held, Shoot spawns one projectile per point and tags it with the ammo layer that mobs check for.
 * Firing is throttled by ShootDelay, which here scales with the ship's FirePower.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shooter : MonoBehaviour {
  public string ShooterPointName = "ShooterPoint";
  public float AmmoLifetime = 1.5f;
  public float AmmoSpeed = 50f;
  public int AmmoLayer = 9;
  public float BaseShootDelay = 0.2f;
  public GameObject AmmoObject;
  public List<AudioClip> ShootClips;
  public int ShipLayer;
  
  protected List<GameObject> ShooterPoints;
  protected float LastShot;
  protected GameObject CurrentShip;

  public virtual void Awake() {
    ShooterPoints = new List<GameObject>();
    foreach (Transform tr in transform) {
      if (tr.gameObject.activeSelf && tr.gameObject.layer == ShipLayer) {
        CurrentShip = tr.gameObject;
        foreach (Transform model in tr) {
          if (model.name.EndsWith(" Model")) {
            foreach (Transform point in model) {
              if (point.name == ShooterPointName) {
                ShooterPoints.Add(point.gameObject);
              }
            }
          }
        }
        break;
      }
    }
  }

  // Update is called once per frame
  public void Update () {
    if (Input.GetAxis("Fire1") != 0) {
      Shoot();
    }
  }

  protected void Shoot() {
    // LastShot starts at 0, so the first shot is allowed once the level has run for one delay.
    if ((ShootDelay() + LastShot) > Time.timeSinceLevelLoad) {
      return;
    }
    PlayerDamage damage = GetComponent<PlayerDamage>();
    if (damage != null && damage.Exploding) {
      return;
    }
    foreach (GameObject point in ShooterPoints) {
      GameObject ammo = (GameObject) Instantiate(AmmoObject, point.transform.position,
                                                 Quaternion.identity);
      ammo.layer = AmmoLayer;
      Destroy(ammo, AmmoLifetime);
      // Ammo spawns unrotated, so its local axes match world ones and the shooter's forward is
      // applied unchanged.
      ammo.rigidbody.AddRelativeForce(transform.forward * AmmoSpeed, ForceMode.Impulse);
    }
    if (ShootClips.Count > 0) {
      audio.clip = ShootClips[UnityEngine.Random.Range(0, ShootClips.Count)];
      audio.Play();
    }
    LastShot = Time.timeSinceLevelLoad;
  }

  // Overriden by AI
  public virtual float ShootDelay() {
    // E.g. 0.2 / FirePower 2 = 0.1 s between shots.
    return BaseShootDelay / CurrentShip.GetComponent<ShipDetail>().FirePower;
  }
}
