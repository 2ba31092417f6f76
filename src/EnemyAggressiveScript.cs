using UnityEngine;

public class EnemyAggressiveScript : MonoBehaviour {
	
	[SerializeField]
	private Animation myAnimation;
	
	//animation names
	[SerializeField]
	private string idleAnimationName;
	[SerializeField]
	private string deathAnimationName;
	
	//whether the enemy is dead
	public bool dead;
	
	//the name shown on the target panel
	public string enemyName;
	
	[SerializeField]
	private int maxHealth = 20;
	[SerializeField]
	private int attackDamage = 5;
	
	//the experience a kill gives
	[SerializeField]
	private int experience = 100;
	
	private int curHealth;
	
	//the unscaled values, so scaling never compounds
	private int initHealth;
	private int initAttack;
	
	void Awake() {
		initHealth = maxHealth;
		initAttack = attackDamage;
		curHealth = maxHealth;
	}
	
	//scale the enemy based on the level of the player, on the mate's curve
	public void UpdateStatsForLevel(int playerLevel) {
		maxHealth = Mathf.CeilToInt(initHealth * (1 + (playerLevel - 1) / 10.0f));
		attackDamage = Mathf.CeilToInt(initAttack * (1 + (playerLevel - 1) / 6.0f));
		
		curHealth = maxHealth;
		dead = false;
	}
	
	//returns whether the enemy still stands after the hit
	public bool Bitten(int damage, bool byPlayer, bool byFire, bool byRider) {
		if (dead) {
			return false;
		}
		
		curHealth -= damage;
		SimManager.instance.UpdateTargetFromEnemy(gameObject, enemyName, GetCurHealthPercentage());
		
		if (curHealth <= 0) {
			dead = true;
			myAnimation.CrossFade(deathAnimationName, 0.2f);
			SimManager.instance.KilledEnemy(experience, gameObject);
		}
		
		return !dead;
	}
	
	//stop fighting
	public void ReturnToIdle() {
		myAnimation.CrossFade(idleAnimationName, 0.2f);
	}
	
	public float GetCurHealthPercentage() {
		return ((float)curHealth / maxHealth);
	}
}
