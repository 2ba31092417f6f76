using UnityEngine;

public class MateAggressiveScript : MonoBehaviour {

	[SerializeField]
	private Animation myAnimation;
	
	// transform of the enemy's target
	private Transform targetTransform;
	
	//transform of this enemy
	private Transform myTransform;
	
	//rigidbody of this enemy
	private Rigidbody myRigidbody;
	
	//whether or not the enemy can preform an action such as blocking or attacking
	private bool canDoAction;
	
	//whether the enemy is dead
	public bool dead;
	
	//the initial health of the enemy
	[SerializeField]
	private int maxHealth;
	
	//the current health of the enemy
	private int curHealth;
	
	//animation names
	[SerializeField]
	private string idleAnimationName;
	[SerializeField]
	private string walkForwardAnimationName;
	[SerializeField]
	private string walkBackwardAnimationName;
	[SerializeField]
	private string hitAnimationName;
	[SerializeField]
	private string[] attackAnimationNames;
	[SerializeField]
	private string fireballAnimationName;
	[SerializeField]
	private string deathAnimationName;
	
	//the fireball prefabs for each fire color
	[SerializeField]
	private GameObject[] fireballPrefabs;
	
	//the position the fireballs are launched from
	[SerializeField]
	private Transform fireballLaunchPosition;
	
	//sounds
	[SerializeField]
	private AudioClip deathSound;
	[SerializeField]
	private AudioClip attackSound;
	[SerializeField]
	private AudioClip fireballSound;
	
	//whether the enemy is locked on and can't move
	public bool lockedOn;
	
	//the initial max health (used to reset it when scaling for a level)
	private int initHealth;
	
	//the index for the fireball object that should show up when the santa puppy shoots (based on level of player)
	private int fireColorIndex;
	
	//the range the enemy can attack from (when it reaches this distance, it stops and attacks)
	[SerializeField]
	private float attackDistance = 3.0f;
	
	//the damage the enemy deals
	[SerializeField]
	private int attackDamage = 5;
	[SerializeField]
	private int initAttack = 5;
	
	//the speed that the enemy moves
	[SerializeField]
	private float movementSpeed = 10.0f;
	[SerializeField]
	private float initMovementSpeed = 10.0f;
	
	//the beetle's current level
	private int myLevel = 1;

	//the distance from the player
	public enum Distance{
		tooclose,
		close,
		medium,
		far
	}
	//the distance at which to stop approaching the player
	private Distance playerDistance = Distance.far;
	
	//the direction the enemy should move in
	public enum Directions {
		forward,
		backward,
		left,
		right,
		still
	}
	private Directions enemyMovementState = Directions.still;
	
	//the state of the player
	public enum FightState {
		punching,
		blocking,
		moving,
		still,
		beaten
	}
	public FightState curFightState = FightState.still;
	
	//the very first approach will be a run
	private bool firstApproach = true;
	
	// Use this for initialization
	void Start () {
		//assign transform and rigidbody (should have a rigidbody anyway because I set it auto on the prefab)
		myTransform = transform;
		myRigidbody = rigidbody;
		
		// initHealth keeps the unscaled maxHealth, so later level scaling always starts from the
		// base and never compounds. A level scaled before Start has set it already.
		curHealth = maxHealth;
		if (initHealth == 0) {
			initHealth = maxHealth;
		}
	}
	
	//when it gets spawned and activated
	void OnEnable() {
		myTransform = transform;
		
		//reset the enemy and get the target
		curHealth = maxHealth;
		// Pooled enemies are re-enabled, so every piece of per-life state is reset here and not
		// only in Start.
		dead = false;
		firstApproach = true;
		canDoAction = true;
		// SimManager.curTarget is read once on enable. A target that changes later is not picked
		// up until the next re-enable.
		curFightState = FightState.moving;
		
		//get the target
		targetTransform = SimManager.instance.curTarget;
		
		//set look at script's target to the puppy
		GetComponent<SmoothLookAt>().target = targetTransform;
		GetComponent<SmoothLookAt>().enabled = true;
		
		//update the reactions to the target at an interval
		InvokeRepeating("UpdateReactions", 0.4f, 0.4f);
	}
	
	void OnDisable() {
		CancelInvoke("UpdateReactions");
	}
	
	//get the attack power for the game manager to determine how close the player is to losing
	public int GetAttackPower() {
		return attackDamage;
	}
	
	//set the fire color when it is first initialized
	public void SetFireColor(int newColor) {
		fireColorIndex = newColor;
	}
	
	//scale the enemies based on the level of the player
	public void UpdateStatsForLevel(int playerLevel) {
		// This guard covers a call made before Start has set initHealth.
		if (initHealth == 0) {
			initHealth = maxHealth;
		}
		
		myLevel = playerLevel;
		
		// Health grows by 10% per level above 1: base 20 at level 5 gives ceil(28.0) = 28.
		maxHealth = Mathf.CeilToInt(initHealth * (1 + (playerLevel  - 1)/ 10.0f));
		// Attack grows by one sixth per level above 1: base 5 at level 4 gives ceil(7.5) = 8.
		attackDamage = Mathf.CeilToInt(initAttack * (1 + (playerLevel  - 1)/ 6.0f));
		
		//movement speed increases very slightly based on level
		movementSpeed = initMovementSpeed + (myLevel - 1)/100.0f;
		
		//spawn characters if they are dead
		dead = false;
		
		//scale if it is a puppy, not a beetle
		if (tag == "Puppy") {
			//determine the new scale
			float newScale = 0.5f + (myLevel - 1) / 90.0f;
			
			//set new scale
			myTransform = transform;
			myTransform.localScale = new Vector3(newScale, newScale, newScale);
		}
		else {
			float newScale = 1.0f + (myLevel - 1) / 110.0f;
			
			//set new scale
			myTransform = transform;
			myTransform.localScale = new Vector3(newScale, newScale, newScale);
		}
	}
	
	// Update is called once per frame
	void Update () {
		//start idling if it is not moving or attacking
		if (!myAnimation.isPlaying && !dead) {
			// Once an animation has ended, the enemy is allowed to act again even if the
			// AllowAction invoke is still pending.
			canDoAction = true;
			myAnimation.CrossFade(idleAnimationName, 1.0f);
		}
	}
	
	//do movement in fixed update
	void FixedUpdate() {
		if (!dead) {
			// Y keeps the current vertical velocity so gravity still applies. The Z values are
			// only passed through, and movement itself is done by Translate.
			Vector3 moveSpeeds = new Vector3(0.0f, myRigidbody.velocity.y, 0);
			
			switch (enemyMovementState) {
				case Directions.forward:
					moveSpeeds = new Vector3(0.0f, myRigidbody.velocity.y, movementSpeed);
					WalkForward(moveSpeeds);
					break;
				case Directions.backward:
					moveSpeeds = new Vector3(0.0f, myRigidbody.velocity.y, -movementSpeed);
					WalkBackward(moveSpeeds);
					break;
				case Directions.still:
					//idle animation is handled by the update funciton
					
					//stop the enemy from sliding around
					if(!myRigidbody.isKinematic){
						myRigidbody.velocity = Vector3.zero;
					}
					break;
			}
		}
	}
	
	
	public void UpdateReactions() {
		if (!dead) {
			//put if it is not blocking here so the enmey still alts around it
			if (!lockedOn) {
				//update the enemy based on new player distance
				float playerDist = Vector3.Distance(targetTransform.position, myTransform.position);
				
				//update what state the enemy should be in
				if (playerDist > attackDistance + 10.0f) {
					playerDistance = Distance.far;
				}
				else if (playerDist > attackDistance + 3.0f) {
					playerDistance = Distance.medium;
				}
				else if (playerDist > attackDistance) {
					playerDistance = Distance.close;
				}
				else {
					playerDistance = Distance.tooclose;
				}
				
				//call this here because don't know what order the functions from the two scripts will get called in
				ReactToPlayer();
			}
		}
	}
	
	//the logic on how the enemy should move in relation to the player
	private void ReactToPlayer() {
		if (playerDistance == Distance.far) {
			// move towards the player
			curFightState = FightState.moving;
			enemyMovementState = Directions.forward;
			
		}
		else if (playerDistance == Distance.medium) {
			// firstApproach makes the enemy run straight in once, without the stop-and-decide
			// pause, until its first attack.
			if (!firstApproach) {
				//stop walking and decide to attack or block
				PlayIdle();
				curFightState = FightState.still;
				enemyMovementState = Directions.still;
				
				
				//random float between 0.0f and 1.0f
				float choiceOfMove = Random.Range(0.0f, 1.0f);
				
				//run forward
				if (choiceOfMove <= 0.8) {
					if (canDoAction) {
						enemyMovementState = Directions.forward;
						curFightState = FightState.moving;
						
						PauseAction();
						Invoke("AllowAction", 1.0f);
					}
				}
			}
			else {
				//run forwards the first time
				enemyMovementState = Directions.forward;
				curFightState = FightState.moving;
			}
			
		}
		else if (playerDistance == Distance.close) {
			if (!firstApproach) {
				//stop walking and decide to attack or block
				//demo will normally have it attacking not blocking
				enemyMovementState = Directions.still;
				
				//random float between 0.0f and 1.0f
				float choiceOfMove = Random.Range(0.0f, 1.0f);
				
				//attack
				if (choiceOfMove <= 0.8f) {
					if (canDoAction) {
						Attack();
						
						curFightState = FightState.punching;
					}
				}
				//don't attack
				else {
					if (canDoAction) {
						enemyMovementState = Directions.forward;
						curFightState = FightState.moving;
						
						PauseAction();
						Invoke("AllowAction", 1.0f);
					}
				}
			}
			else {
				//run towards the player and attack
				Attack();
				
				curFightState = FightState.punching;
				firstApproach = false;
			}
		}
		//escape from player if the player is in the front
		else if (playerDistance == Distance.tooclose) {
			curFightState = FightState.moving;
			enemyMovementState = Directions.backward;
		}
	}
	
	//can make any moves related to animations again
	public void SetCanDoAction() {
		canDoAction = true;
	}
	
	//the enemy fires off a fireball at the player
	public void ShootFireball() {
		if (canDoAction) {
			//reset transform - for some reason my transform defaults to null when instantinating?
			if (myTransform == null) {
				myTransform = transform;
			}
			
			//instantiate a fireball from the beetle's mouth
			myAnimation.Stop();
			myAnimation.CrossFade(fireballAnimationName, 0.1f);
			AudioSource.PlayClipAtPoint(fireballSound, myTransform.position);
			
			//instatiate the fireball prefab for the given fire color
			GameObject newFireball = (GameObject)Instantiate(
				fireballPrefabs[fireColorIndex],
				fireballLaunchPosition.position,
				myTransform.rotation
			);
			//turn it up so it will go higher and it is easier for the player to dodge
			newFireball.transform.Rotate(13.0f, 0, 0);
		}
	}
	
	//attempt to attack during running attack
	private void Attack() {
		//audio stuff
		myAnimation.Stop();
		audio.PlayOneShot(attackSound);
		
		//does a random attack animation
		myAnimation.CrossFade(attackAnimationNames[Random.Range(0, attackAnimationNames.Length)], 0.2f);
		// Damage lands 0.5 s into the swing, and control returns at 1 s.
		Invoke("AttackHitCheck", 0.5f);
		
		//call the secnd function for returning idle to the player (but only play if not dying)
		Invoke("AllowAction", 1.0f);
		PauseAction();
		
		enemyMovementState = Directions.still;
	}
	
	
	//check to see if the enemy's attack hit the target, if it should
	private void AttackHitCheck() {
		if (targetTransform != null) {
			// The target must carry an EnemyAggressiveScript to take damage. If it has none, the
			// attack silently misses.
			EnemyAggressiveScript hitObject = targetTransform.GetComponent<EnemyAggressiveScript>();
			
			if (hitObject) {
				//send damage from enemy to get hit to the player
				if (hitObject.Bitten(attackDamage, false, false, false)) {
					//send an update to the SimManager to trigger GetAttackedScreen.cs
					SimManager.instance.UpdateTargetEnemy(targetTransform.gameObject, hitObject.enemyName, hitObject.GetCurHealthPercentage());
				}
			}
		}
	}
	
	//allow the enemy to do actions again
	private void AllowAction() {
		canDoAction = true;
	}
	
	//not allow the enemy to do actions
	private void PauseAction() {
		canDoAction = false;
	}
	
	//walk towards the player and begin to attack
	private void WalkForward(Vector3 moveSpeeds) {
		//instead of transform.forward, should use the vector value to know where to translate
		myAnimation.CrossFade(walkForwardAnimationName, 0.2f);
		
		// Translate moves along local Z in space units per second, independent of the physics
		// velocity.
		myTransform.Translate(0.0f, 0.0f, movementSpeed * Time.deltaTime);
	}
	
	
	//walk away from the player
	private void WalkBackward(Vector3 moveSpeeds) {
		myAnimation.CrossFade(walkBackwardAnimationName, 0.2f);
		//instead of transform.forward, should use the vector value to know where to translate
		
		myTransform.Translate(0.0f, 0.0f, -movementSpeed * Time.deltaTime);
	}
	
	//go back to idling
	private void PlayIdle() {
		if (curFightState != FightState.still && !dead) {
			myAnimation.CrossFade(idleAnimationName, 0.2f);
		}
	}
	
	//send that the enemy lost the target (this is an animation event)
	private void LoseTarget() {
		SimManager.instance.LoseTarget();
	}
	
	//get the current health
	public int GetCurHealth() {
		return curHealth;
	}
	
	//set the current health if an enemy healing mechanic is ever planned
	public void SetCurHealth(int newHealth) {
		curHealth = newHealth;
	}
	
	//get the current health as a percentage
	public float GetCurHealthPercentage() {
		// With maxHealth 0 this division gives NaN or Infinity instead of throwing.
		return ((float)curHealth / maxHealth);
	}
}
