/*
 * Enemy gun that takes its muzzle points from direct children and fires through Shooter.Shoot at a
 * fixed 0.8-second interval.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIShooter : Shooter {
  public override void Awake() {
    ShooterPoints = new List<GameObject>();
    foreach (Transform tr in transform) {
      if (tr.name == ShooterPointName) {
        ShooterPoints.Add(tr.gameObject);
      }
    }
  }

  public void Update() {
    if (InRangeOfPlayer()) {
      Shoot();
    }
  }

  protected bool InRangeOfPlayer() {
    return true;
  }

  /// <summary>
  /// Replacing the base delay matters, because the base version reads CurrentShip, which this Awake
  /// never sets.
  /// </summary>
  public override float ShootDelay() {
    return 0.8f;
  }
}
