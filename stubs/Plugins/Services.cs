// Stand-ins for the outside services the game calls, not rebuilt: UniRate (the app-store rating
// prompt) and AMenu (the ad SDK). They log what was asked; no ad or video is ever shown.
using UnityEngine;

public class UniRate : MonoBehaviour {
	public void UniRateUserWantToRate() {
		Debug.Log("rate: the player was asked to rate the game");
	}
}

public class AMenu {
	//there without any scene object
	public static AMenu mInstance = new AMenu();

	//no video is shown, so none is watched: only a test's own call sets this
	public bool videoWatched = false;

	public void showRateCenter(int placement) {
		Debug.Log("ad: placement " + placement);
	}

	public void showToastOnUiThread(string text) {
		Debug.Log("toast: " + text);
	}

	public void showVideoMsg(string text, System.Action<bool> callback) {
		Debug.Log("video: " + text);
		callback(videoWatched);
	}
}
