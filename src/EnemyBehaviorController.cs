using UnityEngine;

public class EnemyBehaviorController : MonoBehaviour {
	
	//which pool list the enemy belongs to (dinosaurs are the enemy list)
	public enum EnemyType {
		dinosaur,
		snack,
		spider
	}
	
	public EnemyType myEnemyType;
	
	//its slot in its pool list
	public int enemyIndex;
	
	[SerializeField]
	private Animation myAnimation;
	[SerializeField]
	private string reactAnimationName;
	
	//the raw and cooked looks of a snack
	[SerializeField]
	private GameObject rawObject;
	[SerializeField]
	private GameObject cookedObject;
	
	//fresh from the pool
	public void SetSpawnState() {
		rawObject.SetActive(true);
		cookedObject.SetActive(false);
		GetComponent<EnemyIdleBehavior>().ResetState();
	}
	
	//a snack touched by fire
	public void CookEnemy() {
		rawObject.SetActive(false);
		cookedObject.SetActive(true);
	}
	
	//heard the roar: face the player
	public void React() {
		Vector3 playerPosition = SimManager.instance.curPlayer.transform.position;
		transform.LookAt(new Vector3(playerPosition.x, transform.position.y, playerPosition.z));
		myAnimation.CrossFade(reactAnimationName, 0.2f);
	}
}
