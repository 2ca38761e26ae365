/*
 * Drives the game end to end through scripted input commands, then checks what it printed to the
 * console and what the scene holds afterwards. Each test class derives from Playing, whose
 * constructor deletes the saved preferences file and sends console output into a log, so every
 * test starts from default settings. Start begins a fresh run with a command script, and Play
 * carries on from where the last script stopped. Both return the whole log so far, not just the
 * new output. Helpers find scene objects by name, count text matches and clones, and place a test
 * shot on a target.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game as the example joins it, through the player's input commands.
public abstract class Playing {
  /// <summary>
  /// This log is never cleared, so each Start or Play returns every line printed since the test
  /// began.
  /// </summary>
  readonly StringWriter log = new StringWriter();

  protected Playing() {
    // This makes the pilot name and rank saved by an earlier test's Engage impossible to show up
    // here. File.Delete does not throw when the file is absent.
    File.Delete("PlayerPrefs.txt");
    Console.SetOut(log);
  }

  protected string Start(string commands) {
    Program.Run(new StringReader(commands));
    return log.ToString();
  }

  protected string Play(string commands) {
    Program.Play(new StringReader(commands));
    return log.ToString();
  }

  protected static GameObject Find(string name) => GameObject.Find(name);
  protected static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
  /// <summary>
  /// Regex.Escape makes parentheses and dots match literally, so Count("a.b a.b", "a.b") is 2.
  /// </summary>
  protected static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;
  /// <summary>
  /// Only copies named with the "(Clone)" suffix count, so the hand-made "Ammo" from Hit is not
  /// included.
  /// </summary>
  protected static int Clones(string name) => Engine.Objects.Count(g => g.name == name + "(Clone)");
  /// <summary>
  /// In the menu test, 76 + 100 + 37 = 213 steps after Engage already load the game, so 230 steps
  /// leaves a margin.
  /// </summary>
  protected string StartGame() => Start("press Engage\nwait 230");

  /// <summary>
  /// AMobAppears shows no mob 133 steps after StartGame but one after 137, so this returns the
  /// first spawned mob.
  /// </summary>
  protected BasicMob FirstMob() {
    StartGame();
    Play("wait 137");
    return Get<BasicMob>("Mob(Clone)");
  }

  // Puts a shot of that layer on the target, as fire that reaches it.
  protected string Hit(GameObject target, int layer) {
    // The tests pass 10 for shots at the ship and 9 for shots at a mob.
    GameObject ammo = new GameObject("Ammo") { layer = layer };
    // A trigger collider reports the overlap without pushing the target.
    ammo.AddComponent<SphereCollider>().isTrigger = true;
    ammo.transform.position = target.transform.position;
    UnityEngine.Object.Destroy(ammo, 0.1f);
    return Play("wait 1");
  }
}

public class MenuLevel : Playing {
  [Fact]
  public void EnrolmentShowsDefaultsFirstThenWhatEngageSaved() {
    string first = Start("wait 1");
    Assert.Contains("== Pilot Enrolment Program ==", first);
    Assert.Contains("[Cadet] [*Lieutenant*] [Captain]", first);
    Assert.Contains("<Unnamed>", first);
    Play("type Maverick\npress Captain\npress Engage");
    // The log is cumulative, so dropping the first run's text checks only what the relaunch
    // printed.
    string second = Start("wait 1").Substring(first.Length);
    Assert.Contains("<Maverick>", second);
    Assert.Contains("[*Captain*]", second);
  }

  [Fact]
  public void ClickingAShipSelectsItAndEmptySpaceKeepsTheChoice() {
    Start("wait 1");
    Assert.Equal("Stumpy", Get<ShipSelect>("Camera Group").SelectedShip.name);
    Play("click 608 248\nwait 100\nclick 100 500\nwait 1");
    Assert.Equal("Falcon", Get<ShipSelect>("Camera Group").SelectedShip.name);
    // After selecting a ship, the camera group has moved so that x lies between 3 and 4.
    Assert.InRange(Find("Camera Group").transform.position.x, 3, 4);
  }

  [Fact]
  public void EngageTurnsFliesOutAndLoadsGameWithTheShipAtHalfTheFlightTime() {
    Start("click 608 248\npress Engage\nwait 76");
    Assert.InRange(Find("Falcon").transform.eulerAngles.y, 179, 181);
    Play("wait 100");
    Assert.NotEqual(4, Find("Falcon").transform.position.x);
    Assert.Null(Find("GameController"));
    string output = Play("wait 37");
    Assert.NotNull(Find("GameController"));
    Assert.Contains("Selected Ship: Falcon", output);
    Assert.True(Find("Falcon").activeSelf);
    Assert.Null(Find("Stumpy"));
  }

  [Fact]
  public void DisplayShipsSpinUntilOneIsLaunched() {
    Start("wait 50\npress Engage\nwait 100");
    Assert.InRange(Find("Falcon").transform.eulerAngles.y, 130, 140);
    Assert.False(Get<Rotate>("Stumpy").enabled);
  }

  [Fact]
  public void MusicPlaysAnotherClipWhenOneEnds() {
    // Play returns the whole log, so a total of 2 means exactly one more clip started during the
    // 1500 steps.
    Assert.Equal(1, Count(Start("wait 10"), "Music plays"));
    Assert.Equal(2, Count(Play("wait 1500"), "Music plays"));
  }

}

public class GameLevel : Playing {
  [Fact]
  public void ShipGroupFliesOnAndDOrAStrafesAndRollsThenLevels() {
    StartGame();
    Play("wait 35");
    Assert.InRange(Find("Ships").transform.position.z, 10, 12);
    Play("hold D 40");
    Assert.True(Find("Ship").transform.localPosition.x > 1);
    // A z angle of about 335 is a roll of -25 degrees, which mirrors the 25 degrees checked after
    // holding A.
    Assert.InRange(Find("Ship").transform.eulerAngles.z, 334, 336);
    float x = Find("Ship").transform.localPosition.x;
    Play("wait 150\nhold A 40");
    Assert.True(Find("Ship").transform.localPosition.x < x - 1);
    Assert.InRange(Find("Ship").transform.eulerAngles.z, 24, 26);
    Play("wait 150");
    Assert.InRange(Find("Ship").transform.eulerAngles.z, 0, 1);
  }

  [Fact]
  public void Fire1FiresVolleysFromEveryShooterPointWithAShotSound() {
    string output = StartGame() + Play("hold Fire1 50");
    Assert.Equal(4, Count(output, "Ship plays Laser"));
    // 4 laser sounds but 8 ammo clones means each volley fires two shots.
    Assert.Equal(8, Clones("Ammo"));
  }

  [Fact]
  public void AMobAppearsAtASpawnPointEverySpawnSpeedSeconds() {
    StartGame();
    Play("wait 133");
    Assert.Equal(0, Clones("Mob"));
    Play("wait 4");
    Assert.Equal(1, Clones("Mob"));
    float z = Find("Ships").transform.position.z + 40;
    Assert.InRange(Find("Mob(Clone)").transform.position.z, z - 1, z + 1);
  }

  [Fact]
  public void PlayerFireDamagesAMobThatExplodesOnceAndGoesWhenTheSoundEnds() {
    StartGame();
    // Keeping only the spawn points at local x 0 puts the mob in the ship's line of fire.
    Get<MobSpawner>("MobSpawner").SpawnPoints.RemoveAll(p => p.transform.localPosition.x != 0);
    string output = Play("wait 150\nhold Fire1 60");
    BasicMob mob = Get<BasicMob>("Mob(Clone)");
    Assert.True(mob.Health <= 0);
    // Each hit removes 30 health. For example, health -20 gives (100 + 20) / 30 = 4 hits, so the
    // score should be 24 to 28.
    int hits = (int)(100 - mob.Health) / 30;
    Assert.InRange(Get<GameController>("GameController").Score, 6 * hits, 7 * hits);
    Assert.Equal(1, Count(output, "Explosion at"));
    Assert.Contains("ExplosionAudioSource plays Explosion", output);
    Play("wait 100");
    Assert.True(mob == null);
  }

  [Fact]
  public void AMobClosesInAndFiresFromItsShooterPointEveryPointEightSeconds() {
    StartGame();
    Play("wait 137");
    // Objects on layer 10 are counted before and after the mob's first shot.
    Assert.Equal(1, Engine.Objects.Count(g => g.layer == 10));
    Play("wait 30");
    Assert.Equal(1, Engine.Objects.Count(g => g.layer == 10));
    Play("wait 12");
    Assert.Equal(2, Engine.Objects.Count(g => g.layer == 10));
    Transform mob = Find("Mob(Clone)").transform;
    Vector3 toPlayer = (Find("Ship").transform.position - mob.position).normalized;
    Assert.True(Vector3.Dot(mob.forward, toPlayer) > 0.7f);
    Assert.True(Vector3.Dot(mob.rigidbody.velocity, toPlayer) > 1);
  }

  [Fact]
  public void EnemyHitsCostThreeAndAtZeroTheShipExplodesOnceAndTheGroupGoes() {
    StartGame();
    Hit(Find("Ship"), 10);
    // One enemy hit: 100 - 3 = 97.
    Assert.Equal(97, Get<GameController>("GameController").PlayerHealth);
    // At 3 health, the next hit reaches zero. The hit after that checks that the explosion sound
    // still plays only once.
    Get<PlayerDamage>("Ship").Health = 3;
    Hit(Find("Ship"), 10);
    string output = Hit(Find("Ship"), 10);
    Assert.Equal(1, Count(output, "Ship plays Explosion"));
    Assert.Null(Find("Stumpy"));
    Assert.True(Get<GameController>("GameController").EndGame);
    Play("wait 145");
    Assert.NotNull(Find("Ships"));
    Play("wait 5");
    Assert.Null(Find("Ships"));
  }

  [Fact]
  public void HudShowsHealthNeverBelowZeroScoreAndTheFinalScore() {
    Assert.Contains("Health: 100   Score: 0", StartGame());
    GameController controller = Get<GameController>("GameController");
    controller.Score = 13;
    // A negative health value must be shown as 0 in the HUD.
    controller.PlayerHealth = -3;
    controller.SetEndGame(true);
    Assert.Contains("Health: 0   Score: 13   \n== Final Score ==\nScore\n13\n", Play("wait 1\nshow"));
  }

  [Fact]
  public void ReleasingEscapeQuits() {
    StartGame();
    Assert.False(Engine.Quit);
    Play("hold Escape 1");
    Assert.True(Engine.Quit);
  }
}

public class Rules : Playing {
  [Fact]
  public void NoShotsWhileThePlayerExplodes() {
    StartGame();
    // The flag is set directly to simulate the explosion state without taking damage.
    Get<PlayerDamage>("Ship").Exploding = true;
    Assert.DoesNotContain("Laser", Play("hold Fire1 50"));
  }

  [Fact]
  public void AmmoHittingAMobIsRemovedAndTheShieldDividesTheDamage() {
    BasicMob mob = FirstMob();
    // Shield 1.5 divides a 30-point hit to 20, so health goes from 100 to 80.
    mob.ShieldStrength = 1.5f;
    Hit(mob.gameObject, 9);
    Assert.Equal(80, mob.Health);
    Assert.InRange(Get<GameController>("GameController").Score, 6, 7);
    Assert.Equal(0, Engine.Objects.Count(g => g.name == "Ammo"));
  }

  [Fact]
  public void AMobLeftBehindIsRemovedWithoutExploding() {
    BasicMob mob = FirstMob();
    mob.Health = 0;
    // The mob is moved 6 units behind the ship group, so it counts as left behind.
    mob.transform.position = Find("Ships").transform.position - new Vector3(0, 0, 6);
    Assert.DoesNotContain("Explosion at", Play("wait 2"));
    Assert.True(mob == null);
  }

  [Fact]
  public void BothTurningKeysHeldCancelOutUntilOneIsReleased() {
    StartGame();
    Rigidbody ship = Find("Ship").rigidbody;
    // Adding to Input.held directly keeps D held across Play calls until it is removed.
    Input.held.Add("D");
    Play("wait 10");
    Input.held.Add("A");
    float speed = ship.velocity.x;
    Play("wait 10");
    // With both keys held, the sideways speed falls instead of rising.
    Assert.True(ship.velocity.x < speed);
    Input.held.Remove("A");
    speed = ship.velocity.x;
    Play("wait 10");
    Assert.True(ship.velocity.x > speed);
  }

  [Fact]
  public void FlightWithNoEnabledShipThrowsNoActiveShipException() {
    Start("wait 1");
    // Loading level 1 straight from the menu skips launching a ship, so no ship is enabled.
    Engine.Load(1);
    Assert.Contains("NoActiveShipException", Play("wait 1"));
  }
}
