/*
 * Tracks player health. Each trigger contact on the ammo layer costs 3, and the rounded-up value
 * is mirrored to the GameController. At zero the ship explodes, hides its children and puts the
 * game into its end state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(AudioSource))]
public class PlayerDamage : MonoBehaviour {
  public int AmmoLayer;
  public List<GameObject> Explosions;
  public List<AudioClip> ExplosionSounds;
  protected GameController GameController;
  public bool Exploding;
  public float Health = 100.0f;

  public void Start() {
    GameController = GameObject.Find("GameController").GetComponent<GameController>();
  }

  public void OnTriggerEnter(Collider c) {
    if (c.gameObject.layer == AmmoLayer) {
      this.TakeDamage(3f);
    }
  }

  protected void TakeDamage(float amount) {
    this.Health -= amount;
    // Ceil keeps partial health visible, e.g. 97.5 shows as 98. Starting from 100, the 34th hit
    // gives -2.
    GameController.PlayerHealth = (int)Mathf.Ceil(Health);
    if (Health <= 0 && !Exploding) {
      Explode();
    }
  }

  protected void Explode() {
    this.Exploding = true;
    System.Random r = new System.Random();
    GameObject explosion = (GameObject) Instantiate(Explosions[r.Next(0, Explosions.Count)],
      transform.position, Quaternion.identity);
    explosion.GetComponent<Detonator>().Explode();

    // Play the explosion sound
    audio.clip = ExplosionSounds[UnityEngine.Random.Range(0, ExplosionSounds.Count)];
    audio.loop = false;
    audio.Play();

    foreach (Transform child in this.transform) {
      child.gameObject.SetActive(false);
    }
    // Destroys the parent, so this object needs one; the extra second lets the sound finish before
    // removal.
    Destroy(this.transform.parent.gameObject, audio.clip.length + 1.0f);
    GameController.SetEndGame(true);
  }
}
