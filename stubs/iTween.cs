// Small replacement for the iTween plug-in, written from the game's calls: RotateTo and MoveTo
// run a named tween on an object over "time" seconds, then send "onComplete" to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
  static readonly List<iTween> running = new List<iTween>();
  Hashtable args;
  bool move;
  float elapsed;
  Quaternion startRotation, targetRotation;

  public static Hashtable Hash(params object[] pairs) {
    Hashtable hash = new Hashtable();
    for (int i = 0; i + 1 < pairs.Length; i += 2) {
      hash[pairs[i]] = pairs[i + 1];
    }
    return hash;
  }

  public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, false); }
  public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, true); }

  public static void StopByName(string name) {
    foreach (iTween tween in running.Where(t => Equals(t.args["name"], name)).ToList()) {
      tween.Stop();
    }
  }

  // A new tween replaces a running one of the same name on that object; the same call again
  // leaves the running one be.
  static void Launch(GameObject target, Hashtable args, bool move) {
    running.RemoveAll(t => t == null);
    foreach (iTween tween in running.Where(t => t.gameObject == target && Equals(t.args["name"], args["name"])).ToList()) {
      if (tween.move == move && tween.args.Count == args.Count && args.Keys.Cast<object>().All(k => Equals(args[k], tween.args[k]))) {
        return;
      }
      tween.Stop();
    }
    iTween added = target.AddComponent<iTween>();
    added.args = args;
    added.move = move;
    running.Add(added);
  }

  public void Start() {
    startRotation = transform.rotation;
    targetRotation = Quaternion.Euler(TargetAngles());
  }

  public void Update() {
    elapsed += Time.deltaTime;
    float t = Mathf.Clamp01(elapsed / Convert.ToSingle(args["time"]));
    if (move) {
      transform.position = PathPoint(t);
      Vector3 ahead = PathPoint(t + Convert.ToSingle(args["lookahead"] ?? 0.05f)) - transform.position;
      if (Equals(args["orienttopath"], true) && ahead.magnitude > 0) {
        transform.rotation = Quaternion.LookRotation(ahead);
      }
    } else {
      transform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);
    }
    if (t >= 1) {
      Stop();
      if (args.ContainsKey("onComplete")) {
        gameObject.SendMessage((string)args["onComplete"]);
      }
    }
  }

  Vector3 TargetAngles() {
    if (args.ContainsKey("rotation")) {
      return (Vector3)args["rotation"];
    }
    Vector3 angles = startRotation.eulerAngles;
    if (args.ContainsKey("z")) {
      angles.z = Convert.ToSingle(args["z"]);
    }
    return angles;
  }

  // The point a share t of the way along the path's straight legs.
  Vector3 PathPoint(float t) {
    Vector3[] path = (Vector3[])args["path"];
    float left = Mathf.Clamp01(t) * Enumerable.Range(1, path.Length - 1).Sum(i => (path[i] - path[i - 1]).magnitude);
    for (int i = 1; i < path.Length; i++) {
      float leg = (path[i] - path[i - 1]).magnitude;
      if (left <= leg && leg > 0) {
        return path[i - 1] + (path[i] - path[i - 1]) * (left / leg);
      }
      left -= leg;
    }
    return path[path.Length - 1];
  }

  void Stop() {
    enabled = false;
    running.Remove(this);
    Destroy(this);
  }
}
