// The island scene (scene 1), built in code on the engine stand-in as Unity's scene file would
// hold it: every object and serialized reference the scripts read, named after the field that
// holds it. Art and sound are blank placeholders; animation clips are names with lengths.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class IslandScene
{
	/// <summary>
	/// Fields of SimManager whose GameObject values Build deactivates as its last step; each name
	/// must match a field holding a GameObject by then, or First or the cast throws.
	/// </summary>
	static readonly string[] hiddenAtLoad = { "hudPanel", "statsPanel", "mapPanel", "infoPanel", "denPanel", "settingsPanel", "unlocksPanel", "resetPromptPanel", "targetPanel", "animalFactPanel", "bondButton", "drinkButton", "takeFlightButton", "denActions", "cantPurchaseButtons", "info_survivalPanel", "info_dinoInfoPanel", "info_controlsPanel", "altColorsPanel", "treasureCollectionPanel", "skillUpgradesPanel" };

	/// <summary>
	/// Assigns SimManager's fields group by group, then gives each still-null serialized
	/// Unity-object field a placeholder, then hides hiddenAtLoad; placeholders must come after the
	/// explicit assignments because they only fill nulls, and hiding must come last because all
	/// hidden objects except animalFactPanel exist only as placeholders.
	/// </summary>
	public static SimManager Build()
	{
		Application.loadedLevel = 1;
		// With six names the level chosen below is 6 / 2 = 3, the "Good" entry, so the index
		// shifts if this list changes length.
		QualitySettings.names = new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		//authored at Medium quality
		QualitySettings.SetQualityLevel(QualitySettings.names.Length / 2, false);
		RenderSettings.fogEndDistance = 110;

		GameObject managerObject = new GameObject("SimManager");
		SimManager sim = managerObject.AddComponent<SimManager>();
		managerObject.AddComponent<AudioSource>();

		GameObject cameraObject = new GameObject("mainCamera") { tag = "MainCamera" };
		cameraObject.AddComponent<Camera>().farClipPlane = 220;
		Set(sim, "myCamController", cameraObject.AddComponent<MobileSimpleRpgCamera>());
		Set(sim, "daytime_AmbientLightColor", new Color(1, 0.95f, 0.85f));
		Set(sim, "nighttime_AmbientLightColor", new Color(0.1f, 0.1f, 0.3f));
		Set(sim, "gamePointLight", new GameObject("gamePointLight").AddComponent<Light>());

		//the player and where it starts
		GameObject[] dualJoysticks = { new GameObject("dualJoysticks0"), new GameObject("dualJoysticks1") };
		// These same joystick objects also go to PlayerController below, so SimManager and the
		// player share one set that SetDualJoysticks toggles.
		GameObject singleJoystick = new GameObject("singleJoystick");
		Set(sim, "dualJoysticks", dualJoysticks);
		Set(sim, "singleJoystick", singleJoystick);
		GameObject player = new GameObject("player") { tag = "Player" };
		player.AddComponent<Rigidbody>().isKinematic = true;
		player.AddComponent<SphereCollider>();
		// Each animation-name field gets a clip name that Clips adds to the same Animation, so
		// CrossFade finds it; the three riders start as inactive children.
		Set(sim, "curPlayer", Add<PlayerController>(player, ("myAnimation", Clips(player, "idle", "fly", "death", "roar", "sleep")),
			("idleAnimationName", "idle"), ("flyAnimationName", "fly"), ("deathAnimationName", "death"), ("roarAnimationName", "roar"), ("sleepAnimationName", "sleep"),
			("riders", Range("riders", 3, i => Child(player, "riders" + i, false))), ("dualJoysticks", dualJoysticks), ("singleJoystick", singleJoystick),
			("levelUpParticles", Child(player, "levelUpParticles").AddComponent<ParticleSystem>())));
		Set(sim, "armorPieces", Range("armorPieces", 6, i => Child(player, "armorPieces" + i, false)));
		Set(sim, "armorPieces2", Range("armorPieces2", 6, i => Child(player, "armorPieces2" + i, false)));
		// Spawn at (0, 10, -100) facing yaw 0; Point sets only position and a rotation about Y.
		Set(sim, "playerSpawnPoint", Point("playerSpawnPoint", 0, 10, -100, 0));
		Set(sim, "denCenterTransform", Point("denCenterTransform", 50, 0, 50, 90));
		// x = -60 + 60 * i gives three points at x = -60, 0 and 60, all at z = 120.
		Set(sim, "enemySpawnPoints", Range("enemySpawnPoints", 3, i => Point("enemySpawnPoints" + i, -60 + 60 * i, 0, 120, 0)));
		// One portal point at (-80, 0, 20), and the next array holds one angle, so both arrays
		// have a single entry.
		Set(sim, "portalSpawnPoints", new[] { Point("portalSpawnPoints0", -80, 0, 20, 0) });
		Set(sim, "portalSpawnAngle", new[] { 45f });

		//the pools
		Set(sim, "enemyDinosaurList", Range("kind", 5, i => Pool(Enemy(new[] { "Raptor", "Stegosaurus", "Rex", "Orc", "Orc Brute" }[i], i, EnemyBehaviorController.EnemyType.dinosaur, "Enemy"), 3)));
		Set(sim, "snackSheepList", new[] { Pool(Enemy("Sheep", 0, EnemyBehaviorController.EnemyType.snack, "Snack"), 3) });
		Set(sim, "enemySpiderList", Range("kind", 3, i => Pool(Enemy("Spider" + i, i, EnemyBehaviorController.EnemyType.spider, "Enemy"), 3)));
		// Ten treasure kinds, two pooled of each; each prefab's ObjectIndexScript.index is its
		// slot.
		Set(sim, "treasureList", Range("kind", 10, i => Pool(Treasure(i), 2)));
		// Ten values, one per treasure kind above: Range(1, 10) times 10 gives 10, 20, and so on
		// up to 100.
		Set(sim, "treasureValuesList", Enumerable.Range(1, 10).Select(i => 10 * i).ToArray());

		//the family
		GameObject explosion = Prefab(new GameObject("explosionPrefab"));
		explosion.AddComponent<ExplosionScript>();
		Trigger(explosion, 3);
		GameObject fireball = Prefab(new GameObject("fireballPrefabs"));
		Add<FireballScript>(fireball, ("explosionPrefab", explosion));
		// The fireball gets a non-kinematic rigidbody and a 0.5-unit trigger; the mate's
		// fireballPrefabs array holds this one prefab.
		fireball.AddComponent<Rigidbody>();
		Trigger(fireball, 0.5f);
		// The one mate starts hatched and stays a scene object, while both pups start as eggs and
		// go through Prefab.
		Set(sim, "mateAnimals", new[] { Mate("mateAnimals0", "Mate", true, fireball) });
		Set(sim, "pup1Prefab", Prefab(Mate("pup1Prefab", "Puppy", false, fireball)));
		Set(sim, "pup2Prefab", Prefab(Mate("pup2Prefab", "Puppy", false, fireball)));
		Set(sim, "treatPrefabs", Range("treatPrefabs", 3, i => Prefab(new GameObject("treatPrefabs" + i))));
		GameObject breed = Prefab(new GameObject("breedParticles"));
		breed.AddComponent<ParticleSystem>();
		Set(sim, "breedParticles", breed);

		//the island's other life
		for (int i = 0; i < 2; i++)
		{
			// Two fish at x = 20 and 25; the position is set before FishScript is added so
			// initPosition copies the final value, Vector3 being a struct.
			GameObject fish = new GameObject("fish" + i) { tag = "Fish" };
			fish.transform.position = new Vector3(20 + 5 * i, -1, 0);
			fish.AddComponent<Rigidbody>();
			Add<FishScript>(fish, ("myAnimation", Clips(fish, "swim")), ("initPosition", fish.transform.position));
		}
		GameObject building = new GameObject("building") { tag = "Building" };
		building.transform.position = new Vector3(-40, 0, 60);
		building.AddComponent<SphereCollider>().radius = 2;
		building.AddComponent<DestructableBuildingScript>();

		//the shop
		Set(sim, "colorUnlockables", Items("colorUnlockables", 8, SimManager.ItemType.skin));
		// Eight fire items; as with skins, item 0 is free and the rest cost 1000 * (i + 1).
		Set(sim, "fireUnlockables", Items("fireUnlockables", 8, SimManager.ItemType.fire));
		// Both armour lists have six items and none is free, since Items frees only skin and fire
		// items.
		Set(sim, "armorUnlockables", Items("armorUnlockables", 6, SimManager.ItemType.armor));
		Set(sim, "armorUnlockables2", Items("armorUnlockables2", 6, SimManager.ItemType.newArmor));
		Set(sim, "altAnimalColors", Range("altAnimalColors", 8, i => new Texture { name = "altAnimalColors" + i }));
		Set(sim, "altFeatherColors", Range("altFeatherColors", 8, i => new Texture { name = "altFeatherColors" + i }));

		//the UI
		Set(sim, "announcementLabel", Label("announcementLabel", true));
		Set(sim, "experienceGainLabel", Label("experienceGainLabel", true));
		// One object is both animalFactPanel and the TweenScale's host, so scaling and hiding act
		// on the same panel.
		GameObject factPanel = new GameObject("animalFactPanel");
		Set(sim, "animalFactPanel", factPanel);
		Set(sim, "animalFactPanelTweenScale", Tween<TweenScale>(factPanel));
		foreach (string field in new[] { "flashSpriteTween", "damageSpriteTween", "lockedAttack2Panel", "lockedAttack3Panel", "lockedRiderPowerPanel" })
			Set(sim, field, Tween<TweenAlpha>(new GameObject(field)));
		Set(sim, "treatCountLabels", Range("treatCountLabels", 3, i => Label("treatCountLabels" + i, false)));
		Set(sim, "treatCooldownSprite", Range("treatCooldownSprite", 3, i => Skill("treatCooldownSprite" + i)));
		Set(sim, "fossilCountLabels", Range("fossilCountLabels", 15, i => Label("fossilCountLabels" + i, false)));
		Set(sim, "volumeSprites", Range("volumeSprites", 10, i => new GameObject("volumeSprites" + i).AddComponent<UISprite>()));
		Set(sim, "instructionsPanels", Range("instructionsPanels", 2, i => Hidden(new GameObject("instructionsPanels" + i))));
		Set(sim, "damageTexts", Range("damageTexts", 2, i => { GameObject t = new GameObject("damageTexts" + i); t.AddComponent<UIFollowTarget>(); return t.AddComponent<HUDText>(); }));
		// Stats per slot i: aggression 0.3 * (i + 1) gives 0.3, 0.6, 0.9 and health 0.25 * (i + 2)
		// gives 0.5, 0.75, 1.0.
		Set(sim, "dinosaurInformationArray", Range("dinosaurInformationArray", 3, i => new SimManager.DinoInfo { dinoName = new[] { "Raptor", "Stegosaurus", "Rex" }[i], dinoPicName = "dinoPic" + i, aggressionAmount = 0.3f * (i + 1), healthAmount = 0.25f * (i + 2) }));
		Set(sim, "treasureDropSounds", new[] { new AudioClip { name = "treasureDropSounds0" } });
		SphereCollider spawnArea = new GameObject("islandSpawnCollider").AddComponent<SphereCollider>();
		spawnArea.radius = 75;
		Set(sim, "islandSpawnCollider", spawnArea);
		//the island has water to drink
		Set(sim, "canLoseWater", true);

		//every other field gets a blank placeholder of its type
		foreach (FieldInfo f in Fields(sim).Where(f => f.IsDefined(typeof(SerializeField)) && f.GetValue(sim) == null && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
		{
			// Only [SerializeField] fields left null reach here, and arrays never do, since an
			// array type is not a UnityEngine.Object. SkillButton is tested before the general
			// Component branch so it also gets its UISprite; Transform takes a new object's own
			// transform because every GameObject already has one; other components go on a fresh
			// object; remaining Unity objects are built by Activator, which needs a parameterless
			// constructor.
			UnityEngine.Object blank = f.FieldType == typeof(GameObject) ? new GameObject(f.Name)
				: f.FieldType == typeof(SkillButton) ? Skill(f.Name)
				: f.FieldType == typeof(Transform) ? new GameObject(f.Name).transform
				: typeof(Component).IsAssignableFrom(f.FieldType) ? new GameObject(f.Name).AddComponent(f.FieldType)
				: (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
			// Renames every placeholder, including the Activator-built ones, after its field, so
			// Program's change printout names it by the field.
			blank.name = f.Name;
			f.SetValue(sim, blank);
		}
		foreach (string field in hiddenAtLoad)
			((GameObject)Fields(sim).First(f => f.Name == field).GetValue(sim)).SetActive(false);
		return sim;
	}

	/// <summary>
	/// All instance fields of the runtime type; private fields declared in a base class are not
	/// returned by GetFields, so such fields are never filled or found here.
	/// </summary>
	static FieldInfo[] Fields(object target) => target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

	static void Set(object target, string field, object value) => Host.SetField(target, field, value);

	/// <summary>
	/// Adds the component, then assigns the listed fields in the given order, and returns it so the
	/// caller can store or wire it.
	/// </summary>
	static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
	{
		T c = go.AddComponent<T>();
		foreach ((string field, object value) in fields) Set(c, field, value);
		return c;
	}

	/// <summary>
	/// Calls make for 0 to count - 1 and collects the results eagerly, so every object is built
	/// during Build; a count of 0 gives an empty array.
	/// </summary>
	static T[] Range<T>(string name, int count, Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		Host.MarkPrefab(go);
		return go;
	}

	/// <summary>
	/// Places a marker and turns it only about Y by yaw degrees; for example denCenterTransform
	/// faces yaw 90.
	/// </summary>
	static Transform Point(string name, float x, float y, float z, float yaw)
	{
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, z);
		t.eulerAngles = new Vector3(0, yaw, 0);
		return t;
	}

	/// <summary>
	/// Adds an Animation with one-second clips; the names passed here must match those later given
	/// to the scripts' animation-name fields.
	/// </summary>
	static Animation Clips(GameObject go, params string[] names)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in names) animation.AddClip(clip, 1f);
		return animation;
	}

	static void Trigger(GameObject go, float radius)
	{
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = true;
	}

	/// <summary>
	/// Disabled at once, because a UITweener advances and samples on every Update while enabled;
	/// Play turns it back on.
	/// </summary>
	static T Tween<T>(GameObject go) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.enabled = false;
		return tween;
	}

	static UILabel Label(string name, bool tweened)
	{
		GameObject go = new GameObject(name);
		if (tweened)
		{
			Tween<TweenAlpha>(go);
			Tween<TweenPosition>(go);
		}
		return go.AddComponent<UILabel>();
	}

	static SkillButton Skill(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UISprite>();
		return go.AddComponent<SkillButton>();
	}

	//item 0 of the skins and the fires is the free default
	static SimManager.UnlockableItem[] Items(string name, int count, SimManager.ItemType type) => Range(name, count, i =>
	{
		// Only item 0 of a skin or fire list is free: price 0, bought, lock panel off; others cost
		// 1000 * (i + 1), so item 1 costs 2000.
		bool free = i == 0 && (type == SimManager.ItemType.skin || type == SimManager.ItemType.fire);
		GameObject lockPanel = new GameObject(name + i + "Lock");
		lockPanel.SetActive(!free);
		return new SimManager.UnlockableItem
		{
			name = name + i,
			description = "item " + i + " of " + name,
			myItemType = type,
			priceForPurchase = free ? 0 : 1000 * (i + 1),
			isBought = free,
			lockPanel = lockPanel,
			itemLabel = Label(name + i + "Label", false),
		};
	});

	static SimManager.Dinosaurs Pool(GameObject prefab, int amount) => new SimManager.Dinosaurs { dinoPrefab = prefab, amountToPool = amount, minToSpawn = 1, maxToSpawn = 2 };

	/// <summary>
	/// One Animation with idle, death and react clips is shared by all three enemy scripts; the raw
	/// child starts on and the cooked child off, matching SetSpawnState, and the prefab is
	/// deactivated before Prefab.
	/// </summary>
	static GameObject Enemy(string name, int index, EnemyBehaviorController.EnemyType type, string tag)
	{
		GameObject go = new GameObject(name) { tag = tag };
		Animation animation = Clips(go, "idle", "death", "react");
		Add<EnemyAggressiveScript>(go, ("myAnimation", animation), ("idleAnimationName", "idle"), ("deathAnimationName", "death"), ("enemyName", name));
		Add<EnemyIdleBehavior>(go, ("myAnimation", animation), ("idleAnimationName", "idle"));
		Add<EnemyBehaviorController>(go, ("enemyIndex", index), ("myEnemyType", type), ("myAnimation", animation), ("reactAnimationName", "react"),
			("rawObject", Child(go, "raw")), ("cookedObject", Child(go, "cooked", false)));
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>();
		go.SetActive(false);
		return Prefab(go);
	}

	static GameObject Treasure(int index)
	{
		GameObject go = new GameObject("treasure" + index) { tag = "Treasure" };
		Add<ObjectIndexScript>(go, ("index", index));
		go.AddComponent<SphereCollider>();
		go.SetActive(false);
		return Prefab(go);
	}

	//a mate, or a pup's egg that hatches into one
	static GameObject Mate(string name, string tag, bool hatched, GameObject fireball)
	{
		GameObject go = new GameObject(name) { tag = tag };
		// hatched decides which child shows: the model is active when hatched, the egg when not.
		GameObject model = Child(go, "model", hatched);
		Animation animation = Clips(model, "idle", "walk", "walkBack", "hit", "bite", "claw", "fireball", "death", "howl", "eat", "bark", "sleep");
		GameObject egg = Child(go, "egg", !hatched);
		// The mouth is a 0.5-unit trigger child; MateBehaviorController gets both its collider and
		// a mouthTreatPosition child under it.
		GameObject mouth = Child(go, "mouthCollider");
		Trigger(mouth, 0.5f);
		MateIdleBehavior idle = Add<MateIdleBehavior>(go, ("myAnimation", animation), ("idleAnimationName", "idle"));
		MateFollowBehavior follow = go.AddComponent<MateFollowBehavior>();
		follow.enabled = false;
		MateAggressiveScript aggressive = Add<MateAggressiveScript>(go, ("myAnimation", animation), ("maxHealth", 50),
			("idleAnimationName", "idle"), ("walkForwardAnimationName", "walk"), ("walkBackwardAnimationName", "walkBack"), ("hitAnimationName", "hit"),
			("attackAnimationNames", new[] { "bite", "claw" }), ("fireballAnimationName", "fireball"), ("deathAnimationName", "death"),
			("fireballPrefabs", new[] { fireball }), ("fireballLaunchPosition", Child(go, "fireballLaunchPosition").transform));
		aggressive.enabled = false;
		Add<MateBehaviorController>(go, ("myAnimation", animation), ("myEgg", egg), ("mouthCollider", mouth.GetComponent<SphereCollider>()),
			("mouthTreatPosition", Child(mouth, "mouthTreatPosition").transform), ("myIdleBehavior", idle), ("myFollowBehavior", follow), ("myAggressiveBehavior", aggressive),
			("walkAnimationName", "walk"), ("howlAnimationName", "howl"), ("eatAnimationName", "eat"), ("barkAnimationName", "bark"), ("sleepAnimationName", "sleep"),
			("myLoveParticles", Child(go, "loveParticles").AddComponent<ParticleSystem>()), ("isHatched", hatched));
		go.AddComponent<SmoothLookAt>().enabled = false;
		go.AddComponent<AudioSource>();
		go.AddComponent<Rigidbody>().isKinematic = !hatched;
		go.AddComponent<SphereCollider>();
		return go;
	}
}
