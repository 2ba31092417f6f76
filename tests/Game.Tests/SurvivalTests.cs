/*
 * Tests the island simulation end to end. Island.Start seeds saved values and builds the scene,
 * Island.Reload rebuilds it from what was saved, and Host.Run advances simulated time so timers,
 * drains and fades can be checked. Checks go through UI lookups (Text, Shown, Slider), saved
 * PlayerPrefs, components found in the scene and Host.Objects. Each test starts its own island, so
 * nothing carries over between them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

//SimManager: the save, the survival loop, treasure, music, pools, fighting, levels
public class SurvivalTests
{
	[Fact]
	public void StartRestoresTheSavedGame()
	{
		// Level 3 gives max health 200, since the other tests show 100 at level 1 and 150 at level
		// 2, which is 50 more per level.
		SimManager sim = Island.Start(("curLevel", 3), ("curExperience", 200), ("colorIndex", 2), ("ColorItems3", 1), ("FireItems1", 1),
			("ArmorItems0", 1), ("WearingArmor0", 1), ("WearingArmor21", 1), ("TreatCount0", 4), ("Fossil2", 5), ("TotalTreasure", 1234),
			("RiderIndex", 2), ("ControlSettings", 1), ("ActivateShadows", 1), ("ActivateBlood", 1), ("GameQuality", 1), ("DenFound", 1),
			("HasMate", 1), ("Mate0", 1), ("mateCurrentLevel", 2), ("HasPup1", 1), ("pup1CurrentLevel", 6));

		Assert.Equal("3", Island.Text("stats_levelLabel"));
		Assert.Equal("200/200", Island.Text("stats_healthLabel"));
		// The need for level L is 1000 * (1 + (L - 1) / 2), so level 3 needs 1000 * 2 = 2,000.
		Assert.Equal("200/2,000", Island.Text("experienceLabel"));
		Assert.Equal("altAnimalColors2", Island.Field<Material>(sim, "playerMat").mainTexture.name);
		Assert.False(Island.Shown("colorUnlockables3Lock"));
		Assert.True(Island.Shown("colorUnlockables4Lock"));
		Assert.False(Island.Shown("fireUnlockables1Lock"));
		Assert.False(Island.Shown("armorUnlockables0Lock"));
		Assert.True(Island.Shown("armorPieces0") && Island.Shown("armorPieces21"));
		// The two worn pieces, 0 and 21, together give 0.2.
		Assert.Equal(0.2f, Island.Player.damageReduction, 3);
		Assert.Equal("x4", Island.Text("treatCountLabels0"));
		Assert.Equal("x5", Island.Text("fossilCountLabels2"));
		Assert.Equal("1,234", Island.Text("totalTreasureLabel"));
		Assert.True(Island.Shown("riders1"));
		Assert.False(Island.Shown("lockedRiderPowerButton"));
		Assert.Equal("riderPower2", Island.Find("riderPowerButtonSprite").GetComponent<UISprite>().spriteName);
		Assert.True(Island.Shown("lockedAttack2Button"));
		Assert.True(Island.Shown("dualJoysticks0"));
		Assert.False(Island.Shown("singleJoystick"));
		Assert.Equal(LightShadows.Soft, Island.Find("gameDirLight").GetComponent<Light>().shadows);
		Assert.True(sim.IsBloodOn());
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.True(sim.isDaytime);
		// With DenFound set, the player starts at the den, the same point used for respawning in
		// the den test.
		Assert.Equal(new Vector3(50, 0, 50), Island.Player.transform.position);
		Assert.True(Island.Shown("denActions"));
		Assert.False(Island.Shown("outsideActions"));
		Assert.Equal("2", Island.Text("mate_levelLabel"));
		Assert.True(Island.Mate.GetComponent<MateBehaviorController>().isBonded);
		Assert.Equal("6", Island.Text("pup1_levelLabel"));
		Assert.True(Island.Find("pup1Prefab(Clone)").GetComponent<MateBehaviorController>().isHatched);
		// Asserting no exceptions catches failures in Start that no UI check would show.
		Assert.Equal(0, Host.exceptions);
	}

	[Fact]
	public void StartPlacesThePlayerAtTheBeachOrAtThePortalItCameThrough()
	{
		Island.Start();
		// With no PreviousLevel saved, the player starts at the beach, 10 units above the ground.
		Assert.Equal(new Vector3(0, 10, -100), Island.Player.transform.position);

		Island.Start(("PreviousLevel", 2));
		Assert.Equal(new Vector3(-80, 0, 20), Island.Player.transform.position);
		Assert.Equal(45f, Camera.main.transform.eulerAngles.y, 2);
		// The saved PreviousLevel is overwritten with 1 once the portal placement has been used.
		Assert.Equal(1, PlayerPrefs.GetInt("PreviousLevel"));
	}

	[Fact]
	public void MaxHealthAfterAReloadIsMaxHealthAfterLevelling()
	{
		SimManager sim = Island.Start();
		// 1000 takes level 1 to 2, and the next 1500 exactly fills level 2, so the player ends at
		// level 3 with 0 left over.
		sim.GainExperience(1000);
		sim.GainExperience(1500);
		Host.Run(0.1f);
		Assert.Equal("200/200", Island.Text("stats_healthLabel"));

		// The reload must rebuild max health from the saved level; a full 200/200 shows it is not
		// reset to the level 1 value.
		Island.Reload();
		Assert.Equal("3", Island.Text("stats_levelLabel"));
		Assert.Equal("200/200", Island.Text("stats_healthLabel"));
	}

	[Fact]
	public void HungerAndThirstDrainAfterTheDelay()
	{
		Island.Start();
		// Six seconds in, both bars still sit at their starting 0.5, so draining has not begun.
		Host.Run(6);
		Assert.Equal(0.5f, Island.Slider("hungerSlider"));
		Assert.Equal(0.5f, Island.Slider("thirstSlider"));

		Host.Run(3);
		Assert.InRange(Island.Slider("hungerSlider"), 0.49f, 0.499f);
		Assert.InRange(Island.Slider("thirstSlider"), 0.49f, 0.499f);
		// The label shows 49% for a fraction just under one half.
		Assert.Equal("49%", Island.Text("stats_hungerLabel"));
	}

	[Fact]
	public void StarvationDamagesThePlayerOnceHungerIsEmpty()
	{
		Island.Start();
		// Running in 0.1 s steps stops within one step of hunger reaching zero.
		while (Island.Slider("hungerSlider") > 0)
			Host.Run(0.1f);
		int before = Island.Health;

		//hunger and thirst run dry together, each costing a point a step
		Host.Run(0.5f);
		// At two points a step, a loss of about 50 in half a second means about 25 steps; the
		// range allows for step timing.
		Assert.InRange(Island.Health, before - 55, before - 45);
	}

	[Fact]
	public void EnergyRunsOutWhileRunningThenRefills()
	{
		Island.Start();
		UISprite runSprite = Island.Find("runCooldownSprite").GetComponent<UISprite>();
		Island.Send("Run", 1f);
		Assert.True(runSprite.enabled);
		Assert.True(Island.sim.HasEnergy());

		// Eighteen seconds of running use up all the energy, and with it the run sprite and
		// HasEnergy turn off.
		Host.Run(18);
		Assert.Equal(0f, Island.Slider("energySlider"));
		Assert.False(runSprite.enabled);
		Assert.False(Island.sim.HasEnergy());

		Host.Run(5);
		// Five idle seconds refill the bar to somewhere between 0.3 and 0.6.
		Assert.InRange(Island.Slider("energySlider"), 0.3f, 0.6f);
	}

	[Fact]
	public void HealthRegrowsTenSecondsAfterTheLastHit()
	{
		Island.Start();
		Island.sim.PlayerHit(30);
		Host.Run(0.1f);
		Assert.Equal("70/100", Island.Text("stats_healthLabel"));
		Assert.True(Island.Find("damageSpriteTween").GetComponent<TweenAlpha>().enabled);

		Host.Run(5);
		Island.sim.PlayerHit(20);
		// The second hit came about 9 s ago, so health has not started to regrow, even though the
		// first hit is 14 s old. This shows that each hit restarts the wait.
		Host.Run(9);
		Assert.Equal("50/100", Island.Text("stats_healthLabel"));

		Host.Run(3);
		// About 12 s after the last hit, health is back to full.
		Assert.Equal("100/100", Island.Text("stats_healthLabel"));
	}

	[Fact]
	public void EscapeQuitsTheGame()
	{
		Island.Start();
		Host.Run(1);
		Assert.False(Host.quit);

		Host.PressKey("escape");
		Host.Run(1);
		Assert.True(Host.quit);
	}

	[Fact]
	public void EveryDayTurnsToNightAndBack()
	{
		SimManager sim = Island.Start();
		Light point = Island.Find("gamePointLight").GetComponent<Light>();
		Light sun = Island.Find("gameDirLight").GetComponent<Light>();
		// At 295 s it is still day; by 310 s it is night, with the point light on and the sun off.
		Host.Run(295);
		Assert.True(sim.isDaytime);
		Assert.False(point.enabled);

		Host.Run(15);
		Assert.False(sim.isDaytime);
		Assert.True(point.enabled);
		Assert.False(sun.enabled);

		// A further 300 s brings day back, which shows the cycle repeats.
		Host.Run(300);
		Assert.True(sim.isDaytime);
		Assert.True(sun.enabled);

		// Sleeping turns day into night within 2 s, and the usual 300 s later it is day again.
		Island.Send("PackSleep");
		Host.Run(2);
		Assert.False(sim.isDaytime);
		Host.Run(300);
		Assert.True(sim.isDaytime);
	}

	/// <summary>
	/// Only active objects count, so treasure that is returned and deactivated drops out of this
	/// list.
	/// </summary>
	static List<GameObject> Dropped() => Host.Objects.Where(go => go.tag == "Treasure" && go.activeSelf).ToList();

	[Fact]
	public void TreasureDropsAndIsCollectedOrReturned()
	{
		SimManager sim = Island.Start();
		sim.SpawnTreasure(new Vector3(10, 0, 10), 3);
		Host.Run(1);
		List<GameObject> dropped = Dropped();
		Assert.Equal(3, dropped.Count);
		// Drops land within 5 units of the spawn point on x.
		Assert.All(dropped, t => Assert.InRange(t.transform.position.x, 5, 15));

		int kind = dropped[0].GetComponent<ObjectIndexScript>().index;
		sim.CollectTreasure(dropped[0]);
		// Collecting adds 10 * (kind + 1), so a kind 2 drop adds 30. It also adds one to that
		// kind's fossil count.
		Assert.Equal((10 * (kind + 1)).ToString(), Island.Text("totalTreasureLabel"));
		Assert.Equal("x1", Island.Text("fossilCountLabels" + kind));
		// The total is saved as soon as the drop is collected.
		Assert.Equal(10 * (kind + 1), PlayerPrefs.GetInt("TotalTreasure"));

		// Returning a drop deactivates it without adding anything to the total.
		sim.ReturnTreasure(dropped[1]);
		Assert.Single(Dropped());
		Assert.Equal((10 * (kind + 1)).ToString(), Island.Text("totalTreasureLabel"));
	}

	[Fact]
	public void ADefeatedBossGivesABonusATrophyAndEndsTheBattleMusic()
	{
		SimManager sim = Island.Start();
		sim.StartBattleMusic();
		Assert.True(sim.audio.isPlaying);

		sim.DefeatedBoss(new Vector3(0, 0, 50), 1);
		Host.Run(2.5f);
		// No drops have been collected yet, so the 1,000 is the boss bonus alone, and the trophy
		// is fossil 11.
		Assert.Equal("1,000", Island.Text("totalTreasureLabel"));
		Assert.Equal("x1", Island.Text("fossilCountLabels11"));
		Assert.Equal(1, PlayerPrefs.GetInt("Fossil11"));
		Assert.Equal("Boss Defeated!", Island.Text("announcementLabel"));
		Assert.Equal(10, Dropped().Count);
		// Within 2.5 s of the boss falling, the battle music has faded and stopped.
		Assert.False(sim.audio.isPlaying);
	}

	[Fact]
	public void BattleMusicStartsLoudAndFadesOut()
	{
		SimManager sim = Island.Start();
		sim.audio.volume = 0.2f;
		sim.StartBattleMusic();
		// Starting battle music sets full volume whatever the volume was before.
		Assert.Equal(1f, sim.audio.volume);

		sim.EndBattleMusic();
		Host.Run(1);
		Assert.True(sim.audio.isPlaying);
		// One second into the fade the music still plays at about half volume, so it falls about
		// 0.5 per second and stops by 2.1 s.
		Assert.InRange(sim.audio.volume, 0.4f, 0.6f);

		Host.Run(1.1f);
		Assert.False(sim.audio.isPlaying);
	}

	[Fact]
	public void PoolsFillAndHandOutAndTakeBackEveryKind()
	{
		SimManager sim = Island.Start();
		SimManager.Dinosaurs[] dinos = Island.Field<SimManager.Dinosaurs[]>(sim, "enemyDinosaurList");
		SimManager.Dinosaurs[] spiders = Island.Field<SimManager.Dinosaurs[]>(sim, "enemySpiderList");
		SimManager.Dinosaurs[] snacks = Island.Field<SimManager.Dinosaurs[]>(sim, "snackSheepList");
		// Every kind in all three lists starts with 3 in its pool.
		Assert.All(dinos.Concat(spiders).Concat(snacks), kind => Assert.Equal(3, kind.amountInPool));

		List<GameObject> group = sim.GetDinosaurs(false, 1, 2);
		Assert.Equal(2, group.Count);
		Assert.All(group, d => Assert.True(d.activeSelf && d.name.StartsWith("Stegosaurus")));
		// Kind 1 holds Stegosaurus; handing out 2 of its 3 leaves 1.
		Assert.Equal(1, dinos[1].amountInPool);
		sim.ReturnDinosaurs(group);
		// Returning the group restores the count and deactivates each object.
		Assert.Equal(3, dinos[1].amountInPool);
		Assert.All(group, d => Assert.False(d.activeSelf));

		// With no arguments, the call hands out a group of 1 or 2.
		Assert.InRange(sim.GetDinosaurs().Count, 1, 2);
		List<GameObject> sheep = sim.GetSnackSheep(2);
		// Snack sheep come from kind 0: 3 - 2 = 1.
		Assert.Equal(1, snacks[0].amountInPool);
		sim.ReturnSnackSheep(sheep);
		Assert.Equal(3, snacks[0].amountInPool);
		List<GameObject> spiderGroup = sim.GetSpiders(0);
		Assert.All(spiderGroup, s => Assert.StartsWith("Spider0", s.name));
		sim.ReturnDinosaurs(spiderGroup);
		Assert.Equal(3, spiders[0].amountInPool);
		Assert.All(sim.GetOrcs(0), o => Assert.StartsWith("Orc", o.name));

		GameObject raptor = Island.Enemy(0, Vector3.zero);
		raptor.GetComponent<Animation>().Play("react");
		// ResetDinosaurs puts an enemy that was reacting back to idle.
		Island.Send("ResetDinosaurs");
		Assert.True(raptor.GetComponent<Animation>().IsPlaying("idle"));
	}

	[Fact]
	public void PoolsSkipAnEmptyKindAndRefuseMoreThanTheyHold()
	{
		SimManager sim = Island.Start();
		Assert.Equal(3, sim.GetDinosaurs(false, 0, 3).Count);
		// Kind 0 is now empty, so a request for it is filled from kind 1 (Stegosaurus).
		Assert.StartsWith("Stegosaurus", sim.GetDinosaurs(false, 0, 1)[0].name);
		// Asking for 4 when kind 4 holds 3 hands out nothing, not a partial group.
		Assert.Empty(sim.GetDinosaurs(false, 4, 4));

		sim.GetDinosaurs(false, 4, 3);
		// Unlike the empty kind 0, an empty kind 4 yields an empty list.
		Assert.Empty(sim.GetDinosaurs(false, 4, 1));
		// For snack sheep, a request for 5 is cut down to the 3 held rather than refused.
		Assert.Equal(3, sim.GetSnackSheep(5).Count);
	}

	[Fact]
	public void ARoarMakesOnlyNearEnemiesFaceThePlayer()
	{
		SimManager sim = Island.Start();
		// The player is at the beach (0, 10, -100). The near enemy is 10 units away on +x, and the
		// far one is about 50 units away.
		GameObject near = Island.Enemy(0, new Vector3(10, 0, -100));
		GameObject far = Island.Enemy(1, new Vector3(0, 0, -50));

		sim.MakeAllEnemiesReact(2f);
		Host.Run(0.1f);
		Assert.True(near.GetComponent<Animation>().IsPlaying("react"));
		// The near enemy turns to face the player, which lies in the -x direction.
		Assert.Equal(new Vector3(-1, 0, 0), near.transform.forward);
		Assert.False(far.GetComponent<Animation>().IsPlaying("react"));
		// After 0.1 s of a 2 s cooldown, the fill is 1 - 0.1 / 2 = 0.95.
		Assert.InRange(Island.Find("roarCooldownSprite").GetComponent<UISprite>().fillAmount, 0.9f, 0.99f);
		Assert.True(Island.Slider("energySlider") < 1f);
	}

	[Fact]
	public void PlayerActionsStartTheirCooldownsAndSpendEnergy()
	{
		Island.Start();
		foreach (string action in new[] { "Attack", "Attack2", "Attack3", "UseRiderPower", "DrinkWater" })
			Island.Send(action, 1f);
		Host.Run(0.5f);
		foreach (string sprite in new[] { "attackCooldownSprite", "attack2CooldownSprite", "attack3CooldownSprite", "riderPowerCooldownSprite", "drinkCooldownSprite" })
			Assert.InRange(Island.Find(sprite).GetComponent<UISprite>().fillAmount, 0.4f, 0.6f);
		Assert.True(Island.Slider("energySlider") < 1f);
		// DrinkWater raises thirst above its starting 0.5.
		Assert.True(Island.Slider("thirstSlider") > 0.5f);
	}

	[Fact]
	public void Attack3SendsTheBondedFamilyToShootFireballs()
	{
		// A bonded mate and a level 5 pup, which has hatched, each shoot one fireball: 2 in all.
		Island.Start(("HasMate", 1), ("Mate0", 1), ("HasPup1", 1), ("pup1CurrentLevel", 5));
		Island.Send("Attack3", 1f);
		Assert.Equal(2, Host.Objects.Count(go => go.name == "fireballPrefabs(Clone)"));
	}

	[Fact]
	public void EatingFeedsTheHungerAndGivesExperience()
	{
		SimManager sim = Island.Start();
		sim.EatTreat();
		Host.Run(1);
		// A treat raises hunger from 0.5 to between 0.55 and 0.6 and gives 150 experience.
		Assert.InRange(Island.Slider("hungerSlider"), 0.55f, 0.6f);
		Assert.Equal("150/1,000", Island.Text("experienceLabel"));

		GameObject raptor = Island.Enemy(0, Vector3.zero);
		sim.EatEnemy(raptor);
		Assert.False(raptor.activeSelf);
		// Eating the enemy sends it back to its pool (count 3) and gives another 150, for 300 in
		// total.
		Assert.Equal(3, Island.Field<SimManager.Dinosaurs[]>(sim, "enemyDinosaurList")[0].amountInPool);
		Assert.Equal(1, PlayerPrefs.GetInt("DinosEaten"));
		Assert.Equal("300/1,000", Island.Text("experienceLabel"));
	}

	[Fact]
	public void TheRiderBitesTheTargetUntilItsKillGivesExperienceAndATreat()
	{
		SimManager sim = Island.Start(("RiderIndex", 1));
		// The raptor is 10 units in front of the beach start, within the rider's reach.
		GameObject raptor = Island.Enemy(0, new Vector3(0, 0, -90));
		EnemyAggressiveScript enemy = raptor.GetComponent<EnemyAggressiveScript>();
		sim.UpdateTargetEnemy(raptor, "Raptor", 1f);

		Host.Run(2.1f);
		// The rider halves the target's health in about 2 s and kills it about 2 s later.
		Assert.Equal(0.5f, Island.Slider("targetHealthSlider"), 3);
		Host.Run(2);
		Assert.True(enemy.dead);
		Assert.True(raptor.GetComponent<Animation>().IsPlaying("death"));
		Assert.Equal("100/1,000", Island.Text("experienceLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("DinosDefeated"));
		// The kill gives one treat, which may land in any of the three treat counts.
		Assert.Equal(1, Enumerable.Range(0, 3).Sum(i => PlayerPrefs.GetInt("TreatCount" + i)));
		// A dead enemy refuses any further bite.
		Assert.False(enemy.Bitten(5, true, false, false));
	}

	[Fact]
	public void TheMatesKillingBiteEndsItsFightAndItTakesTheNextTarget()
	{
		SimManager sim = Island.Start(Island.Bonded);
		GameObject mate = Island.Mate;
		GameObject raptor = Island.Enemy(0, mate.transform.position + new Vector3(0, 0, 13));
		sim.UpdateTargetEnemy(raptor, "Raptor", 1f);
		// The loop is capped at 1000 steps of 0.02 s (20 s), so a fight that never ends cannot
		// hang the test.
		for (int i = 0; i < 1000 && !raptor.GetComponent<EnemyAggressiveScript>().dead; i++)
			Host.Run(0.02f);
		// Seven seconds after the kill, the mate has stopped fighting and is following again.
		Host.Run(7);
		Assert.False(mate.GetComponent<MateAggressiveScript>().enabled);
		Assert.True(mate.GetComponent<MateFollowBehavior>().enabled);

		GameObject rex = Island.Enemy(2, mate.transform.position + new Vector3(0, 0, 13));
		sim.UpdateTargetEnemy(rex, "Rex", 1f);
		Host.Run(5);
		// A new target given afterwards gets bitten within 5 s, which proves the mate goes back to
		// fighting.
		Assert.True(rex.GetComponent<EnemyAggressiveScript>().GetCurHealthPercentage() < 1f);
	}

	[Fact]
	public void DeathRespawnsThePlayerAtTheBeachInFlight()
	{
		SimManager sim = Island.Start();
		Host.Run(8);
		Island.Player.transform.position = new Vector3(30, 5, 30);
		// A 150 point hit is more than the full 100 health, so it kills.
		sim.PlayerHit(150);
		Assert.True(Island.Player.isDead);
		Host.Run(4.2f);
		// The white flash is playing by 4.2 s after death, and the respawn follows about half a
		// second later.
		Assert.True(Island.Find("flashSpriteTween").GetComponent<TweenAlpha>().enabled);

		Host.Run(0.5f);
		Assert.False(Island.Player.isDead);
		Assert.True(Island.Player.isFlying);
		// Without a den, the respawn is at the beach, in flight, with full health.
		Assert.Equal(new Vector3(0, 10, -100), Island.Player.transform.position);
		Assert.Equal("100/100", Island.Text("stats_healthLabel"));
		Host.Run(9);
		// Hunger and thirst are reset to 0.5 and have not drained 9 s after the respawn.
		Assert.Equal((0.5f, 0.5f), (Island.Slider("hungerSlider"), Island.Slider("thirstSlider")));
	}

	[Fact]
	public void DeathRespawnsThePlayerInTheNestOnceFoundAndHealingFillsHealth()
	{
		SimManager sim = Island.Start(("DenFound", 1));
		Island.Player.transform.position = new Vector3(30, 5, 30);
		sim.PlayerHit(150);
		Host.Run(5);
		Assert.Equal(new Vector3(50, 0, 50), Island.Player.transform.position);
		// Respawning in the den brings back its take-flight button.
		Assert.True(Island.Shown("takeFlightButton"));

		sim.PlayerHit(40);
		sim.HealPlayer();
		// Healing fills health to full whatever damage was taken before.
		Assert.Equal(1f, Island.Slider("healthSlider"));
	}

	[Fact]
	public void LevellingUpMaxesTheStatsAndGrowsThePlayer()
	{
		SimManager sim = Island.Start();
		sim.GainExperience(1200);
		Host.Run(0.1f);
		Assert.Equal("2", Island.Text("stats_levelLabel"));
		// Level 1 needs 1000, so 1200 gives level 2 with 200 of 1,500 carried over.
		Assert.Equal("200/1,500", Island.Text("experienceLabel"));
		Assert.Equal("LEVEL UP!", Island.Text("announcementLabel"));
		Assert.Equal("+1200 EXP", Island.Text("experienceGainLabel"));
		Assert.Equal("100%", Island.Text("stats_hungerLabel"));
		Assert.Equal("150/150", Island.Text("stats_healthLabel"));
		Assert.Equal("12", Island.Text("stats_attackLabel"));
		Assert.True(Island.Find("levelUpParticles").GetComponent<ParticleSystem>().isPlaying);
		// Scale grows by 1/110 per level above 1: 1 + (2 - 1) / 110 at level 2.
		Assert.Equal(1f + 1 / 110f, Island.Player.transform.localScale.x, 4);
		Assert.Equal(2, PlayerPrefs.GetInt("curLevel"));
	}

	[Fact]
	public void AttacksUnlockAtLevelsFiveAndFifteenAndStayUnlockedOnReload()
	{
		SimManager sim = Island.Start();
		for (int level = 1; level < 5; level++)
			sim.GainExperience(Mathf.CeilToInt(1000 * (1 + (level - 1) / 2f)));
		Host.Run(0.1f);
		Assert.Equal("5", Island.Text("stats_levelLabel"));
		Assert.Equal("0/3,000", Island.Text("experienceLabel"));
		Assert.False(Island.Shown("lockedAttack2Button"));
		Assert.True(Island.Shown("lockedAttack3Button"));

		for (int level = 5; level < 15; level++)
			sim.GainExperience(Mathf.CeilToInt(1000 * (1 + (level - 1) / 2f)));
		// The same formula carries the player from level 5 to 15, and reaching 15 unlocks the
		// third attack.
		Assert.Equal("Unlocked Tornado!", Island.Text("announcementLabel"));
		Assert.False(Island.Shown("lockedAttack3Button"));

		Island.Reload();
		// Both unlocks come back after a reload, since they follow from the saved level.
		Assert.False(Island.Shown("lockedAttack2Button") || Island.Shown("lockedAttack3Button"));
	}

	[Fact]
	public void ExperienceIsSharedWithTheFamilyAndAPupHatchesAtFive()
	{
		// The mate is 100 short of its 1000 for level 2, and the pup is 100 short of its 2500 for
		// level 5.
		SimManager sim = Island.Start(("HasMate", 1), ("Mate0", 1), ("mateCurExperience", 900), ("HasPup1", 1), ("pup1CurrentLevel", 4), ("pup1CurExperience", 2400));
		GameObject pup = Island.Find("pup1Prefab(Clone)");
		Assert.True(Island.Child(pup, "egg").activeSelf);

		sim.GainExperience(100);
		Host.Run(0.1f);
		// The family gets the full 100 as well, so the mate reaches level 2 and the pup reaches
		// level 5 and hatches.
		Assert.Equal("100/1,000", Island.Text("experienceLabel"));
		Assert.Equal("2", Island.Text("mate_levelLabel"));
		Assert.Equal("5", Island.Text("pup1_levelLabel"));
		Assert.Equal("Your egg hatched!", Island.Text("announcementLabel"));
		Assert.True(pup.GetComponent<MateBehaviorController>().isHatched);
		Assert.False(Island.Child(pup, "egg").activeSelf);
		Assert.True(Island.Child(pup, "model").activeSelf);
		// Pup scale is 0.5 + (level - 1) / 90, which is 0.5 + 4/90 at level 5.
		Assert.Equal(0.5f + 4 / 90f, pup.transform.localScale.x, 4);
	}

	[Fact]
	public void TheTargetPanelFollowsTheCurrentTargetAndHidesAfterTenSeconds()
	{
		SimManager sim = Island.Start();
		GameObject raptor = Island.Enemy(0, Vector3.zero);
		GameObject other = Island.Enemy(1, Vector3.zero);
		sim.UpdateTargetEnemy(raptor, "Raptor", 0.5f);
		Assert.True(Island.Shown("targetPanel"));
		Assert.Equal("Raptor", Island.Text("targetNameLabel"));
		Assert.Equal("raptorTarget", Island.Find("targetPicSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(raptor.transform, sim.curTarget);

		sim.UpdateTargetFromEnemy(raptor, "Raptor", 0.25f);
		// Updates from an enemy that is not the current target are ignored, so the slider keeps
		// 0.25.
		sim.UpdateTargetFromEnemy(other, "Stegosaurus", 0.1f);
		Assert.Equal(0.25f, Island.Slider("targetHealthSlider"));

		Host.Run(9.5f);
		Assert.True(Island.Shown("targetPanel"));
		Host.Run(1);
		// The panel is still shown at 9.5 s but hidden at 10.5 s, so it hides 10 s after the last
		// update.
		Assert.False(Island.Shown("targetPanel"));

		sim.UpdateTargetEnemy(raptor, "Raptor", 0.5f);
		sim.LoseTarget();
		Assert.False(Island.Shown("targetPanel"));
		// LoseTarget hides the panel at once and clears the target.
		Assert.Null(sim.curTarget);
	}
}
