/*
 * Lets the player click a ship on ShipLayer to choose it and slides this object along x toward
 * that ship. Select enables the chosen ship's MenuFlight, records its name in GameSettings, and
 * disables this component.
 */
using UnityEngine;

public class ShipSelect : MonoBehaviour
{
	public LayerMask ShipLayer;
	public float AnimateSpeed = 1.0f;
	public GameObject SelectedShip;
	
	protected GameSettings GameSettings;

	public void Start()
	{
		GameSettings = GameObject.Find("GameSettings").GetComponent<GameSettings>();
		// "Stumpy" is the selection before any click.
		SelectedShip = GameObject.Find("Stumpy");
	}
	
	public void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit ;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			// Hits are searched only within 100 units.
			if (Physics.Raycast(ray, out hit, 100f, ShipLayer))
			{
				SelectedShip = hit.transform.gameObject;
			}
		}
	}
	
	public void LateUpdate()
	{
		// Closes a fraction of the x gap each frame: from 0 toward 10, with deltaTime 0.02 and
		// speed 1, x becomes 0.2.
		transform.position = new Vector3(
			Mathf.Lerp(transform.position.x, SelectedShip.transform.position.x, Time.deltaTime * AnimateSpeed), 
			transform.position.y,
			transform.position.z
		);
    }
    
    public void Select()
    {
		SelectedShip.GetComponent<MenuFlight>().enabled = true;
		GameSettings.SelectedShip = SelectedShip.name;
		// Disabling stops Update and LateUpdate, so clicks no longer change the selection and the
		// sliding stops.
		enabled = false;
    }
}
