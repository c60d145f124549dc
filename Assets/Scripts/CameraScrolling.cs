using UnityEngine;

/// <summary>
/// Follows a target on the ground plane (the ball while the camera is focused on it, nothing while
/// cameraControl follows the player). endZoom closes in on the last block of a won level, in slow
/// motion until WaitForEnd puts the time scale back.
/// </summary>
public class CameraScrolling : MonoBehaviour {

	private Transform target;
	private bool zooming = false;

	public void SetTarget (Transform target, bool snap) {
		this.target = target;
		if (snap && target != null)
			transform.position = followPosition ();
	}

	public void endZoom (Transform target) {
		this.target = target;
		zooming = true;
		Time.timeScale = 0.5f;
	}

	private void LateUpdate () {
		if (target == null)
			return;
		transform.position = Vector3.Lerp (transform.position, followPosition (), 0.1f);
		if (zooming && camera.fieldOfView > 25f) {
			camera.fieldOfView -= 0.5f;
			camera.orthographicSize -= 0.05f;
		}
	}

	private Vector3 followPosition () {
		Vector3 pos = transform.position;
		pos.x = target.position.x;
		pos.z = target.position.z;
		// In 3D the camera stands 6 units behind what it looks at, as cameraControl places it.
		if (GetComponent<cameraControl> ().cam3D)
			pos.z -= 6;
		return pos;
	}
}
