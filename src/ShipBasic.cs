/*
 * Moves the object to the world origin and clears its rotation.
 */
using UnityEngine;

public class ShipBasic : MonoBehaviour
{
	public void ResetPositionRotation()
	{
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}
}
