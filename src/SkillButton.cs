using UnityEngine;

public class SkillButton : MonoBehaviour {
	
	//the amount of time the cooldown is
	private float coolTime = 0.0f;
	
	private float coolTimeMax = 0.5f;
	
	//the sprite that shows the cooldown fill
	private UISprite filledSprite;
	
	//determines whether or not cooldown is happening
	public bool InUseSkill() {
		// A coolTime at or below zero counts as ready, so a button that never cooled down is ready
		// too. On success it re-arms the timer to coolTimeMax.
		if (coolTime <= 0.0f) {
			coolTime = coolTimeMax;
			return true;
		}
		else {
			return false;
		}
	}
	
	private bool isCooling = false;
	
	// Use this for initialization
	void Start () {
		filledSprite = GetComponent<UISprite>();
		
		//don't cooldown at first
		coolTime = 0.0f;
	}
	
	//when the button is pressed, set the cooldown
	public void Fire(float newCoolTime) {
		// Each press replaces the max, so the fill ratio is always taken against the most recent
		// cooldown length.
		coolTimeMax = newCoolTime;
		coolTime = coolTimeMax;
		isCooling = true;
	}
	
	// Update is called once per frame
	void Update () {
		//when an item is clicked
		if (isCooling) {
			//decreasing cooldown
			if (coolTime > 0.0f) {
				coolTime -= Time.deltaTime;
				
				//figurie out the percentage of the sprite that should be filled
				float spriteFillPercent = 1.0f - (coolTimeMax - coolTime) / coolTimeMax;
				
				//lerp this on the upgrade item
				filledSprite.fillAmount = spriteFillPercent;
			}
			//finish cooldown
			else {
				isCooling = false;
				//reset to full cooldown
				filledSprite.fillAmount = 0.0f;
			}
		}
	}
}
