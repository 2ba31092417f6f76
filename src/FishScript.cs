using UnityEngine;

public class FishScript : MonoBehaviour {
	
	private Transform myTransform;
	
	private Rigidbody myRigidbody;
	
	public Vector3 initPosition;
	
	[SerializeField]
	private Animation myAnimation;
	
	//speed of movement
	private float moveSpeed = 0.04f;
	
	//enum for how the fish should be tilted (up, down, or none)
	private enum Tilt {
		up,
		down,
		even
	}
	
	private Tilt tiltState = Tilt.even;
	
	//enum for the speed the fish should be swimming
	
	private enum Speed {
		still,
		slow,
		normal,
		fast
	}
	
	private Speed swimSpeed = Speed.normal;
	
	//the speed that the fish will be swimming at when not still
	[SerializeField]
	private float normalSpeed = 1.0f;
	
	//range for fish tilt (animation)
	private float minTiltTime = 2.0f;
	private float maxTiltTime = 7.0f;
	
	//range for fish turning in a direction
	private float minTurnTime = 10.0f;
	private float maxTurnTime = 15.0f;
	
	// Use this for initialization
	void Start () {
	    myTransform = transform;
		// The rigidbody is cached here, so every velocity write below assumes the fish has one.
		myRigidbody = rigidbody;
		
		//set the fish to tilt up or down (leaning to it's side) at an interval
		Invoke("TiltFish", Random.Range(minTiltTime, maxTiltTime));
		//turn the fish 180 degrees in the other direction at an interval
		Invoke("TurnAround", Random.Range(minTurnTime, maxTurnTime));
		
		// This call both sets the first speed and starts the self-rescheduling ChangeSpeed chain.
		ChangeSpeed();
		
		//need an invoke reapting that resets the movement speed because they keep getting affected for some reason
		InvokeRepeating("ResetMoveSpeed", 0.5f, 0.5f);
	}
	
	void OnEnable() {
		// myTransform is null on the very first enable, which happens before Start, so this block
		// only runs on re-enables and Start does not double-schedule.
		if (myTransform != null) {
			myTransform.eulerAngles = Vector3.zero;
		
			//set the fish to tilt up or down (leaning to it's side) at an interval
			Invoke("TiltFish", Random.Range(minTiltTime, maxTiltTime));
			//turn the fish 180 degrees in the other direction at an interval
			Invoke("TurnAround", Random.Range(minTurnTime, maxTurnTime));
			
			// OnDisable cancelled the ChangeSpeed chain, so calling it here restarts it.
			ChangeSpeed();
			
			//and the speed correction that Start set up
			InvokeRepeating("ResetMoveSpeed", 0.5f, 0.5f);
		}
	}
	
	//if this fish gets turned off
	void OnDisable() {
		swimSpeed = Speed.still;
		
		//cancel all invokes
		CancelInvoke();
	}
	
	//method to turn the fish off/pause it
	public void CancelAllInvokes() {
		swimSpeed = Speed.still;
		CancelInvoke();
	}
	
	//method for when it gets eaten
	public void Eaten() {
		// The three invokes are cancelled by name, so ResetMoveSpeed keeps running while the fish
		// is held in a mouth.
		CancelInvoke("TiltFish");
		CancelInvoke("ChangeSpeed");
		CancelInvoke("TurnAround");
		
		Invoke("DestroySelf", 0.5f);
	}
	
	//once it gets eaten, stop its tweens
	private void DestroySelf() {
		// Cancelling the tweens stops the rotate and speed tweens from moving the eaten fish. The
		// GameObject itself is not destroyed here.
		LeanTween.cancel(gameObject);
	}
	
	//turn the fish 180 degrees
	public void TurnAround() {
		//set the fish to still, so it won't move with the lerp if it is fast
		StopMoving();
		
		
		// The turn is relative: a fish at yaw 90 tweens to 270 over 1 s.
		LeanTween.rotateY(gameObject, myTransform.eulerAngles.y + 180.0f, 1.0f);
		
		//invoke the method again to  repeat the maneuver
		Invoke("TurnAround", Random.Range(minTurnTime, maxTurnTime));
	}
	
	//method for fish to switch its speed at an interval
	private void ChangeSpeed() {
		// Random.Range with ints excludes the upper bound, so the values are 0 to 9: 0 to 1 gives
		// normal (20%), 2 to 7 gives slow (60%) and 8 to 9 gives still (20%).
		int random = Random.Range(0, 10);
		//%20 chance of normal speed
		if (random < 2) {
			swimSpeed = Speed.normal;
		}
		//%60 chance of slow speed
		else if (random >= 2 && random <= 7) {
			swimSpeed = Speed.slow;
		}
		//%20 chance of still
		else {
			swimSpeed = Speed.still;
		}
		
		if (swimSpeed == Speed.still) {
			StopMoving();
		}
		else if (swimSpeed == Speed.slow) {
			// The speed tweens from its current value to a quarter of normalSpeed over 1 s, with
			// SetMoveSpeed applying each step. With normalSpeed 1 the target is 0.25.
			LeanTween.value(gameObject, "SetMoveSpeed", moveSpeed, normalSpeed / 4.0f, 1.0f);
		}
		else if (swimSpeed == Speed.normal) {
			LeanTween.value(gameObject, "SetMoveSpeed", moveSpeed, normalSpeed, 1.0f);
		}
		
		// Speed.fast is never picked above, so the next change always comes after 2 to 7 s.
		if (swimSpeed == Speed.fast) {
			Invoke("ChangeSpeed", Random.Range(minTiltTime / 3, maxTiltTime / 3));
		}
		else {
			Invoke("ChangeSpeed", Random.Range(minTiltTime, maxTiltTime));
		}
	}
	
	//method to set fish to tilt up or down (roll along the side)
	private void TiltFish() {
		//pick a random direction to tilt fish
		if (Random.Range(0, 2) == 0) {
			LeanTween.rotateZ(gameObject, 20.0f, 1.0f);
		}
		else {
			LeanTween.rotateZ(gameObject, -20.0f, 1.0f);
		}
		
		//invoke the method again to  repeat the maneuver
		Invoke("TiltFish", Random.Range(minTiltTime, maxTiltTime));
	}
	
	//flip the direction of the fish tilt
	private void FlipFishTilt() {
		// The duration grows as moveSpeed shrinks: at 0.04 it is 125 s, and at moveSpeed 0 it
		// divides by zero.
		LeanTween.rotateY(gameObject, -myTransform.eulerAngles.y, 5.0f / moveSpeed);
	}
	
	private void ResetMoveSpeed() {
		if (!myRigidbody.isKinematic) {
			// Z is local, so the fish always swims along its own facing while gravity is kept on
			// Y.
			myRigidbody.velocity = myTransform.TransformDirection(0.0f, rigidbody.velocity.y, moveSpeed);
		}
	}
	
	private void StopMoving() {
		moveSpeed = 0;
		
		if (!myRigidbody.isKinematic) {
			myRigidbody.velocity = myTransform.TransformDirection(0.0f, rigidbody.velocity.y, moveSpeed);
		}
		
	}
	
	//set the move speed
	private void SetMoveSpeed(float newVal) {
		moveSpeed = newVal;
		
		if (!myRigidbody.isKinematic) {
			myRigidbody.velocity = myTransform.TransformDirection(0.0f, rigidbody.velocity.y, moveSpeed);
		}
	}
	
	//reset stats when a new day starts
	public void ResetState() {
		// Only the position is reset. Rotation, speed and the invokes are left as they are.
		myTransform.position = initPosition;
	}

}
