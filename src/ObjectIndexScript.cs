using UnityEngine;

public class ObjectIndexScript : MonoBehaviour {
	
	//a treasure's kind
	public int index;
}
