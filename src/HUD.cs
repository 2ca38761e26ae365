/*
 * Draws an immediate-mode bar with health and score at the bottom of the screen on every GUI pass.
 * Once the GameController reports game over, it also draws a centred final-score window.
 */
using UnityEngine;

public class HUD: MonoBehaviour {
  public GUISkin Skin;
  public GameController GameController;
  public GUIStyle Style;
  public GUIStyle EndGameLabelStyle;
  public GUIStyle EndGameScoreStyle;
  public GUIStyle EndGameOtherStyle;

  public void Start() {
    GameController = GameObject.Find("GameController").GetComponent<GameController>();
  }

  public void OnGUI() {
    GUI.skin = Skin;

    // The bar is 20 px wider than the screen and centred, so it overhangs 10 px on each side: at
    // width 800 it spans -10 to 810. The +2 on y pushes it 2 px below the screen edge.
    Vector2 hudSize = new Vector2(Screen.width + 20, 80);
    Rect area       = new Rect((int)(Screen.width / 2 - hudSize.x / 2),
      Screen.height - hudSize.y + 2, (int)(hudSize.x), (int)(hudSize.y));

    GUI.Window(0, area, ScoresHUD, string.Empty);
    
    if (GameController.EndGame) {
      Vector2 endGameSize = new Vector2(300, 250);
      Rect endGameArea    = new Rect((int)(Screen.width / 2 - endGameSize.x / 2),
        (int)(Screen.height / 2 - endGameSize.y / 2),
        (int)(endGameSize.x), (int)(endGameSize.y));

      GUI.Window(1, endGameArea, EndGameHUD, "Final Score");
    }
  }

  public void ScoresHUD(int windowId) {
    GUILayout.BeginHorizontal();
    // Health is shown no lower than 0, since hits can take it negative.
    GUILayout.Label("Health: " + Mathf.Max(GameController.PlayerHealth, 0), Style);
    GUILayout.Label("Score: " + GameController.Score, Style);
    GUILayout.EndHorizontal();
  }

  public void EndGameHUD(int windowId) {
    GUILayout.BeginVertical();
    GUILayout.Label("Score", EndGameLabelStyle);
    GUILayout.Label(GameController.Score.ToString(), EndGameScoreStyle);
    GUILayout.Label("Game over.. You have to restart", EndGameOtherStyle);
    GUILayout.Label("Game by Jordan Sample", EndGameOtherStyle);
    GUILayout.Label("http://jordan-sample.example", EndGameOtherStyle);

    GUILayout.EndVertical();
  }
}
