using UnityEngine;

public class MateBehaviorController : MonoBehaviour {
	//this class will control what mode the puppy is in
	
	//transform of this object
	private Transform myTransform;
	
	//the animation player
	[SerializeField]
	private Animation myAnimation;
	
	//the egg object that will be destroyed when hatched
	[SerializeField]
	private GameObject myEgg;
	
	//reference to sphere collider (for scaling)
	[SerializeField]
	private SphereCollider mouthCollider;
	
	//position that food and snacks will be
	[SerializeField]
	private Transform mouthTreatPosition;
	
	//the idle script
	[SerializeField]
	private MateIdleBehavior myIdleBehavior;
	
	//the following script
	[SerializeField]
	private MateFollowBehavior myFollowBehavior;
	
	//the aggressive script
	[SerializeField]
	private MateAggressiveScript myAggressiveBehavior;
	
	//following animation name
	[SerializeField]
	private string walkAnimationName;
	
	//howling animation name
	[SerializeField]
	private string howlAnimationName;
	
	//eating animation name
	[SerializeField]
	private string eatAnimationName;
	
	//barking animation name
	[SerializeField]
	private string barkAnimationName;
	
	//sleeping animation name
	[SerializeField]
	private string sleepAnimationName;
	
	//if the player pets the bestie
	[SerializeField]
	private ParticleSystem myLoveParticles;
	
	//the sound of the bestie howling
	[SerializeField]
	private AudioClip howlSound;
	
	//the sound of the bestie barking
	[SerializeField]
	private AudioClip barkSound;
	
	//the sound of the player petting the bestie
	[SerializeField]
	private AudioClip loveSound;
	
	//the sound of the bestie eating
	[SerializeField]
	private AudioClip chewSound;
	
	//the sound of the puppy hatching
	[SerializeField]
	private AudioClip hatchSound;
	
	//the current treat that the bestie is trying to eat
	private GameObject curTreat;
	
	//boolean for if the puppy is bonded
	public bool isBonded;
	
	//boolean that tells if the puppy is currently following the player (updates when the player goes off camera since the puppy is always following)
	public bool isFollowing;
	
	//boolean for if the egg is hatched
	public bool isHatched;
	
	//index of the mate
	public int mateIndex;
	
	//tells if the puppy can act (for instance, while it is eating it can't follow the player)
	private bool canAct = true;
	
	 // Use this for initialization
	public void Start () {
		myTransform = transform;
		
		// This throws if howlAnimationName is not a clip on myAnimation.
		myAnimation[howlAnimationName].speed = 1.2f;
	}
	
	//the method for when the egg gets hatchd
	public void HatchEgg(bool showEffects) {
		
		isHatched = true;
		// Hatching must re-enable the aggressive script's actions, or the first fight would wait
		// on its idle reset.
		myAggressiveBehavior.SetCanDoAction();
		myAnimation.gameObject.SetActive(true);
		
		myEgg.SetActive(false);
		// The egg is held kinematic before hatching. Physics is turned on so the follow behaviour
		// can move the body.
		rigidbody.isKinematic = false;
		
		if (showEffects) {
			AudioSource.PlayClipAtPoint(hatchSound, myTransform.position);
			//play howl sound
			AudioSource.PlayClipAtPoint(howlSound, myTransform.position);
		}
		// FollowPlayer does nothing while canAct is false, for example during a howl or a treat
		// walk.
		FollowPlayer();
	}
	
	
	//reset stats when a new day starts
	public void ResetMate() {
		//wake up and start idling (will only do this if the den mode is active, unless the puppy is aggressive)
		rigidbody.isKinematic = false;
		myIdleBehavior.enabled = true;
		myFollowBehavior.enabled = false;
		myAggressiveBehavior.enabled = false;
		
		// isHatched is left untouched, so a reset mate stays hatched.
		myFollowBehavior.Reset();
		isBonded = false;
	}
	
	//get petted and play animation
	public void GetLoved() {
		myLoveParticles.Play();
		audio.PlayOneShot(loveSound);
		Debug.Log("Getting Loved");
		
		if (isHatched) {
			myAnimation.CrossFade(barkAnimationName, 0.3f);
			audio.PlayOneShot(barkSound);
		}
	}
	
	//called after the player enters the den
	public void GoToSleep() {
		
		if (isHatched) {
			myIdleBehavior.enabled = false;
			myFollowBehavior.enabled = false;
			rigidbody.isKinematic = true;
		}
	}
	
	//called after the player exits the den
	public void WakeUp() {
		
		if (isHatched) {
			FollowPlayer();
		}
	}
	
	//start the monster skirmish
	public void StartFighting() {
		
		// Fighting only switches on for a mate that is following. A sitting or idling mate stays
		// out of the fight.
		if (isHatched && isFollowing) {
			myFollowBehavior.enabled = false;
			myAggressiveBehavior.enabled = true;
		}
	}
	
	//stop the monster skirmish
	public void StopFighting() {
		
		if (isHatched && isFollowing) {
			myFollowBehavior.enabled = true;
			
			//need to reset follow script so it doesn't continue going to the last monster it attacked
			myFollowBehavior.StartFollowing();
			myAggressiveBehavior.enabled = false;
		}
	}
	
	//turn everything on and start following
	public void FollowPlayer() {
		
		if (canAct && isHatched) {
			rigidbody.isKinematic = false;
			myIdleBehavior.enabled = false;
			myFollowBehavior.enabled = true;
			myFollowBehavior.StartFollowing();
			isFollowing = true;
		}
	}
	
	//return home and stop following
	public void ReturnHome() {
		
		if (canAct && isHatched) {
			myFollowBehavior.ReturnHome();
			isFollowing = false;
		}
	}
	
	//start idling
	public void Idle() {
		
		if (canAct && isHatched) {
			rigidbody.isKinematic = false;
			myIdleBehavior.enabled = true;
			myFollowBehavior.enabled = false;
			GetComponent<SmoothLookAt>().enabled = false;
			isFollowing = false;
		}
	}
	
	//start idling and stop the bestie from following the player
	public void Sit() {
		
		if (canAct && isHatched) {
			myIdleBehavior.enabled = false;
			myFollowBehavior.Sit();
			myFollowBehavior.enabled = false;
			
			//smoothly rotate to look at the target
			GetComponent<SmoothLookAt>().enabled = true;
			
			//apparently is not staying frozen
			rigidbody.isKinematic = true;
			isFollowing = false;
		}
	}
	
	//play the howl animation and come back to follow player
	public void Howl() {
		
		if (canAct && isHatched) {
			myIdleBehavior.enabled = false;
			myFollowBehavior.enabled = false;
			
			myAnimation.CrossFade(howlAnimationName, 0.1f);
			audio.PlayOneShot(howlSound);
			// The 1.3 s delay is set against the howl clip, which is sped up to 1.2x in Start.
			Invoke("EndHowl", 1.3f);
			
			// canAct blocks every other command until EndHowl restores it.
			canAct = false;
			isFollowing = false;
		}
	}
	
	//method to call after howling to go back to what the puppy was doing before
	private void EndHowl() {
		// canAct must be restored first, because FollowPlayer checks it.
		canAct = true;
		
		FollowPlayer();
	}
	
	//puppy gets a treat from the player
	public void EatTreat(GameObject newTreat) {
		
		if (canAct && isHatched) {
			curTreat = newTreat;
			myIdleBehavior.enabled = false;
			myFollowBehavior.enabled = false;
			GetComponent<SmoothLookAt>().enabled = false;
			
			rigidbody.isKinematic = true;
			
			//first face the ball, then move towards it (smoothlook might be a little off because it moves after the lookat is called)
			myTransform.LookAt(newTreat.transform.position);
			
			//make the puppy walk for a few seconds over to the treat, then eat it
			//lerp where the animal should move
			Vector3 lerpedResult;
			
			//special thing for the dog because it is so small
			if (tag == "Puppy") {
				// This stops 1.5 units short of the treat on the side facing the mate: a treat 5
				// units away leaves a 3.5 unit walk.
				lerpedResult = LerpByDistance(newTreat.transform.position, myTransform.position, 1.5f);
			}
			else {
				lerpedResult = LerpByDistance(newTreat.transform.position, myTransform.position, 2.0f);
			}
			
			// iTween calls EatTheTreat on this object after 2 s. Until then canAct stays false.
			iTween.MoveTo(gameObject, iTween.Hash("position", lerpedResult, "time", 2.0f, "easetype", "linear", "oncompletetarget", gameObject, "oncomplete", "EatTheTreat"));
			myAnimation.CrossFade(walkAnimationName, 0.1f);
			
			canAct = false;
			isFollowing = false;
		}
	}
	
	//method to destroy the current treat
	private void DestroyTreat() {
		if (curTreat != null) {
			Destroy(curTreat);
		}
	}
	
	//eat the treat and destroy it afterwards
	private void EatTheTreat() {
		//play animation
		myAnimation.CrossFade(eatAnimationName, 0.4f);
		audio.PlayOneShot(chewSound);
		// canAct comes back immediately, so a new command in the next 2 s can override the pending
		// FollowPlayer. The eaten treat is still destroyed, even if a new one has been given.
		canAct = true;
		
		//go back to following
		Invoke("FollowPlayer", 2.0f);
		
		//destroy treat after eating
		Destroy(curTreat, 2.0f);
	}
	
	//when the player enters the den
	public void EnteredDen() {
	}
	
	//when the bot should follow the player away from the den
	public void SetBondedMode(bool shouldFollow = true) {
		// Both parameters are ignored here, so this always starts following.
		isBonded = true;
		isFollowing = true;
		myFollowBehavior.enabled = true;
		myFollowBehavior.StartFollowing();
		myIdleBehavior.enabled = false;
	}
	
	//when the bot should stay in the den and not wander outside of it
	public void SetDenMode(bool isInDen, bool shouldFollow = true) {
		
		if (isHatched) {
			isBonded = true;
			
			myFollowBehavior.SetDenMode(isInDen);
			
			if (shouldFollow) {
				myIdleBehavior.enabled = false;
			}
			else {
				// The delay lets the follow script apply den mode before Idle switches behaviours.
				// Idle also needs canAct.
				Invoke("Idle", 0.5f);
			}
			
			myAggressiveBehavior.SetCanDoAction();
		}
	}
	
	//when the bot leave the den
	public void ExitDen() {
		
		if (isFollowing && isHatched) {
			//set to new patroling functions
			if (isHatched) {
				myFollowBehavior.Reset();
			}
		}
	}
	
	//***lerp stuff for snake

	//this is vector based linear
	public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x)
	{
		// This returns the point x units from A toward B: A at (0,0,0), B at (10,0,0) and x 2 give
		// (2,0,0). When A equals B, Normalize gives zero and the result is A.
		return x * Vector3.Normalize(B - A) + A;
	}

	//this is time based
	private Vector3 Lerp(Vector3 start, Vector3 end, float percent)
	{
		return(start+percent*(end-start));
	}

	//***eating for fish & mouse
	public void EatSnack(GameObject eatObject){
		
		// Parenting to the mouth makes the snack follow the jaw. It must have an EnemyIdleBehavior
		// and a rigidbody.
		eatObject.transform.parent = mouthCollider.transform;
		eatObject.GetComponent<EnemyIdleBehavior>().Eaten();
		eatObject.transform.position = mouthTreatPosition.position;
		eatObject.transform.localEulerAngles = mouthTreatPosition.localEulerAngles;
		// With the collider off, the held snack cannot trigger the mouth again or be eaten twice.
		eatObject.collider.enabled = false;
		eatObject.rigidbody.isKinematic = true;
		myAnimation.CrossFade(eatAnimationName, 0.5f);
		AudioSource.PlayClipAtPoint(chewSound, myTransform.position);

		//INCREASE THE TREAT COUNTER
		SimManager.instance.EatTreat();
	}

	public void EatFish(GameObject eatObject){
		eatObject.transform.parent = mouthTreatPosition;
		eatObject.transform.position = mouthTreatPosition.position;
		eatObject.transform.localEulerAngles = mouthTreatPosition.localEulerAngles;
		eatObject.GetComponent<FishScript>().Eaten();
		Debug.Log(eatObject.rigidbody.isKinematic);
		// Velocity is only cleared while the body is non-kinematic, so it must happen before the
		// isKinematic switch below.
		if(!eatObject.rigidbody.isKinematic){
			eatObject.rigidbody.velocity = Vector3.zero;
		}
		
		eatObject.rigidbody.isKinematic = true;
		AudioSource.PlayClipAtPoint(chewSound, myTransform.position);
		
		//INCREASE THE TREAT COUNTER
		SimManager.instance.EatTreat();
	}
}
