/*
 * Each time it is enabled, cross-fades to the idle clip and stops the rigidbody.
 */
using UnityEngine;

public class MateIdleBehavior : MonoBehaviour {
	
	[SerializeField]
	private Animation myAnimation;
	[SerializeField]
	private string idleAnimationName;
	
	//stand idle while enabled
	void OnEnable() {
		myAnimation.CrossFade(idleAnimationName, 0.3f);
		rigidbody.velocity = Vector3.zero;
	}
}
