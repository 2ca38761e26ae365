/*
 * Steers the player's ship from the keyboard. While a left or right key is held, each frame pushes
 * the ship sideways with an impulse and banks it. When no turn is held, a named tween levels the
 * bank back to zero. Strafe strength scales with the ShipDetail of the first active layer-8 child,
 * found once in Start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class FlightControl : MonoBehaviour {
  protected ShipDetail ShipDetail;

  public float SpeedBase = 1.0f;
  public float AgilityBase = 1.0f;
  public float MaxRotation = 25f;
  protected float RotationTolerance = 1f;

  public KeyCode KeyThrustIncrease = KeyCode.W;
  public KeyCode KeyThrustDecrease = KeyCode.S;
  public KeyCode KeyLeft = KeyCode.A;
  public KeyCode KeyRight = KeyCode.D;
  /// <summary>
  /// Net turn direction built from key edges: +1 while only right is held, -1 while only left is
  /// held, and 0 for neither or both.
  /// </summary>
  protected int Turning = 0;
  protected int Thrusting = 0;

  public void Start() {
    this.ShipDetail = GetShipDetail();
  }

  // Update is called once per frame
  public void Update () {
    HandleInput();
    AlignShip();
  }

  protected void HandleInput() {
    if (Input.GetKeyDown(KeyRight) || Input.GetKeyUp(KeyLeft)) {
      Turning++;
    }
    if (Input.GetKeyUp(KeyRight) || Input.GetKeyDown(KeyLeft)) {
      Turning--;
    }
    if (Turning != 0) {
      Strafe(Turning * AgilityBase * ShipDetail.Agility);
    }
  }

  protected void AlignShip() {
    if (Turning != 0) {
      return;
    }
    // eulerAngles.z lies in 0 to 360, so a bank to either side (e.g. 10 or 350) passes this check.
    if (transform.eulerAngles.z > RotationTolerance) {
      iTween.RotateTo(gameObject, iTween.Hash(
        "name",     "NormalizeRotation",
        "z",        0,
        "time",     2.5
      ));
    }
  }

  protected ShipDetail GetShipDetail() {
    foreach (Transform t in transform) {
      // If no child matches, the throw below stops Start, and ShipDetail stays unset.
      if (t.gameObject.layer == 8 && t.gameObject.activeSelf) {
        return t.gameObject.GetComponent<ShipDetail>();
      }
    }
    throw new NoActiveShipException();
  }

  protected bool AtMaxSpeed() {
    return CurrentVelocity().z >= this.ShipDetail.MaxSpeed;
  }

  protected Vector3 CurrentVelocity() {
    return this.rigidbody.GetRelativePointVelocity(Vector3.zero);
  }

  protected void Thrust(float amount) {
    rigidbody.AddRelativeForce(Vector3.forward * amount, ForceMode.Impulse);
  }

  protected void Strafe(float amount) {
    // Stops any levelling tween so it does not fight the new bank.
    iTween.StopByName("NormalizeRotation");
    rigidbody.AddForce(Vector3.right * amount, ForceMode.Impulse);

    // Get the rotation in relation to 0 - 180 || 0 - (-180)
    float curRot = transform.eulerAngles.z;
    // Maps 350 to -10 so that the limit test below treats both bank directions alike.
    if (curRot > 180) {
      curRot -= 360;
    }

    // Past MaxRotation the sideways impulse still applies, but the ship banks no further.
    if (Mathf.Abs(curRot) < MaxRotation) {
       transform.Rotate(Vector3.forward, -amount);
    }
  }
}
