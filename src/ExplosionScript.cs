using UnityEngine;

public class ExplosionScript : MonoBehaviour {
	
	//the damage the projectiles will deal
	[SerializeField]
	private int projectileDamage = 5;
	
	// Use this for initialization
	void Start () {
		//scale the damage by the player's level
		int curLevel = SimManager.instance.GetPlayerLevel();
		// Level 0 keeps the base damage, and each level adds a fifth: base 5 at level 5 gives 10,
		// and at level 7 gives (int)12.0 = 12.
		projectileDamage = (int)(projectileDamage * (1 + curLevel / 5.0f));
		
		//the blast is over after a second
		Destroy(gameObject, 1.0f);
	}

	//handle collisions
	private void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "Enemy") {
			EnemyAggressiveScript enemy = col.GetComponent<EnemyAggressiveScript>();
			
			// A dying enemy is skipped, so one explosion never damages a corpse again.
			if (!enemy.dead) {
				col.GetComponent<EnemyAggressiveScript>().Bitten(projectileDamage, false, true, false);
			}
		}
		else if (col.gameObject.tag == "Building") {
			col.GetComponent<DestructableBuildingScript>().GetHit(projectileDamage, true);
		}
		else if (col.tag == "Snack") {
			// Anything tagged Snack has to carry an EnemyBehaviorController, because the result of
			// GetComponent is used here without a check.
			col.GetComponent<EnemyBehaviorController>().CookEnemy();
		}
	}
}
