// Example host: does the engine's part for the game. It builds the levels Menu and Game as their
// scenes would hold them (names and inspector values the scripts need), loads level 0, then runs
// frames from the player's input on standard input and prints what the player sees and hears.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the scenes by hand, since there is no editor: each object gets its name, parent, local
/// position and the inspector values the scripts read, and some objects are taken out of the scene
/// to serve only as prototypes for Instantiate.
/// </summary>
public static class Program {
  // Name, Agility and FirePower of each ship.
  static readonly (string name, float agility, float firePower)[] Ships = {
    ("Stumpy", 0.75f, 0.75f), ("Falcon", 1.25f, 1.5f)
  };

  public static void Main() { Run(Console.In); }

  /// <summary>
  /// Engine.Start loads the Menu level before any input is read, so the first command already acts
  /// on a running menu; the final Show prints whatever state the input left behind.
  /// </summary>
  public static void Run(TextReader input) {
    Engine.Start(("Menu", BuildMenu), ("Game", BuildGame));
    Play(input);
    Show();
  }

  public static void Play(TextReader input) {
    string line;
    // Quit is tested before reading, so once a script quits, the rest of the input is left unread.
    while (!Engine.Quit && (line = input.ReadLine()) != null) {
      // Splitting into at most two parts keeps everything after the command intact for press and
      // type, whose labels may contain spaces; for example "hold Fire1 30" gives words ["hold",
      // "Fire1 30"] and args ["Fire1", "30"].
      string[] words = line.Trim().Split(' ', 2);
      string[] args = words.Length > 1 ? words[1].Split(' ') : new string[0];
      // An unknown command or an empty line matches no case and is skipped without running any
      // frame.
      switch (words[0]) {
        case "wait":
          Frames(int.Parse(args[0]));
          break;
        case "hold":
          // The key stays in Input.held for the given number of frames; the extra frame after
          // removing it lets GetKeyUp see the release, because Input.before still holds the key
          // from the last held frame.
          Input.held.Add(args[0]);
          Frames(int.Parse(args[1]));
          Input.held.Remove(args[0]);
          Frames(1);
          break;
        case "click":
          // The position is in screen pixels on the stub's 800 by 600 screen; Engine.Frame resets
          // clicked at the end of the frame, so a click lasts one frame.
          Input.mousePosition = new Vector3(float.Parse(args[0]), float.Parse(args[1]), 0);
          Input.clicked = true;
          Frames(1);
          break;
        case "press":
          // words[1] is the whole label, spaces included; GUI.pressed is cleared after the frame,
          // so a button reports pressed only once.
          GUI.pressed = words[1];
          Frames(1);
          break;
        case "type":
          GUI.typed = words[1];
          Frames(1);
          break;
        case "show":
          Show();
          break;
      }
    }
  }

  static void Frames(int count) {
    // Stops early if a script quits partway through, so no frames run after Application.Quit.
    for (int i = 0; i < count && !Engine.Quit; i++) {
      Engine.Frame();
    }
  }

  static void Show() {
    // GUI.text holds what OnGUI drew in the last frame, so it reads empty before the first frame
    // runs.
    Console.Write(GUI.text);
    foreach (GameObject g in Engine.Objects.Where(g => g.transform.parent == null)) {
      Show(g.transform, "");
    }
  }

  static void Show(Transform t, string indent) {
    // An inactive object hides its whole subtree, even children that are active themselves.
    if (t.gameObject.activeSelf) {
      Console.WriteLine(indent + t.name + " at " + t.position + " turned " + t.eulerAngles);
      foreach (Transform child in t) {
        Show(child, indent + "  ");
      }
    }
  }

  static GameObject Make(string name, Vector3 position, Transform parent = null) {
    GameObject g = new GameObject(name);
    // The parent is set before localPosition, so the position is taken relative to the parent.
    g.transform.parent = parent;
    g.transform.localPosition = position;
    return g;
  }

  static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

  static void BuildMenu() {
    // Scene id 1 is Game, the second level passed to Engine.Start in Run.
    Make("GameSettings", Vector3.zero).AddComponent<GameSettings>().GameSceneId = 1;
    GameObject cameraGroup = Make("Camera Group", new Vector3(0, 1, -10));
    cameraGroup.AddComponent<Camera>();
    // ShipLayer is a bit mask here (bit 8, which is 256), matching the layer 8 the menu ships are
    // put on below.
    cameraGroup.AddComponent<ShipSelect>().ShipLayer = 1 << 8;
    Make("PlayerGUI", Vector3.zero).AddComponent<PlayerGUI>();
    Make("Music", Vector3.zero).AddComponent<AudioPlayer>().clips =
      new List<AudioClip> { Clip("Space Theme", 20), Clip("Nebula Theme", 30) };
    for (int i = 0; i < Ships.Length; i++) {
      // Ships sit 4 units apart on x: Stumpy at 0 and Falcon at 4.
      GameObject ship = Make(Ships[i].name, new Vector3(4 * i, 0, 0));
      ship.layer = 8;
      ship.AddComponent<ShipBasic>();
      ship.AddComponent<ShipDetail>();
      ship.AddComponent<MenuFlight>();
      ship.GetComponent<Rotate>().Axis = Rotate.RotationAxis.Y;
      // The stub's raycasts and triggers only see SphereColliders, so this radius is what makes a
      // menu ship clickable.
      ship.AddComponent<SphereCollider>().radius = 1;
    }
  }

  static void BuildGame() {
    GameObject controller = Make("GameController", Vector3.zero);
    controller.AddComponent<GameController>();
    controller.AddComponent<HUD>();
    Make("ExplosionAudioSource", Vector3.zero).AddComponent<AudioSource>();

    GameObject ammo = Make("Ammo", Vector3.zero);
    ammo.AddComponent<Rigidbody>();
    SphereCollider ammoCollider = ammo.AddComponent<SphereCollider>();
    ammoCollider.radius = 0.3f;
    ammoCollider.isTrigger = true;
    // Template takes the ammo out of the scene, so it gets no messages and serves only as the
    // original that shooters Instantiate.
    Engine.Template(ammo);
    GameObject explosion = Engine.Template(Make("Explosion", Vector3.zero));
    explosion.AddComponent<Detonator>();
    List<GameObject> explosions = new List<GameObject> { explosion };
    List<AudioClip> explosionSounds = new List<AudioClip> { Clip("Explosion", 2) };

    GameObject mob = Make("Mob", Vector3.zero);
    BasicMob basicMob = mob.AddComponent<BasicMob>();
    basicMob.Explosions = explosions;
    basicMob.ExplosionSounds = explosionSounds;
    mob.GetComponent<SphereCollider>().radius = 1;
    mob.rigidbody.drag = 1;
    AIShooter mobShooter = mob.AddComponent<AIShooter>();
    // Layer 10 matches the player's PlayerDamage.AmmoLayer, set further down.
    mobShooter.AmmoLayer = 10;
    mobShooter.AmmoObject = ammo;
    mobShooter.ShootClips = new List<AudioClip>();
    // The shooter point is made before Template, so Template removes it from the scene along with
    // the mob.
    Make("ShooterPoint", new Vector3(0, 0, 1.5f), mob.transform);
    Engine.Template(mob);

    GameObject ships = Make("Ships", Vector3.zero);
    ships.AddComponent<ConstantThrust>();
    GameObject ship = Make("Ship", Vector3.zero, ships.transform);
    ship.AddComponent<FlightControl>();
    ship.rigidbody.drag = 5;
    Shooter shooter = ship.AddComponent<Shooter>();
    // Here the ship layer is given as the plain number 8, not as a mask as in the menu.
    shooter.ShipLayer = 8;
    shooter.AmmoObject = ammo;
    shooter.ShootClips = new List<AudioClip> { Clip("Laser", 0.1f) };
    PlayerDamage damage = ship.AddComponent<PlayerDamage>();
    damage.AmmoLayer = 10;
    damage.Explosions = explosions;
    damage.ExplosionSounds = explosionSounds;
    ship.AddComponent<SphereCollider>().radius = 1;
    foreach (var (name, agility, firePower) in Ships) {
      GameObject model = Make(name, Vector3.zero, ship.transform);
      model.layer = 8;
      // Every model starts inactive, so Show prints none of them until a script activates one;
      // Transform.Find still reaches them by path.
      model.SetActive(false);
      ShipDetail detail = model.AddComponent<ShipDetail>();
      detail.Agility = agility;
      detail.FirePower = firePower;
      GameObject body = Make(name + " Model", Vector3.zero, model.transform);
      // Each model gets two shooter points, 0.5 to either side and 1 ahead of its body.
      Make("ShooterPoint", new Vector3(-0.5f, 0, 1), body.transform);
      Make("ShooterPoint", new Vector3(0.5f, 0, 1), body.transform);
    }
    MobSpawner spawner = Make("MobSpawner", Vector3.zero, ships.transform).AddComponent<MobSpawner>();
    spawner.Mobs = new List<GameObject> { mob };
    spawner.SpawnPoints = new List<GameObject>();
    // Three spawn points lie 40 units ahead, at x of -4, 0 and 4; they are children of the
    // spawner, which sits under Ships.
    foreach (float x in new[] { -4f, 0f, 4f }) {
      Make("SpawnPoint", new Vector3(x, 0, 40), spawner.transform);
    }
  }
}
