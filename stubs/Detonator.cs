// Small replacement for the Detonator explosion plug-in: Explode prints where the blast is, and
// the explosion clears itself away once it has burnt out.
using UnityEngine;

public class Detonator : MonoBehaviour {
  public float duration = 3f;

  public void Explode() {
    Debug.Log("Explosion at " + transform.position);
    Destroy(gameObject, duration);
  }
}
