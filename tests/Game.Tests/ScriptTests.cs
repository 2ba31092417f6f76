/*
 * Runs the island's other scripts in the scene to check their timing and numbers. Covered are
 * explosions, fireballs, the skill cooldown button, the fish, and the mate's fighting, levelling,
 * howling, sleeping and eating. Enemies and snack sheep are taken from the pools through
 * SimManager and placed by hand. Extra explosions and fireballs are cloned from scene objects, and
 * Host.Run moves time forward between the checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

//the other scripts, as the scene runs them
public class ScriptTests
{
	/// <summary>
	/// Health as a fraction of the maximum, read from the enemy script.
	/// </summary>
	static float HealthOf(GameObject enemy) => enemy.GetComponent<EnemyAggressiveScript>().GetCurHealthPercentage();

	/// <summary>
	/// Clones the scene object with that name, so the copy is named "(Clone)" after the source.
	/// </summary>
	static GameObject Spawn(string prefab, Vector3 position) => (GameObject)Object.Instantiate(Island.Find(prefab), position, Quaternion.identity);

	[Fact]
	public void AnExplosionHurtsLiveEnemiesAndBuildingsAndCooksSnacks()
	{
		SimManager sim = Island.Start(("curLevel", 5));
		GameObject raptor = Island.Enemy(0, new Vector3(0, 0, 200));
		GameObject sheep = sim.GetSnackSheep(1)[0];
		sheep.transform.position = new Vector3(1, 0, 200);
		GameObject building = Island.Find("building");
		building.transform.position = new Vector3(2, 0, 200);

		Spawn("explosionPrefab", new Vector3(0, 0, 200));
		Host.Run(0.1f);
		// One explosion takes the raptor from 28/28 to 18/28, a loss of 10 out of 28.
		Assert.Equal(18f / 28f, HealthOf(raptor), 4);
		Assert.True(Island.Child(sheep, "cooked").activeSelf);
		Assert.False(Island.Child(sheep, "raw").activeSelf);

		raptor.GetComponent<EnemyAggressiveScript>().Bitten(100, true, false, false);
		Host.Run(0.1f);
		// The bite kills the raptor, and at level 5 that kill is worth 100 of 3,000.
		Assert.Equal("100/3,000", Island.Text("experienceLabel"));
		// The first explosion already hit the building. It is still standing before each of the
		// next four and falls only after the last, and none of these explosions adds experience.
		for (int i = 0; i < 4; i++)
		{
			Assert.True(building.activeSelf);
			Spawn("explosionPrefab", new Vector3(0, 0, 200));
			Host.Run(0.1f);
		}
		Assert.False(building.activeSelf);
		Assert.Equal("100/3,000", Island.Text("experienceLabel"));
		// Spent explosions remove themselves within two seconds.
		Host.Run(2);
		Assert.DoesNotContain(Host.Objects, go => go.name == "explosionPrefab(Clone)");
	}

	[Fact]
	public void AFireballFliesCooksSnacksOnItsWayAndExplodesOnAnEnemy()
	{
		SimManager sim = Island.Start();
		GameObject raptor = Island.Enemy(0, new Vector3(0, 0, 160));
		GameObject sheep = sim.GetSnackSheep(1)[0];
		sheep.transform.position = new Vector3(0, 0, 155);
		GameObject fireball = Spawn("fireballPrefabs", new Vector3(0, 0, 150));

		Host.Run(0.1f);
		// After 0.1 s the fireball has moved 2 to 3 units, about 20 to 30 units a second.
		Assert.InRange(fireball.transform.position.z, 152, 153);
		Host.Run(0.5f);
		Assert.True(Island.Child(sheep, "cooked").activeSelf);
		Assert.False(fireball);
		// The sheep at z 155 is cooked on the way. The fireball ends at the raptor at z 160,
		// leaving it at 0.1 health and an explosion clone behind.
		Assert.Equal(0.1f, HealthOf(raptor), 4);
		Assert.Contains(Host.Objects, go => go.name == "explosionPrefab(Clone)");
	}

	[Fact]
	public void AFireballHitsABuildingOrIsGoneAfterFourSeconds()
	{
		Island.Start();
		DestructableBuildingScript building = Island.Find("building").GetComponent<DestructableBuildingScript>();
		GameObject toBuilding = Spawn("fireballPrefabs", new Vector3(-40, 0, 55));
		GameObject toNothing = Spawn("fireballPrefabs", new Vector3(0, 0, 300));
		Host.Run(3.9f);
		Assert.False(toBuilding);
		// The building starts at 50 health and loses 12 and then 6 from the one fireball's hit.
		Assert.Equal(50 - 12 - 6, Island.Field<int>(building, "health"));
		// With nothing to hit, a fireball lasts more than 3.9 s and less than 4.1 s.
		Assert.True(toNothing);
		Host.Run(0.2f);
		Assert.False(toNothing);
	}

	[Fact]
	public void SkillButtonFillsDownOverItsCooldownThenIsReadyOnce()
	{
		Island.Start();
		// At start, attack 2's button already reports ready.
		Assert.True(Island.Find("attack2CooldownSprite").GetComponent<SkillButton>().InUseSkill());
		SkillButton button = Island.Find("attackCooldownSprite").GetComponent<SkillButton>();
		UISprite fill = button.GetComponent<UISprite>();

		button.Fire(1f);
		Host.Run(0.5f);
		// A one-second cooldown is half drained after 0.5 s and not ready.
		Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
		Assert.False(button.InUseSkill());

		Host.Run(0.6f);
		Assert.Equal(0f, fill.fillAmount);
		// Once the fill reaches 0, readiness is reported a single time, and the next call is false
		// again.
		Assert.True(button.InUseSkill());
		Assert.False(button.InUseSkill());
	}

	[Fact]
	public void FishSwimAndTurnUntilTurnedOffResumeWhenOnAndAreEaten()
	{
		SimManager sim = Island.Start();
		GameObject fish = Island.Find("fish0");
		FishScript script = fish.GetComponent<FishScript>();
		Vector3 start = fish.transform.position;
		float yaw = fish.transform.eulerAngles.y;
		// Sixteen seconds is long enough for the fish to both move more than 1 unit and turn.
		Host.Run(16);
		Assert.True(Vector3.Distance(fish.transform.position, start) > 1);
		Assert.NotEqual(yaw, fish.transform.eulerAngles.y, 1);

		script.enabled = false;
		// The 1.1 s pause lets the fish settle before its yaw is read, and with the script off the
		// yaw then holds for 20 s.
		Host.Run(1.1f);
		yaw = fish.transform.eulerAngles.y;
		Host.Run(20);
		Assert.Equal(yaw, fish.transform.eulerAngles.y, 3);

		// Turning the script back on resets the yaw to 0 at once, before any time passes.
		script.enabled = true;
		Assert.Equal(0f, fish.transform.eulerAngles.y);
		Host.Run(16);
		Assert.NotEqual(0f, fish.transform.eulerAngles.y, 1);

		Island.Mate.GetComponent<MateBehaviorController>().EatFish(fish);
		Host.Run(1.1f);
		Transform mouth = Island.Find("mouthTreatPosition").transform;
		// An eaten fish is parented to the mouth point, frozen there, and gives 150 experience.
		Assert.Equal(mouth, fish.transform.parent);
		Assert.Equal(mouth.position, fish.transform.position);
		Assert.True(fish.rigidbody.isKinematic);
		Assert.Equal("150/1,000", Island.Text("experienceLabel"));

		// ResetState puts the fish back at its stored initial position.
		script.ResetState();
		Assert.Equal(script.initPosition, fish.transform.position);
	}

	[Fact]
	public void TheMateFightsItsTargetLandingEachBiteHalfASecondIn()
	{
		SimManager sim = Island.Start(Island.Bonded);
		GameObject mate = Island.Mate;
		MateAggressiveScript fighter = mate.GetComponent<MateAggressiveScript>();
		Animation animation = Island.Child(mate, "model").GetComponent<Animation>();
		GameObject raptor = Island.Enemy(0, mate.transform.position + new Vector3(0, 0, 15));
		sim.UpdateTargetEnemy(raptor, "Raptor", 1f);
		Assert.True(fighter.enabled);
		Assert.False(mate.GetComponent<MateFollowBehavior>().enabled);
		Assert.Equal(1f, fighter.GetCurHealthPercentage());

		// Steps of 0.02 s for at most 10 s, until a bite or claw animation starts.
		for (int i = 0; i < 500 && !(animation.IsPlaying("bite") || animation.IsPlaying("claw")); i++)
			Host.Run(0.02f);
		Assert.InRange(Vector3.Distance(mate.transform.position, raptor.transform.position), 3, 6);
		// The damage lands 0.5 s into the attack: at 0.46 s the raptor is whole, and at 0.50 s it
		// is at 0.75, with the target slider showing the same value.
		Host.Run(0.46f);
		Assert.Equal(1f, HealthOf(raptor));
		Host.Run(0.04f);
		Assert.Equal(0.75f, HealthOf(raptor));
		Assert.Equal(0.75f, Island.Slider("targetHealthSlider"));

		// An enemy placed 1 unit ahead makes the mate back off to more than 3 units within 1.5 s.
		raptor.transform.position = mate.transform.position + mate.transform.forward;
		Host.Run(1.5f);
		Assert.True(Vector3.Distance(mate.transform.position, raptor.transform.position) > 3);

		sim.LoseTarget();
		Assert.False(fighter.enabled);
		Assert.True(mate.GetComponent<MateFollowBehavior>().enabled);
	}

	[Fact]
	public void TheMateGrowsAndStrengthensWithItsLevel()
	{
		SimManager sim = Island.Start(Island.Bonded.Append(("mateCurrentLevel", 11)).ToArray());
		MateAggressiveScript fighter = Island.Mate.GetComponent<MateAggressiveScript>();
		//its first fight starts it after the load scaled it: level 12 still scales the base 50
		sim.UpdateTargetEnemy(Island.Enemy(0, Island.Mate.transform.position + new Vector3(0, 0, 15)), "Raptor", 1f);
		Host.Run(0.1f);
		// Level 12 gives 105 max health, a scale of 1.1, attack 15 and a speed of 10.11. Calling
		// it a second time with 12 leaves the attack at 15, so the stats do not pile up.
		fighter.UpdateStatsForLevel(12);
		Assert.Equal(105, Island.Field<int>(fighter, "maxHealth"));
		Assert.Equal(1.1f, Island.Mate.transform.localScale.x, 4);
		Assert.Equal(15, fighter.GetAttackPower());
		Assert.Equal(10.11f, Island.Field<float>(fighter, "movementSpeed"), 4);
		fighter.UpdateStatsForLevel(12);
		Assert.Equal(15, fighter.GetAttackPower());
	}

	[Fact]
	public void TheMateHowlsThenFollowsAgainIgnoringCommandsMeanwhile()
	{
		Island.Start(Island.Bonded);
		MateBehaviorController mate = Island.Mate.GetComponent<MateBehaviorController>();
		// During the howl, Sit is ignored: the body stays free and the mate is not following until
		// the howl ends, within 1.4 s.
		mate.Howl();
		mate.Sit();
		Assert.False(Island.Mate.rigidbody.isKinematic);
		Assert.False(mate.isFollowing);
		Host.Run(1.4f);
		Assert.True(mate.isFollowing);
		Assert.True(Island.Mate.GetComponent<MateFollowBehavior>().enabled);
	}

	[Fact]
	public void TheMateSleepsWakesTakesDenModeAndResets()
	{
		Island.Start(Island.Bonded);
		GameObject mate = Island.Mate;
		MateBehaviorController controller = mate.GetComponent<MateBehaviorController>();
		// Sleep switches off both follow and idle and freezes the mate, and waking goes back to
		// following.
		controller.GoToSleep();
		Assert.False(mate.GetComponent<MateFollowBehavior>().enabled || mate.GetComponent<MateIdleBehavior>().enabled);
		Assert.True(mate.rigidbody.isKinematic);
		controller.WakeUp();
		Assert.True(mate.GetComponent<MateFollowBehavior>().enabled);

		// Den mode reaches idle and its animation within 0.6 s.
		controller.SetDenMode(true, false);
		Host.Run(0.6f);
		Assert.True(mate.GetComponent<MateIdleBehavior>().enabled);
		Assert.True(Island.Child(mate, "model").GetComponent<Animation>().IsPlaying("idle"));

		// The reset unbonds the mate and stops both follow and fighting.
		controller.ResetMate();
		Assert.False(controller.isBonded);
		Assert.False(mate.GetComponent<MateFollowBehavior>().enabled || mate.GetComponent<MateAggressiveScript>().enabled);
	}

	[Fact]
	public void TheMateEatsASnackHeldInItsMouth()
	{
		SimManager sim = Island.Start(Island.Bonded);
		GameObject sheep = sim.GetSnackSheep(1)[0];
		Island.Mate.GetComponent<MateBehaviorController>().EatSnack(sheep);
		// The snack is parented to the mouth collider but placed at the treat point. Its collider
		// is off, its body frozen and it is marked eaten, and after 0.1 s it has given 150
		// experience.
		Assert.Equal(Island.Find("mouthCollider").transform, sheep.transform.parent);
		Assert.Equal(Island.Find("mouthTreatPosition").transform.position, sheep.transform.position);
		Assert.False(sheep.collider.enabled);
		Assert.True(sheep.rigidbody.isKinematic && sheep.GetComponent<EnemyIdleBehavior>().isEaten);
		Assert.True(Island.Child(Island.Mate, "model").GetComponent<Animation>().IsPlaying("eat"));
		Host.Run(0.1f);
		Assert.Equal("150/1,000", Island.Text("experienceLabel"));
	}
}
