/*
 * Survives scene loads to carry the chosen ship name into the game scene, where it activates the
 * matching ship under Ships/Ship.
 */
using UnityEngine;

public class GameSettings: MonoBehaviour {
  public string SelectedShip;
  public int GameSceneId = 0;

  public void Awake() {
    DontDestroyOnLoad(gameObject);
  }

  public void OnLevelWasLoaded(int id) {
    // Other scenes leave ships untouched; the id must match the game scene's build index.
    if (id == GameSceneId) {
      EnableSelectedShip();
    }
  }

  protected void EnableSelectedShip() {
    Debug.Log(SelectedShip);
    GameObject container = GameObject.Find("Ships");
    Debug.Log(container);
    Debug.Log("Selected Ship: " + SelectedShip);
    // The ship waits inactive under Ships/Ship, where GameObject.Find does not look.
    GameObject obj = container.transform.Find("Ship/" + SelectedShip).gameObject;
    Debug.Log(obj);
    obj.SetActive(true);
  }
}
