// Stand-ins for the LeanTween and iTween add-ons: linear tweens run frame by frame by a
// component, as the add-ons do; no easing curves.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour {
	private class Tween {
		public GameObject target;
		public string callback;
		public float from, to, time, elapsed;
		public bool rollZ;
	}

	private static LeanTween driver;
	private static List<Tween> tweens = new List<Tween>();

	private static void Add(Tween tween) {
		//the add-on runs its tweens from a hidden object of its own
		if (!driver) {
			tweens = new List<Tween>();
			driver = new GameObject("~LeanTween").AddComponent<LeanTween>();
		}
		tweens.Add(tween);
	}

	//sends the callback by name with the value each frame
	public static void value(GameObject go, string callbackName, float from, float to, float time) {
		Add(new Tween { target = go, callback = callbackName, from = from, to = to, time = time });
	}

	public static void rotateY(GameObject go, float to, float time) {
		Add(new Tween { target = go, from = go.transform.localEulerAngles.y, to = to, time = time });
	}

	//rolls to the angle the closest way round, as the add-on does
	public static void rotateZ(GameObject go, float to, float time) {
		float from = go.transform.localEulerAngles.z;
		Add(new Tween { target = go, from = from > 180 ? from - 360 : from, to = to, time = time, rollZ = true });
	}

	public static void cancel(GameObject go) {
		tweens.RemoveAll(t => t.target == go);
	}

	void Update() {
		foreach (Tween t in tweens.ToArray()) {
			if (!tweens.Contains(t)) {
				continue;
			}
			if (!t.target) {
				tweens.Remove(t);
				continue;
			}
			t.elapsed += Time.deltaTime;
			float v = Mathf.Lerp(t.from, t.to, t.elapsed / t.time);
			if (t.callback == null) {
				Vector3 e = t.target.transform.localEulerAngles;
				t.target.transform.localEulerAngles = t.rollZ ? new Vector3(e.x, e.y, v) : new Vector3(e.x, v, e.z);
			}
			else {
				t.target.SendMessage(t.callback, v);
			}
			if (t.elapsed >= t.time) {
				tweens.Remove(t);
			}
		}
	}
}

public class iTween : MonoBehaviour {
	private Vector3 start, end, amount;
	private float time, elapsed;
	private bool shake;
	private string oncomplete;
	private GameObject oncompletetarget;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	//moves to "position" over "time", then sends "oncomplete" to "oncompletetarget"
	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.start = target.transform.position;
		tween.end = (Vector3)args["position"];
		tween.time = System.Convert.ToSingle(args["time"]);
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = (args["oncompletetarget"] as GameObject) ?? target;
	}

	//jiggles within +-amount, then puts the object back
	public static void ShakePosition(GameObject target, Vector3 amount, float time) {
		iTween tween = target.AddComponent<iTween>();
		tween.start = tween.end = target.transform.position;
		tween.amount = amount;
		tween.time = time;
		tween.shake = true;
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed >= time) {
			transform.position = end;
			if (oncomplete != null) {
				oncompletetarget.SendMessage(oncomplete);
			}
			Destroy(this);
		}
		else if (shake) {
			transform.position = start + new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
		}
		else {
			transform.position = Vector3.Lerp(start, end, elapsed / time);
		}
	}
}
