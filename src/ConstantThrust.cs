/*
 * Moves the object forward along world z at a steady rate.
 */
using UnityEngine;

public class ConstantThrust: MonoBehaviour {
  public float Speed = 10f;
  
  public void Update () {
    // With t = deltaTime this gives z + Speed × deltaTime, e.g. 10 × 0.02 = 0.2 units per frame.
    float newZ = Mathf.Lerp(
      transform.position.z, transform.position.z + Speed, Time.deltaTime);

    transform.position = new Vector3(
      transform.position.x, transform.position.y, newZ);
  }
}
