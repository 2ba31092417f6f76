using UnityEngine;

public class FireballScript : MonoBehaviour {
	
	//the explosion prefab that will be created when the fireball hits an obstacle
	[SerializeField]
	private GameObject explosionPrefab;
	
	//the speed the fireball will move
	private float projectileSpeed = 25.0f;
	
	//the damage the fireball will deal
	public int projectileDamage = 10;
	
	// Use this for initialization
	void Start () {
		//move in the direction it is pointing
		rigidbody.AddForce(transform.forward * projectileSpeed, ForceMode.VelocityChange);
		
		//scale the damage by the player's level
		int curLevel = SimManager.instance.GetPlayerLevel();
		// This is the same level scaling as the explosion: base 10 at level 3 gives (int)16.0 =
		// 16. It runs in Start, so it applies only to fireballs spawned after the level is known.
		projectileDamage = (int)(projectileDamage * (1 + curLevel / 5.0f));

		//if it doesn't hit anything, destroy it after a few seconds so it doesn't clog up the scene
		Invoke("DestroySelf" ,4.0f);
	}
	
	//handle collisions
	private void OnTriggerEnter(Collider col) {
		//destroy itself when it collides with ground, walls, enemies, or buildings
		if (col.gameObject.tag == "Ground" || col.gameObject.tag == "Walls" || col.gameObject.tag == "Enemy" || col.gameObject.tag == "Building") {
			//hit an enemy
			if (col.tag == "Enemy") {
				// An Enemy-tagged collider must have an EnemyAggressiveScript, because the result
				// is dereferenced right after.
				EnemyAggressiveScript enemy = col.GetComponent<EnemyAggressiveScript>();
			
				//make sure it is not a dying enemy
				if (!enemy.dead) {
					col.GetComponent<EnemyAggressiveScript>().Bitten(projectileDamage, false, true, false);
					
					Instantiate(explosionPrefab, transform.position, Quaternion.identity);

					// A fireball that touches a dead enemy is neither destroyed nor exploded, so
					// it keeps flying until a later hit or the 4 second timeout.
					Destroy(gameObject);
				}
			}
			else if (col.tag == "Building") {
				col.GetComponent<DestructableBuildingScript>().GetHit(projectileDamage, true);
				
				Instantiate(explosionPrefab, transform.position, Quaternion.identity);

				Destroy(gameObject);
			}
			//this means we hit a level object
			else {
				// Ground and Walls hits only spawn the explosion, which then applies its own
				// damage through its trigger.
				Instantiate(explosionPrefab, transform.position, Quaternion.identity);

				Destroy(gameObject);
			}
		}
		else if (col.tag == "Snack") {
			// A Snack is cooked without destroying the fireball, so one fireball can cook several
			// snacks along its path.
			col.GetComponent<EnemyBehaviorController>().CookEnemy();
		}
	}
	
	//destroy itself
	private void DestroySelf() {
		Destroy(gameObject);
	}
}
