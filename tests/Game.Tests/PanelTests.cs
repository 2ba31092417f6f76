/*
 * Presses the menu, shop and settings buttons of the island and checks what each leaves in the
 * scene, the saved preferences and the engine settings. Every test starts from its own save
 * through Island.Start, and Press gives each handler a second of play before the asserts.
 * Video-gated unlocks are steered through AMenu.mInstance.videoWatched. Printed captures console
 * output so the test can read the link and toast lines it produces.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

//SimManager: the buttons of the menus, the shop and the settings
public class PanelTests
{
	[Fact]
	public void TheStatsPanelOpensTheFamilySlotsByLevel()
	{
		// At level 10 with no mate, both the mate slot and the pup 1 slot stay locked.
		Island.Start(("curLevel", 10));
		Island.Press("ShowStatsPanel");
		Assert.True(Island.Shown("statsPanel"));
		Assert.True(Island.Shown("mateLockedPanel") && Island.Shown("pup1LockedPanel"));

		// With a bonded mate at the same level, the mate and pup 1 slots open while pup 2 stays
		// locked.
		Island.Start(("curLevel", 10), ("HasMate", 1), ("Mate0", 1));
		Island.Press("ShowStatsPanel");
		Assert.False(Island.Shown("mateLockedPanel") || Island.Shown("pup1LockedPanel"));
		Assert.True(Island.Shown("pup2LockedPanel"));
	}

	[Fact]
	public void AShopItemUnlocksOnlyThroughAWatchedVideo()
	{
		Island.Start();
		// Shop buttons count from 1 and items from 0: BuyColor3 describes item 2 and BuyFire2
		// describes item 1.
		Island.Press("BuyColor3");
		Assert.True(Island.Shown("animalFactPanel") && Island.Shown("canPurchaseButtons"));
		Assert.Equal("item 2 of colorUnlockables", Island.Text("animalFactLabel"));

		Island.Press("BuyFire2");
		Assert.Equal("item 1 of fireUnlockables", Island.Text("animalFactLabel"));
		// With no video watched, UnlockCurrentItem keeps the lock shown and FireItems1 at 0.
		Island.Press("UnlockCurrentItem");
		Assert.True(Island.Shown("fireUnlockables1Lock"));
		Assert.Equal(0, PlayerPrefs.GetInt("FireItems1"));
		Island.Press("CancelPurchase");
		Assert.False(Island.Shown("animalFactPanel"));

		AMenu.mInstance.videoWatched = true;
		// Once a video is watched, the unlock saves ArmorItems1, shows the item's name in place of
		// its price and closes the panel. The total treasure label then reads 2,000.
		Island.Press("BuyArmor2");
		Island.Press("UnlockCurrentItem");
		Assert.False(Island.Shown("armorUnlockables1Lock") || Island.Shown("animalFactPanel"));
		Assert.Equal(1, PlayerPrefs.GetInt("ArmorItems1"));
		Assert.Equal("armorUnlockables1", Island.Text("armorUnlockables1Label"));
		Assert.Equal("2,000", Island.Text("totalTreasureLabel"));

		// CloseFactPanel closes the panel just as CancelPurchase did above.
		Island.Press("BuyNewArmor1");
		Island.Press("CloseFactPanel");
		Assert.False(Island.Shown("animalFactPanel"));
	}

	[Fact]
	public void TheMapPlacesThePlayerAndMateIcons()
	{
		Island.Start(("HasMate", 1), ("Mate0", 1));
		Island.Press("ShowMapPanel");
		Assert.True(Island.Shown("mapPanel"));
		// The map scales world x by 175/350 and z by 175/400. For the start at (0, 10, -100): z
		// gives 175 × -100 / 400 = -43.75 and x gives 0.
		Assert.Equal(new Vector3(0, -43.75f, 0), Island.Find("map_PlayerIconTransform").transform.localPosition);
		Vector3 mate = Island.Mate.transform.position;
		Host.Run(0.5f);
		// The mate's icon uses the same scale. The mate's position is read before the half-second
		// run, so the icon must be placed from it.
		Assert.Equal(new Vector3(175 * mate.x / 350, 175 * mate.z / 400, 0), Island.Find("map_MateIconTransform").transform.localPosition);

		// x = 350 maps to 175 × 350 / 350 = 175, the edge of the map's scale.
		Island.Player.transform.position = new Vector3(350, 10, 0);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(175, 0, 0), Island.Find("map_PlayerIconTransform").transform.localPosition);
	}

	[Fact]
	public void TheInfoPanelShowsItsPagesAndWrapsTheDinosaurs()
	{
		Island.Start();
		Island.Press("ShowInfoPanel");
		Assert.True(Island.Shown("infoPanel"));
		Island.Press("ShowSurvivalPanel");
		Assert.True(Island.Shown("info_survivalPanel"));
		Island.Press("ShowControlsPanel");
		Assert.True(Island.Shown("info_controlsPanel"));
		Assert.False(Island.Shown("info_survivalPanel"));

		// The dinosaur list starts at RAPTOR, and NEXT moves to STEGOSAURUS, whose aggression
		// slider reads 0.6.
		Island.Press("ShowDinoInfoPanel");
		Assert.True(Island.Shown("info_dinoInfoPanel"));
		Assert.Equal("RAPTOR", Island.Text("info_DinoNameLabel"));
		Island.Press("NextDinosaurInfo");
		Assert.Equal("STEGOSAURUS", Island.Text("info_DinoNameLabel"));
		Assert.Equal(0.6f, Island.Slider("info_AggressionSlider"), 3);
		// Two steps back from STEGOSAURUS pass RAPTOR and wrap to REX, whose picture is dinoPic2.
		Island.Press("LastDinosaurInfo");
		Island.Press("LastDinosaurInfo");
		Assert.Equal("REX", Island.Text("info_DinoNameLabel"));
		Assert.Equal("dinoPic2", Island.Find("info_DinoPictureSprite").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void TheUnlocksPanelSwitchesPagesAndPricesTheLockedItems()
	{
		Island.Start(("ColorItems1", 1));
		Island.Press("ShowUnlocksPanel");
		Assert.True(Island.Shown("unlocksPanel"));
		Island.Press("ShowColorsPanel");
		Assert.True(Island.Shown("altColorsPanel"));
		// An owned item shows its name, and locked ones show their price: 3,000 for colour 2 and
		// 6,000 for armour 25.
		Assert.Equal("colorUnlockables1", Island.Text("colorUnlockables1Label"));
		Assert.Equal("3,000", Island.Text("colorUnlockables2Label"));
		Assert.Equal("6,000", Island.Text("armorUnlockables25Label"));
		// Each page hides the one before it, so only one page is shown at a time.
		Island.Press("ShowTreasurePanel");
		Assert.True(Island.Shown("treasureCollectionPanel"));
		Assert.False(Island.Shown("altColorsPanel"));
		Island.Press("ShowUpgradesPanel");
		Assert.True(Island.Shown("skillUpgradesPanel"));
		Assert.False(Island.Shown("treasureCollectionPanel"));
	}

	[Fact]
	public void ASkinIsWornAndSaved()
	{
		SimManager sim = Island.Start();
		// SetColor5 uses index 4 for both textures and for the saved colorIndex.
		Island.Press("SetColor5");
		Assert.Equal("altAnimalColors4", Island.Field<Material>(sim, "playerMat").mainTexture.name);
		Assert.Equal("altFeatherColors4", Island.Field<Material>(sim, "featherMat").mainTexture.name);
		Assert.Equal(4, PlayerPrefs.GetInt("colorIndex"));
	}

	[Fact]
	public void ARiderGetsOnAndTheSameOneAgainGetsOff()
	{
		Island.Start();
		// Rider 2 shows model riders1, unlocks the rider power button and saves index 2. Pressing
		// the same rider again takes it off and saves 0.
		Island.Press("SetRider2");
		Assert.True(Island.Shown("riders1"));
		Assert.False(Island.Shown("riders0") || Island.Shown("lockedRiderPowerButton"));
		Assert.Equal(2, PlayerPrefs.GetInt("RiderIndex"));

		Island.Press("SetRider2");
		Assert.False(Island.Shown("riders1"));
		Assert.True(Island.Shown("lockedRiderPowerButton"));
		Assert.Equal(0, PlayerPrefs.GetInt("RiderIndex"));
	}

	[Fact]
	public void ArmourTakesOneSlotFromEitherSetAndCutsDamage()
	{
		Island.Start();
		// One piece of armour gives a damage reduction of 0.1.
		Island.Press("ToggleArmor1");
		Assert.True(Island.Shown("armorPieces0"));
		Assert.Equal(0.1f, Island.Player.damageReduction, 3);

		// NewArmor1 takes the same slot as Armor1: it shows armorPieces20, removes armorPieces0
		// and clears WearingArmor0, and the reduction stays at 0.1.
		Island.Press("ToggleNewArmor1");
		Assert.True(Island.Shown("armorPieces20"));
		Assert.False(Island.Shown("armorPieces0"));
		Assert.Equal(0, PlayerPrefs.GetInt("WearingArmor0"));
		Assert.Equal(0.1f, Island.Player.damageReduction, 3);

		// Armor2 on, NewArmor1 off, Armor2 off: with nothing worn, the reduction drops to 0.
		Island.Press("ToggleArmor2");
		Island.Press("ToggleNewArmor1");
		Island.Press("ToggleArmor2");
		Assert.Equal(0f, Island.Player.damageReduction, 3);
		Island.Press("ToggleNewArmor6");
		Assert.Equal(0.1f, Island.Player.damageReduction, 3);

		// With Armor3 also worn, a 30 hit must leave the health label at 76.
		Island.Press("ToggleArmor3");
		Island.sim.PlayerHit(30);
		Host.Run(0.1f);
		Assert.Equal(76, Island.Health);
	}

	[Fact]
	public void TheHudTogglesAndTheResetPromptCanBeCancelled()
	{
		Island.Start();
		Island.Press("ToggleHUDPanel");
		// The HUD toggle shows the stats panel together with the HUD, and a second toggle hides
		// the HUD.
		Assert.True(Island.Shown("hudPanel") && Island.Shown("statsPanel"));
		Island.Press("ToggleHUDPanel");
		Assert.False(Island.Shown("hudPanel"));

		Island.Press("PromptForReset");
		Assert.True(Island.Shown("resetPromptPanel"));
		Island.Press("CancelReset");
		Assert.False(Island.Shown("resetPromptPanel"));
	}

	[Fact]
	public void ResetDataStartsANewGame()
	{
		Island.Start(("curLevel", 25), ("DenFound", 1), ("HasMate", 1), ("Mate0", 1), ("WearingArmor0", 1), ("ColorItems2", 1), ("HasPup1", 1),
			("TotalTreasure", 12345), ("TreatCount1", 2));
		Island.Press("ShowStatsPanel");
		Island.Press("PromptForReset");
		// ResetData is sent straight after the prompt, and 5 s of play lets the new game build
		// before the checks.
		Island.Send("ResetData");
		Host.Run(5);
		Assert.Equal("1", Island.Text("stats_levelLabel"));
		Assert.Equal("0/1,000", Island.Text("experienceLabel"));
		// The reset removes the saved keys rather than zeroing them, so HasKey is false for both.
		Assert.False(PlayerPrefs.HasKey("curLevel") || PlayerPrefs.HasKey("HasMate"));
		Assert.False(Island.Shown("armorPieces0") || Island.Shown("resetPromptPanel"));
		Assert.True(Island.Shown("mateLockedPanel") && Island.Shown("colorUnlockables2Lock"));
		Assert.False(Island.Mate.GetComponent<MateBehaviorController>().isBonded);
		Assert.DoesNotContain(Host.Objects, go => go.name == "pup1Prefab(Clone)");
		Assert.Equal("hiddenObject", Island.Find("denMapIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal(new Vector3(0, 10, -100), Island.Player.transform.position);
		// The reset clears every saved item the start gave: level 1 and 0 experience, no armour,
		// no mate bond, no pup clone, a hidden nest icon, the player at (0, 10, -100), zero
		// treasure and zero treats.
		Assert.True(Island.Shown("pup1LockedPanel") && Island.Shown("pup2LockedPanel") && Island.Shown("pup2AvailablePanel"));
		Assert.Equal(("0", "x0"), (Island.Text("totalTreasureLabel"), Island.Text("treatCountLabels1")));
		// Treats can still be gained after the reset, and the count is saved again starting from
		// 0.
		Island.Send("GainTreat", 1);
		Assert.Equal(1, PlayerPrefs.GetInt("TreatCount1"));
	}

	[Fact]
	public void HelpersServeTheOtherScripts()
	{
		SimManager sim = Island.Start(("curLevel", 7), ("ActivateBlood", 1));
		// A damage text counts as free while its follow target is unset. Once damageTexts0 and
		// damageTexts1 both have targets, the call returns null.
		HUDText first = sim.GetFreeDamageText();
		Assert.Equal("damageTexts0", first.gameObject.name);
		first.GetComponent<UIFollowTarget>().target = Island.Player.transform;
		Assert.Equal("damageTexts1", sim.GetFreeDamageText().gameObject.name);
		sim.GetFreeDamageText().GetComponent<UIFollowTarget>().target = Island.Player.transform;
		Assert.Null(sim.GetFreeDamageText());

		Assert.Equal(Island.Find("denCenterTransform").transform, sim.GetDenCenter());
		// Both the level and the blood setting come straight from the save given at start.
		Assert.Equal(7, sim.GetPlayerLevel());
		Assert.True(sim.IsBloodOn());
		sim.ShowDrinkButton(true);
		Assert.True(Island.Shown("drinkButton"));
		sim.MakeAnnouncement("Hello");
		Assert.Equal("Hello", Island.Text("announcementLabel"));
	}

	[Fact]
	public void SettingsChangeVolumeShadowsQualityBloodAndSticks()
	{
		SimManager sim = Island.Start();
		Island.Press("ShowSettingsPanel");
		Assert.True(Island.Shown("settingsPanel"));
		// Each VolumeDown lowers the volume by 0.1. After two steps from 1 it is 0.8, so sprite 8
		// shows empty and sprite 7 filled.
		Assert.Equal("Slot2Filled", Island.Find("volumeSprites9").GetComponent<UISprite>().spriteName);
		Island.Press("VolumeUp");
		Assert.Equal(1f, AudioListener.volume);
		Island.Press("VolumeDown");
		Island.Press("VolumeDown");
		Assert.Equal(0.8f, AudioListener.volume, 4);
		Assert.Equal("Slot 2", Island.Find("volumeSprites8").GetComponent<UISprite>().spriteName);
		Assert.Equal("Slot2Filled", Island.Find("volumeSprites7").GetComponent<UISprite>().spriteName);

		Island.Press("TurnShadowsOn");
		Assert.Equal(LightShadows.Soft, Island.Find("gameDirLight").GetComponent<Light>().shadows);
		Island.Press("TurnShadowsOff");
		Assert.Equal(LightShadows.None, Island.Find("gameDirLight").GetComponent<Light>().shadows);
		Assert.Equal(0, PlayerPrefs.GetInt("ActivateShadows"));

		SphereCollider spawnArea = Island.Find("islandSpawnCollider").GetComponent<SphereCollider>();
		// Each quality level sets the engine level, the spawn sphere radius and the camera's far
		// clip together: low (0, 40, 150), medium (3, 75, 220), high (4, 120, 250).
		Island.Press("SetQualityLow");
		Assert.Equal((0, 40f, 150f), (QualitySettings.GetQualityLevel(), spawnArea.radius, Camera.main.farClipPlane));
		Island.Press("SetQualityMedium");
		Assert.Equal((3, 75f, 220f), (QualitySettings.GetQualityLevel(), spawnArea.radius, Camera.main.farClipPlane));
		Island.Press("SetQualityHigh");
		Assert.Equal((4, 120f, 250f), (QualitySettings.GetQualityLevel(), spawnArea.radius, Camera.main.farClipPlane));
		Assert.Equal(1, PlayerPrefs.GetInt("GameQuality"));

		Island.Press("TurnBloodOn");
		Assert.True(sim.IsBloodOn());
		Island.Press("TurnBloodOff");
		Assert.False(sim.IsBloodOn());

		// Dual and single stick layouts replace each other, and the single layout saves
		// ControlSettings as 0.
		Island.Press("SetDualJoysticks");
		Assert.True(Island.Shown("dualJoysticks1") && !Island.Shown("singleJoystick"));
		Island.Press("SetSingleJoysticks");
		Assert.True(!Island.Shown("dualJoysticks1") && Island.Shown("singleJoystick"));
		Assert.Equal(0, PlayerPrefs.GetInt("ControlSettings"));

		Island.Press("SetQualityMedium");
		//a second launch: the engine's settings start afresh
		QualitySettings.SetQualityLevel(0, false);
		RenderSettings.fogEndDistance = 0;
		// The reload must bring back the saved medium level by itself, since the engine's quality
		// and fog were reset just before. After it, fog ends at 110.
		Island.Reload();
		SphereCollider medium = Island.Find("islandSpawnCollider").GetComponent<SphereCollider>();
		Assert.Equal((3, 75f, 220f, 110f), (QualitySettings.GetQualityLevel(), medium.radius, Camera.main.farClipPlane, RenderSettings.fogEndDistance));
	}

	[Fact]
	public void InstructionsStepThroughTheirPanelsAndEnd()
	{
		Island.Start();
		Island.Press("StartInstructions");
		Assert.True(Island.Shown("instructionsPanels0"));
		// Two Next presses reach panel 1 and hide panel 0.
		Island.Press("NextInstruction");
		Island.Press("NextInstruction");
		Assert.True(Island.Shown("instructionsPanels1"));
		Assert.False(Island.Shown("instructionsPanels0"));
		Island.Press("EndInstructions");
		Assert.False(Island.Shown("instructionsPanels1"));
	}

	[Fact]
	public void LockedAttacksUnlockOnlyThroughAWatchedVideo()
	{
		Island.Start();
		// Without a watched video, the locked panel's fade starts and the attack button stays
		// shown.
		Island.Send("ShowLockedAttack2");
		Assert.True(Island.Find("lockedAttack2Panel").GetComponent<TweenAlpha>().enabled);
		Host.Run(1);
		Assert.True(Island.Shown("lockedAttack2Button"));

		AMenu.mInstance.videoWatched = true;
		// With a watched video, the attack 3 lock goes, stays gone after a reload, and leaves
		// attack 2 locked.
		Island.Press("ShowLockedAttack3");
		Assert.False(Island.Shown("lockedAttack3Button"));
		Island.Reload();
		Assert.False(Island.Shown("lockedAttack3Button"));
		Assert.True(Island.Shown("lockedAttack2Button"));

		// The rider power is not unlocked by the video flag: it prints a toast and fades its
		// locked panel in.
		string said = Printed(() => Island.Send("ShowLockedRiderPower"));
		Assert.StartsWith("toast: ", said);
		Assert.True(Island.Find("lockedRiderPowerPanel").GetComponent<TweenAlpha>().enabled);
	}

	[Fact]
	public void LinksOpenTheirPagesAndTheRatingPrompt()
	{
		Island.Start();
		string said = Printed(() =>
		{
			foreach (string link in new[] { "VisitFacebook", "VisitTwitter", "MoreGames", "VisitGame1", "VisitGame2", "RateThisGame" })
				Island.Send(link);
		});
		string[] lines = said.Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.StartsWith("open: http://www.facebook.com/", lines[0]);
		Assert.StartsWith("open: http://www.twitter.com/", lines[1]);
		Assert.All(lines[2..5], line => Assert.StartsWith("open: market://", line));
		Assert.StartsWith("rate: ", lines[5]);
	}

	static string Printed(Action action)
	{
		// The console is set back in finally, so an action that throws cannot leave later output
		// going into this writer.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
