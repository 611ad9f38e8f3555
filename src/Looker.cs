using UnityEngine;

/// <summary>
/// Sits on the camera and hands its transform to the scripts that look along it.
/// </summary>
public class Looker : MonoBehaviour {
	public static Transform cameraTransform;

	void Awake(){
		cameraTransform = transform;
	}
}
