using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	//the attack shown on the stats panel
	public int attackDamage;
	
	//the attack at level 1
	[SerializeField]
	private int baseAttack = 10;
	
	//the share of damage that worn armour takes off
	public float damageReduction;
	
	[SerializeField]
	private Animation myAnimation;
	
	//animation names
	[SerializeField]
	private string idleAnimationName;
	[SerializeField]
	private string flyAnimationName;
	[SerializeField]
	private string deathAnimationName;
	[SerializeField]
	private string roarAnimationName;
	[SerializeField]
	private string sleepAnimationName;
	
	[SerializeField]
	private AudioClip roarSound;
	
	//the rider models on the player's back
	[SerializeField]
	private GameObject[] riders;
	
	//the damage the rider deals each second
	[SerializeField]
	private int riderDamage = 5;
	
	//the control objects for two sticks and for one
	[SerializeField]
	private GameObject[] dualJoysticks;
	[SerializeField]
	private GameObject singleJoystick;
	
	[SerializeField]
	private ParticleSystem levelUpParticles;
	
	public bool isDead;
	public bool isAsleep;
	public bool isFlying;
	
	//-1 when no rider is on
	private int riderIndex = -1;
	
	//the enemy the rider is attacking
	private Transform riderTarget;
	private bool riderAttacking;
	
	public void SetAttackDamage(int level) {
		attackDamage = Mathf.CeilToInt(baseAttack * (1 + (level - 1) / 5f));
	}
	
	//grow with the level, as the mate does
	public void SetSize(int level) {
		float newScale = 1.0f + (level - 1) / 110.0f;
		transform.localScale = new Vector3(newScale, newScale, newScale);
	}
	
	public void UpdateDamageReduction(int armorCount) {
		damageReduction = 0.1f * armorCount;
	}
	
	public void LandOnGround() {
		isFlying = false;
		myAnimation.CrossFade(idleAnimationName, 0.2f);
		SimManager.instance.PlayerIsGrounded();
	}
	
	public void TakeFlight() {
		isFlying = true;
		myAnimation.CrossFade(flyAnimationName, 0.2f);
		SimManager.instance.PlayerIsFlying();
	}
	
	public void SetRiderIndex(int index) {
		for (int i = 0; i < riders.Length; i++) {
			riders[i].SetActive(i == index);
		}
		
		riderIndex = index;
	}
	
	public void HideRiders() {
		foreach (GameObject rider in riders) {
			rider.SetActive(false);
		}
		
		riderIndex = -1;
		PauseRiderAttack();
	}
	
	//when a new target is picked, the rider goes for it
	public void RiderPowerActiveCheck() {
		if (riderIndex >= 0 && !(riderAttacking && riderTarget == SimManager.instance.curTarget)) {
			PauseRiderAttack();
			riderTarget = SimManager.instance.curTarget;
			riderAttacking = true;
			InvokeRepeating("RiderAttack", 1.0f, 1.0f);
		}
	}
	
	public void PauseRiderAttack() {
		riderAttacking = false;
		CancelInvoke("RiderAttack");
	}
	
	//bite the target once a second until it is gone or dead
	private void RiderAttack() {
		EnemyAggressiveScript enemy = (riderTarget && riderTarget.gameObject.activeSelf) ? riderTarget.GetComponent<EnemyAggressiveScript>() : null;
		
		if (enemy == null || enemy.dead) {
			PauseRiderAttack();
		}
		else {
			enemy.Bitten(riderDamage, false, false, true);
		}
	}
	
	public void SetDualJoysticks(bool dual) {
		foreach (GameObject stick in dualJoysticks) {
			stick.SetActive(dual);
		}
		
		singleJoystick.SetActive(!dual);
	}
	
	public void PlayerKilled() {
		isDead = true;
		myAnimation.CrossFade(deathAnimationName, 0.2f);
	}
	
	public void ResetState() {
		isDead = false;
		isAsleep = false;
		myAnimation.CrossFade(idleAnimationName, 0.2f);
	}
	
	public void LeveledUp() {
		levelUpParticles.Play();
	}
	
	public void PlayFamilyRoar() {
		myAnimation.CrossFade(roarAnimationName, 0.2f);
		AudioSource.PlayClipAtPoint(roarSound, transform.position);
	}
	
	//stop running so energy can refill
	public void OutOfEnergy() {
		SimManager.instance.StopRunning();
	}
	
	//a new game's player
	public void ResetData(int level) {
		SetAttackDamage(level);
		SetSize(level);
		HideRiders();
	}
	
	public void Sleep() {
		isAsleep = true;
		myAnimation.CrossFade(sleepAnimationName, 0.2f);
	}
	
	public void WakeUp() {
		isAsleep = false;
		myAnimation.CrossFade(idleAnimationName, 0.2f);
	}
}
