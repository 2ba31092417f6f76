/*
 * Drives the whole island through its message handlers to check the family features: bonding and
 * following, eggs in the nest, sit/idle/follow commands, treats, the pack actions, the nest, cave
 * rain and flight with the family. Each test rebuilds the island from a save of its own and then
 * reads back what the scene and the saved preferences hold. Timing checks rest on Host.Run
 * advancing play time, and on Press adding one second after its message.
 */
using System.Linq;
using UnityEngine;
using Xunit;

//SimManager: the mate, the pups, the nest, the caves and flight
public class FamilyTests
{
	/// <summary>
	/// Straight-line distance between mate 0 and the player. The follow checks below measure
	/// against it.
	/// </summary>
	static float MateDistance() => Vector3.Distance(Island.Mate.transform.position, Island.Player.transform.position);

	[Fact]
	public void AFoundMateBondsAndFollowsThePlayer()
	{
		// The bond button is tied to the mate being in range: it appears on FoundMate and goes
		// again on LeftMate.
		Island.Start();
		Island.Send("FoundMate", Island.Mate);
		Assert.True(Island.Shown("bondButton"));
		Island.Send("LeftMate");
		Assert.False(Island.Shown("bondButton"));

		Island.Send("FoundMate", Island.Mate);
		// Bonding starts the mate following at once. Within the second that Press plays, it closes
		// 7 to 9 units of the gap measured here.
		float before = MateDistance();
		Island.Press("MakeBond");
		Assert.False(Island.Shown("bondButton"));
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("HasMate"), PlayerPrefs.GetInt("Mate0")));
		Assert.Equal("You have been bonded!", Island.Text("announcementLabel"));
		Assert.True(Island.Find("loveParticles").GetComponent<ParticleSystem>().isPlaying);
		Assert.InRange(MateDistance(), before - 9, before - 7);

		// A mate that is already bonded offers no second bond. The Attack3 message still leaves
		// exactly one fireball clone in the scene.
		Island.Send("FoundMate", Island.Mate);
		Assert.False(Island.Shown("bondButton"));
		Island.Send("Attack3", 1f);
		Assert.Single(Host.Objects, go => go.name == "fireballPrefabs(Clone)");

		//with the nest found, the new mate goes home to it
		Island.Start(("DenFound", 1));
		// With DenFound saved, SetFamilyHome walks the mate to the nest centre at (50, 0, 50).
		// Twenty seconds is enough for it to stop within 0.2 units.
		Island.Bond();
		Island.Send("SetFamilyHome");
		Host.Run(20);
		Assert.InRange(Vector3.Distance(Island.Mate.transform.position, new Vector3(50, 0, 50)), 0, 0.2f);
	}

	[Fact]
	public void BreedingLaysOneEggPerSlotInTheNestAndTheSaveKeepsThem()
	{
		// The second BreedPup1 press must not add a pup, since each slot holds a single egg.
		// BreedPup2 fills the other slot, and that egg is only looked for after the reload.
		Island.Start(("DenFound", 1));
		Island.Press("BreedPup1");
		Island.Press("BreedPup1");
		Island.Press("BreedPup2");
		Assert.Single(Host.Objects, go => go.name == "pup1Prefab(Clone)");
		GameObject pup = Island.Find("pup1Prefab(Clone)");
		// A new pup sits on the nest centre exactly, with its egg child active.
		Assert.Equal(new Vector3(50, 0, 50), pup.transform.position);
		Assert.True(Island.Child(pup, "egg").activeSelf);
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("HasPup1"), PlayerPrefs.GetInt("HasPup2")));
		Assert.False(Island.Shown("pup1AvailablePanel") || Island.Shown("pup2AvailablePanel"));

		Island.Reload();
		// After the reload, pup 2 is rebuilt from HasPup2 and placed within 6 units of the nest
		// centre rather than exactly on it.
		Assert.InRange(Vector3.Distance(Island.Find("pup2Prefab(Clone)").transform.position, new Vector3(50, 0, 50)), 0, 6);
	}

	[Fact]
	public void FamilyCommandsSitIdleFollowAndSendHome()
	{
		// The save holds a bonded mate and two pups at level 5, so both pup clones exist for the
		// loop below.
		Island.Start(Island.Bonded.Concat(new[] { ("HasPup1", 1), ("pup1CurrentLevel", 5), ("HasPup2", 1), ("pup2CurrentLevel", 5) }).ToArray());
		GameObject mate = Island.Mate;
		Island.Press("SetMateSit");
		// Sit turns following off, turns on the look-at and freezes the rigidbody.
		Assert.False(mate.GetComponent<MateFollowBehavior>().enabled);
		Assert.True(mate.GetComponent<SmoothLookAt>().enabled && mate.rigidbody.isKinematic);
		Island.Press("SetMateIdle");
		Assert.True(mate.GetComponent<MateIdleBehavior>().enabled);
		Island.Press("SetMateFollow");
		Assert.True(mate.GetComponent<MateFollowBehavior>().enabled);

		foreach (string pup in new[] { "Pup1", "Pup2" })
		{
			GameObject pupObject = Island.Find(pup.ToLower() + "Prefab(Clone)");
			Island.Press("Set" + pup + "Sit");
			Assert.True(pupObject.rigidbody.isKinematic);
			Island.Press("Set" + pup + "Idle");
			Assert.True(pupObject.GetComponent<MateIdleBehavior>().enabled);
			Island.Press("Set" + pup + "Follow");
			Assert.True(pupObject.GetComponent<MateFollowBehavior>().enabled);
		}

		// The player is moved far from the mate. SetFamilyHome then keeps the mate 95 to 105 away
		// after 3 s, and SetFamilyFollow brings it back into 70 to 82 after a further 3 s.
		Island.Player.transform.position = new Vector3(100, 10, -100);
		Island.Send("SetFamilyHome");
		Host.Run(3);
		Assert.InRange(MateDistance(), 95, 105);
		Island.Send("SetFamilyFollow");
		Host.Run(3);
		Assert.InRange(MateDistance(), 70, 82);
	}

	[Fact]
	public void TreatsAreGainedAndFedToTheMateOncePerCooldown()
	{
		// Only slot 1 starts with treats (2). Neither FeedTreat2 sends a treat, FeedTreat1 spends
		// exactly one (2 to 1), and the feed is worth 100 experience.
		Island.Start(Island.Bonded.Append(("TreatCount1", 2)).ToArray());
		Island.Send("FeedTreat2");
		Island.Send("FeedTreat2");
		Island.Send("FeedTreat1");
		Host.Run(0.1f);
		Assert.Equal("1x", Island.Text("treatCountLabels1"));
		Assert.Equal(1, PlayerPrefs.GetInt("TreatCount1"));
		Assert.Equal("100/1,000", Island.Text("experienceLabel"));
		GameObject treat = Island.Find("treatPrefabs1(Clone)");
		// The treat lands at (0, 10, -98), 2 units along +z from the player's start at (0, 10,
		// -100).
		Assert.Equal(new Vector3(0, 10, -98), treat.transform.position);

		Host.Run(2.4f);
		// After 2.5 s the mate waits 2 ± 0.1 units from the treat instead of standing on it.
		Assert.InRange(Vector3.Distance(Island.Mate.transform.position, new Vector3(0, 10, -98)), 1.9f, 2.1f);
		//a second treat while the first is eaten: the first goes, the second stays to be eaten
		GameObject second = new GameObject("second treat");
		second.transform.position = new Vector3(0, 10, -90);
		Island.Mate.GetComponent<MateBehaviorController>().EatTreat(second);
		Host.Run(1.7f);
		Assert.False(treat);
		Assert.True(second);

		// GainTreat with 0 adds to slot 0, which starts empty, so its label goes to 1x.
		Island.Send("GainTreat", 0);
		Assert.Equal("1x", Island.Text("treatCountLabels0"));
	}

	[Fact]
	public void PackHowlLoveAndSleep()
	{
		SimManager sim = Island.Start(Island.Bonded);
		GameObject mate = Island.Mate;
		// The howl is sent twice, but the experience after 2 s is only 100, so the second one is
		// not counted.
		Island.Send("PackHowl");
		Island.Send("PackHowl");
		Assert.True(Island.Child(mate, "model").GetComponent<Animation>().IsPlaying("howl"));
		Assert.True(Island.Player.GetComponent<Animation>().IsPlaying("roar"));
		Host.Run(2);
		Assert.Equal("100/1,000", Island.Text("experienceLabel"));
		Assert.True(mate.GetComponent<MateFollowBehavior>().enabled);

		Island.Press("PackLove");
		Assert.True(Island.Find("loveParticles").GetComponent<ParticleSystem>().isPlaying);
		// PackLove adds another 100 to the howl's 100.
		Assert.Equal("200/1,000", Island.Text("experienceLabel"));

		// Sleep hides the whole GUI and freezes the mate. By 2 s it is night and the GUI is back,
		// and by 4.5 s the player wakes and the mate follows again.
		Island.Send("PackSleep");
		Assert.False(Island.Shown("allGUIObjects"));
		Assert.True(Island.Player.isAsleep && mate.rigidbody.isKinematic);
		Host.Run(2);
		Assert.False(sim.isDaytime);
		Assert.True(Island.Shown("allGUIObjects"));
		Host.Run(2.5f);
		Assert.False(Island.Player.isAsleep);
		Assert.True(mate.GetComponent<MateFollowBehavior>().enabled);
	}

	[Fact]
	public void TheNestIsDiscoveredEnteredAndLeft()
	{
		Island.Start(Island.Bonded);
		// Entering the nest for the first time both swaps the action set and records the
		// discovery: it saves DenFound and changes the map icon.
		Island.Send("EnteredDen");
		Host.Run(0.1f);
		Assert.True(Island.Shown("denActions"));
		Assert.False(Island.Shown("outsideActions"));
		Assert.Equal("Nest Discovered!", Island.Text("announcementLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("DenFound"));
		Assert.Equal("houseIcon", Island.Find("denMapIcon").GetComponent<UISprite>().spriteName);

		Island.Send("SetFamilyHome");
		Host.Run(20);
		Assert.InRange(Vector3.Distance(Island.Mate.transform.position, new Vector3(50, 0, 50)), 0, 0.2f);

		Island.Send("ExitDen");
		Host.Run(0.1f);
		Assert.True(Island.Shown("outsideActions"));
		Assert.False(Island.Shown("denActions"));

		Island.Press("ShowFossilPanel");
		Assert.True(Island.Shown("denPanel"));
	}

	[Fact]
	public void RainStopsInACaveAndFallsAgainOutside()
	{
		// Seed 1 makes rain fall at start. The sound checks run after the cave fade, and the
		// volume must come back to 1 to two decimals.
		SimManager sim = Island.StartSeeded(1);
		ParticleSystem rain = Island.Find("rainParticles").GetComponent<ParticleSystem>();
		AudioSource rainAudio = Island.Find("rainAudio").GetComponent<AudioSource>();
		Assert.True(rain.isPlaying && rainAudio.isPlaying);

		sim.EnteredCave();
		Host.Run(2.5f);
		Assert.False(rain.isPlaying || rainAudio.isPlaying);

		sim.ExitCave();
		Host.Run(2.5f);
		Assert.True(rain.isPlaying && rainAudio.isPlaying);
		Assert.Equal(1f, rainAudio.volume, 2);
	}

	[Fact]
	public void FlyingShowsItsTutorialOnceAndTheFamilyFlyAlong()
	{
		Island.Start(Island.Bonded);
		Island.Player.LandOnGround();
		Assert.True(Island.Shown("takeFlightButton"));

		// Taking off from height 30 hides the flight button and opens the first tutorial panel,
		// and the mate climbs to 26 to 30 within 4 s.
		Island.Player.transform.position = new Vector3(0, 30, -100);
		Island.Player.TakeFlight();
		Assert.False(Island.Shown("takeFlightButton"));
		Assert.True(Island.Shown("instructionsPanels0"));
		Host.Run(4);
		Assert.InRange(Island.Mate.transform.position.y, 26, 30);

		Island.Press("NextInstruction");
		Island.Press("EndInstructions");
		// After the tutorial ends and the player lands at (0, 0, -60), the mate still stays at 26
		// to 30 high and 0 to 8 units behind in z.
		Island.Player.LandOnGround();
		Island.Player.transform.position = new Vector3(0, 0, -60);
		Host.Run(4);
		Assert.InRange(Island.Mate.transform.position.y, 26, 30);
		Assert.InRange(Island.Mate.transform.position.z, -68, -60);

		// The tutorial has been ended, so this take-off shows neither panel.
		Island.Player.TakeFlight();
		Assert.False(Island.Shown("instructionsPanels0") || Island.Shown("instructionsPanels1"));
	}
}
