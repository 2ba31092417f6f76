// Stand-ins for the camera add-ons: MobileSimpleRpgCamera (the camera rig: only its yaw) and
// SmoothLookAt (turns its object toward a target).
using UnityEngine;

public class MobileSimpleRpgCamera : MonoBehaviour {
	private float originYaw;

	void Start() {
		originYaw = transform.eulerAngles.y;
	}

	public void ChangeOriginRotation(float yaw) {
		originYaw = yaw;
		ResetToOriginalRotation();
	}

	public void ResetToOriginalRotation() {
		Vector3 e = transform.eulerAngles;
		transform.eulerAngles = new Vector3(e.x, originYaw, e.z);
	}
}

public class SmoothLookAt : MonoBehaviour {
	public Transform target;

	[SerializeField]
	private float damping = 6.0f;

	void LateUpdate() {
		if (target) {
			Quaternion look = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * damping);
		}
	}
}
