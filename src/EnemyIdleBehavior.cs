using UnityEngine;

public class EnemyIdleBehavior : MonoBehaviour {
	
	[SerializeField]
	private Animation myAnimation;
	[SerializeField]
	private string idleAnimationName;
	
	//whether it is held in a mouth
	public bool isEaten;
	
	//held in a mouth: stop
	public void Eaten() {
		isEaten = true;
		CancelInvoke();
		rigidbody.velocity = Vector3.zero;
	}
	
	public void ResetState() {
		isEaten = false;
		myAnimation.CrossFade(idleAnimationName, 0.2f);
	}
}
