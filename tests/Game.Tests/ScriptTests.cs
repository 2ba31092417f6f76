using UnityEngine;
using Xunit;

public class ScriptTests
{
	[Fact]
	public void SkillButtonFillsDownOverItsCooldownThenIsReadyOnce()
	{
		Island.Start();
		SkillButton button = Island.Find("attackCooldownSprite").GetComponent<SkillButton>();
		UISprite fill = button.GetComponent<UISprite>();

		button.Fire(1f);
		Host.Run(0.5f);
		Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
		Assert.False(button.InUseSkill());

		Host.Run(0.6f);
		Assert.Equal(0f, fill.fillAmount);
		Assert.True(button.InUseSkill());
		Assert.False(button.InUseSkill());
	}
}
