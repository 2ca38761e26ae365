/*
 * Holds the shared score, player health and game-over state that mobs, player damage and the HUD
 * read and write, and quits when Escape is released.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
  public KeyCode ExitButton = KeyCode.Escape;

  public int Score = 0;
  public int PlayerHealth = 100;

  public bool EndGame = false;
  public float EndGameTime = 0;

  // Update is called once per frame
  public void Update () {
    if (Input.GetKeyUp(ExitButton)) {
      Application.Quit();
    }
  }

  public void SetEndGame(bool v) {
    EndGame = v;
    if (EndGame) {
      EndGameTime = Time.time;
    }
  }
}
