/*
 * Mob that only chases and faces the player, with no weapons.
 */
using UnityEngine;

public class BasicMob : GenericMob {
  protected override void ShootPlayer() {
    // NOOP
  }

  protected override void DropMine() {
    // NOOP
  }
}
