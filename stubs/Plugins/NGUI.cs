// Stand-in for NGUI, the UI add-on: labels, sprites, sliders, the tweeners the game plays and
// NGUITools.SetActive. Nothing is drawn; the values are kept and the tweens run frame by frame.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
	public float fillAmount = 1.0f;
}

public class UISlider : MonoBehaviour {
	private float mValue = 1.0f;

	//kept within 0..1
	public float sliderValue {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class HUDText : MonoBehaviour {
}

public class UIFollowTarget : MonoBehaviour {
	public Transform target;
}

public abstract class UITweener : MonoBehaviour {
	public float duration = 1.0f;
	private float factor;
	private float direction = 1.0f;

	//runs from->to (forward) or back
	public void Play(bool forward) {
		direction = forward ? 1.0f : -1.0f;
		enabled = true;
	}

	//back to the start of the current direction
	public void Reset() {
		factor = direction < 0 ? 1.0f : 0.0f;
		Sample(factor);
	}

	void Update() {
		factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
		Sample(factor);
		if (factor == (direction > 0 ? 1.0f : 0.0f)) {
			enabled = false;
		}
	}

	protected abstract void Sample(float f);
}

public class TweenAlpha : UITweener {
	public float from = 1.0f;
	public float to = 1.0f;
	public float alpha = 1.0f;

	protected override void Sample(float f) {
		alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) {
		transform.localPosition = Vector3.Lerp(from, to, f);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f) {
		transform.localScale = Vector3.Lerp(from, to, f);
	}
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		if (go) {
			go.SetActive(state);
		}
	}
}
