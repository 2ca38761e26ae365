/*
 * Base behaviour for enemies. Each frame a mob turns toward the object named Ship, pushes itself
 * toward it and runs the subclass shoot and mine hooks. It then either removes itself once it is
 * more than 5 units behind the Ships object or explodes when its health is gone. Shots on the ammo
 * layer reach its trigger collider, cost health scaled by shields and add to the shared score.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public abstract class GenericMob : MonoBehaviour {
  public int AmmoLayer = 9;
  public float RotationSpeed = 2.0f;
  public float Speed = 10.0f;
  public float CloseDistance = 5f;
  public float Health = 100.0f;
  public float ShieldStrength = 1.0f;
  public List<GameObject> Explosions;
  public List<AudioClip> ExplosionSounds;
  public AudioSource ExplosionAudioSource;
  protected GameObject ShipCollection;
  protected GameObject Ship;
  protected GameController GameController;
  protected Vector3 PlayerDistance;
  protected bool Exploding = false;

  protected abstract void ShootPlayer();
  protected abstract void DropMine();

  public void Start() {
    ExplosionAudioSource = GameObject.Find("ExplosionAudioSource").GetComponent<AudioSource>();
    ShipCollection = GameObject.Find("Ships");
    Ship = GameObject.Find("Ship");
    GameController = GameObject.Find("GameController").GetComponent<GameController>();
    SetupDamage();
    CalculatePlayerDistance();
    FacePlayer(true);
  }

  // Update is called once per frame
  public void Update() {
    CalculatePlayerDistance();
    FacePlayer();
    Thrust();
    ShootPlayer();
    DropMine();
    ExpireShip();
  }

  protected void SetupDamage() {
    this.GetComponent<SphereCollider>().isTrigger = true;
  }

  public void TakeDamage(float damage) {
    // Shields divide damage: 30 at ShieldStrength 2 costs 15, so 100 health lasts 7 hits. Each hit
    // adds 6 or 7 to the score, because integer Range excludes 8.
    this.Health -= damage / this.ShieldStrength;
    GameController.Score += UnityEngine.Random.Range(6, 8);
  }

  public void OnTriggerEnter(Collider c) {
    if (c.gameObject.layer == AmmoLayer) {
      GameObject.Destroy(c.gameObject);
      TakeDamage(30f);
    }
  }

  protected void CalculatePlayerDistance() {
    // With no Ship the vector is zero, so Thrust adds no force.
    PlayerDistance = Ship == null ? Vector3.zero :
      Ship.transform.position - transform.position;
  }

  public void Thrust() {
    // Applies a force of constant size toward the player, whatever the distance.
    rigidbody.AddForce(PlayerDistance.normalized * Speed);
  }

  public void FacePlayer(bool immediate) {
    Quaternion target = Quaternion.LookRotation(PlayerDistance);
    if (!immediate) {
      target = Quaternion.Slerp(transform.rotation, target, RotationSpeed * Time.deltaTime);
    }
    // Only yaw is kept, so the mob stays level while it turns.
    transform.eulerAngles = new Vector3(0.0f, target.eulerAngles.y, 0.0f);
  }

  public void FacePlayer() {
    FacePlayer(false);
  }

  protected void ExpireShip() {
    if (this.gameObject == null) {
      return;
    }
    if (transform.position.z < ShipCollection.transform.position.z - 5) {
      DeleteMe();
    } else if (this.Health <= 0 && !Exploding) {
      Explode();
    }
  }

  protected void DeleteMe() {
    DeleteMe(0f);
  }

  protected void DeleteMe(float delay) {
    GameObject.Destroy(this.gameObject, delay);
  }

  protected void Explode() {
    Exploding = true;
    System.Random r = new System.Random();
    GameObject explosion = (GameObject) Instantiate(Explosions[r.Next(0, Explosions.Count)],
      transform.position + new Vector3(0f, 0f, -5.0f), Quaternion.identity);
    explosion.GetComponent<Detonator>().Explode();

    ExplosionAudioSource.clip = ExplosionSounds[UnityEngine.Random.Range(0, ExplosionSounds.Count)];
    ExplosionAudioSource.loop = false;
    ExplosionAudioSource.Play();

    DeleteMe(ExplosionAudioSource.clip.length);
  }
}
