/*
 * Plays the menu launch for a chosen ship. Once enabled, it turns the ship to face 180° on y and
 * then flies it along a curved path. Partway through, it resets the ship and loads the Game scene.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Rotate))]
public class MenuFlight : MonoBehaviour {
  protected Rotate Rotator;

  public float SelectionRotationTime = 1.5f;
  public float FlightTime = 7f;
  public float FlightTimeElapsed = 0f;

  public void Awake() {
    Rotator = GetComponent<Rotate>();
    rigidbody.useGravity = false;
    // Starts disabled, so Start and Update run only after other code enables the component, which
    // begins the launch.
    this.enabled = false;
  }

  public void Start() {
    Rotator.enabled = false;
    gameObject.collider.enabled = false;
    RotateForward();
  }
  
  // Update is called once per frame
  public void Update () {
    FlightTimeElapsed += Time.deltaTime;
    // The defaults give (1.5 + 7) / 2 = 4.25 s after enabling, well before the path ends at 8.5 s.
    if (FlightTimeElapsed >= (SelectionRotationTime + FlightTime) / 2) {
      this.enabled = false;
      gameObject.GetComponent<Rotate>().enabled = false;
      iTween.StopByName("FlyOut");

      gameObject.GetComponent<ShipBasic>().ResetPositionRotation();
      Application.LoadLevel("Game");
    }
  }

  protected void RotateForward() {
    iTween.RotateTo(gameObject, iTween.Hash(
      "name",       "RotateForward",
      "rotation",   new Vector3(0f, 180.0f, 0f),
      "time",       SelectionRotationTime,
      "onComplete", "FlyOut"
    ));
  }

  protected void FlyOut() {
    iTween.MoveTo(gameObject, iTween.Hash(
      "name",           "FlyOut",
      "path",           new Vector3[] {
                          new Vector3(0f, 0f, 0f) + transform.position,
                          new Vector3(1f, 0f, -3f) + transform.position,
                          new Vector3(0f, 1f, -4f) + transform.position,
                          new Vector3(-1f, 3f, -5f) + transform.position,
                          new Vector3(-5f, 5f, 2f) + transform.position,
                          new Vector3(-10f, 15f, 7f) + transform.position
                        },
      "time",           FlightTime,
      "orienttopath",   true,
      "lookahead",      0.07f
    ));
  }
}
