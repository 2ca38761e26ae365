using UnityEngine;

/// <summary>
/// Rotates the object around one of its local axes
/// at a constant speed each frame.
/// </summary>
[RequireComponent(typeof(Transform))]
public class Rotate : MonoBehaviour {
	public enum RotationAxis{
		X,Y,Z
	};
	
	public RotationAxis Axis;
	public float Speed			= 0.8f;
	
	public void Update(){
		Vector3 rotateAround = Vector3.zero;
		
		switch(Axis){
		case RotationAxis.X:
			rotateAround = Vector3.right;
			break;
		
		case RotationAxis.Y:
			rotateAround = Vector3.up;
			break;
		
		case RotationAxis.Z:
			rotateAround = Vector3.forward;
			break;
		}
		
		transform.RotateAroundLocal(rotateAround, Speed * Time.deltaTime);
	}
}
