/*
 * Shows a centred window where the player picks a rank and types a pilot name, both kept in
 * PlayerPrefs. Start loads the stored values before OnGUI first draws them, and it finds the
 * ShipSelect on "Camera Group". Pressing Engage saves the values and then calls Select.
 */
using UnityEngine;

public class PlayerGUI : MonoBehaviour
{
	public GUISkin Skin;

	protected ShipSelect ShipSelector;
	protected string PlayerName;
	protected int PlayerRank;
	
	public void Start()
	{
		LoadPreferences();
		ShipSelector = GameObject.Find("Camera Group").GetComponent<ShipSelect>();
	}
	
	public void OnGUI()
	{
		GUI.skin = Skin;
		Vector2 windowSize = new Vector2(300, 200);
		// Centres the window horizontally 50 pixels from the top; on an 800-pixel-wide screen x is
		// 400 - 150 = 250.
		Rect windowPos = new Rect(Screen.width/2 - windowSize.x/2, 50, windowSize.x, windowSize.y);
		GUI.Window(0, windowPos, PlayerSelection, "Pilot Enrolment Program");
	}
	
	public void PlayerSelection(int windowId)
	{
		GUILayout.BeginVertical();
		GUILayout.Label("Rank");
		// Returns the chosen index, 0 to 2; the default of 1 from LoadPreferences selects
		// "Lieutenant".
		PlayerRank = GUILayout.SelectionGrid(PlayerRank, new string[] { "Cadet", "Lieutenant", "Captain" }, 3);
		GUILayout.Label(" ");	// Deliberately add space
		GUILayout.Label("Pilot Name");
		// Input is capped at 20 characters.
		PlayerName = GUILayout.TextField(PlayerName, 20);
		GUILayout.Label(" ");	// Deliberately add space
		if (GUILayout.Button("Engage"))
		{
			// Saving comes before Select, so the chosen values are stored when the ship selection
			// ends.
			SavePreferences();
			ShipSelector.Select();
		}
		GUILayout.EndVertical();
	}
	
	protected void SavePreferences()
	{
		PlayerPrefs.SetString("PlayerName", PlayerName);
		PlayerPrefs.SetInt("PlayerRank", PlayerRank);
	}
	
	protected void LoadPreferences()
	{
		PlayerName = PlayerPrefs.HasKey("PlayerName") ? PlayerPrefs.GetString("PlayerName") : "Unnamed";
		PlayerRank = PlayerPrefs.HasKey("PlayerRank") ? PlayerPrefs.GetInt("PlayerRank") : 1;
	}
}
