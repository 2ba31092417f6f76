/*
 * Subtracts each hit from health and deactivates the building once health drops to zero.
 */
using UnityEngine;

public class DestructableBuildingScript : MonoBehaviour {
	
	[SerializeField]
	private int health = 50;
	
	public void GetHit(int damage, bool byFire) {
		health -= damage;
		
		//the building falls
		if (health <= 0) {
			gameObject.SetActive(false);
		}
	}
}
