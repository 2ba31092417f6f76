using UnityEngine;

public class MateFollowBehavior : MonoBehaviour {
	
	//what the mate is doing while this script moves it
	private enum FollowState {
		following,
		goingHome,
		home,
		sitting
	}
	
	private FollowState curState = FollowState.following;
	
	//the speed the mate moves
	[SerializeField]
	private float moveSpeed = 8.0f;
	
	//the distance at which it stops behind the player
	[SerializeField]
	private float followDistance = 4.0f;
	
	//where it goes home to
	private Vector3 homePosition;
	private bool homeSet = false;
	
	//in den mode home is the nest
	private bool denMode = false;
	
	//flying follows at the player's height
	private bool isFlying = false;
	
	void Start() {
		//home is where it started, unless it was born somewhere
		if (!homeSet) {
			homePosition = transform.position;
			homeSet = true;
		}
	}
	
	void FixedUpdate() {
		Vector3 target;
		
		if (curState == FollowState.following) {
			target = SimManager.instance.curPlayer.transform.position;
			
			if (!isFlying) {
				target.y = transform.position.y;
			}
			
			if (Vector3.Distance(target, transform.position) <= followDistance) {
				return;
			}
		}
		else if (curState == FollowState.goingHome) {
			target = GetHome();
			
			if (Vector3.Distance(target, transform.position) < 0.1f) {
				curState = FollowState.home;
				return;
			}
		}
		else {
			return;
		}
		
		//face where it goes and step there
		transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
		float step = Mathf.Min(moveSpeed * Time.deltaTime, Vector3.Distance(target, transform.position));
		transform.position += Vector3.Normalize(target - transform.position) * step;
	}
	
	private Vector3 GetHome() {
		if (denMode) {
			return SimManager.instance.GetDenCenter().position;
		}
		
		return homePosition;
	}
	
	public void StartFollowing() {
		curState = FollowState.following;
	}
	
	public void ReturnHome() {
		curState = FollowState.goingHome;
	}
	
	public void Sit() {
		curState = FollowState.sitting;
	}
	
	//follow again from where it is
	public void Reset() {
		curState = FollowState.following;
	}
	
	public void SetFlying() {
		isFlying = true;
	}
	
	public void SetGrounded() {
		isFlying = false;
	}
	
	public void SetDenMode(bool isInDen) {
		denMode = isInDen;
	}
	
	//a newborn stays where it was born
	public void SetBornVariables(Vector3 bornPosition) {
		homePosition = bornPosition;
		homeSet = true;
		curState = FollowState.home;
	}
}
