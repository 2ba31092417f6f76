/*
 * Keeps the player's survival state for one scene: level and experience, health, hunger, thirst
 * and energy, treasure, purchases, mate and pups, and saves most changes to PlayerPrefs as they
 * happen. Start restores that save, places the player from den and portal history, applies stored
 * settings and starts a coroutine that fills pools of enemies, snacks, spiders and treasure; the
 * Get and Return methods then hand pooled objects out and take them back, while allEnemiesList
 * tracks what is out. FixedUpdate moves the four survival bars each step according to lose and
 * gain flags that short Invoke timers switch after attacks, meals, drinks and hits. The static
 * instance and the public methods take hits, kills, den and cave visits, targets and flight state
 * from other components. A repeating timer swaps day and night every 300 seconds and rolls for
 * rain, and many small parameterless methods only forward a fixed index to a shared handler such
 * as PromptForPurchase or ToggleArmor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run; a second SimManager in
    /// the scene would replace the reference when its own Start runs.
    /// </summary>
    public static SimManager instance;

    //public gameobjects
    [SerializeField]
    GameObject allGUIObjects;
    [SerializeField]
    UISlider experienceSlider;
    [SerializeField]
    UILabel experienceLabel;
    [SerializeField]
    GameObject healthPanel, energyPanel;
    [SerializeField]
    UISlider healthSlider, hungerSlider, thirstSlider, energySlider;

    //local variables
    const int baseExperience = 1000;
    /// <summary>
    /// Start overwrites this with the saved "curExperience", and PlayerPrefs.GetInt returns 0 for a
    /// missing key, so a fresh save starts at 0 rather than 1.
    /// </summary>
    int curExperience = 1;
    /// <summary>
    /// Follows ceil(1000 * (1 + (level - 1) / 2)) and is recomputed in Start, GainLevel and
    /// ResetData: level 1 needs 1000, level 2 needs 1500, level 5 needs 3000.
    /// </summary>
    int experienceToNextLevel = baseExperience;
    /// <summary>
    /// Whole hit points; healthAmount holds the same value as a 0 to 1 fraction for the slider, and
    /// DamagePlayer and the regeneration in FixedUpdate keep the two in step.
    /// </summary>
    int curHealth;
    int curLevel = 1;
    /// <summary>
    /// Grows by 50 per level on the same curve as the experience threshold: 100 at level 1, 150 at
    /// level 2, 550 at level 10.
    /// </summary>
    int maxHealth = 100;

    /// <summary>
    /// Seconds before hunger, thirst and the happiness values start draining after a scene start, a
    /// meal, a drink or a reset; energy waits a third of it, about 3.3 seconds, before refilling.
    /// </summary>
    float loseDelay = 10f;
    /// <summary>
    /// Amount removed per FixedUpdate step, not per second. At the default fixed step of 0.02 s,
    /// hunger starting at 0.5 empties in 25,000 steps, about 500 s; energy drains 60 times faster.
    /// </summary>
    float loseSpeed = 0.00002f;
    /// <summary>
    /// Per-step refill rate: hunger uses it as is, thirst and energy double it and health
    /// quadruples it, so health climbs 0.006 per step and refills from empty in about 167 steps.
    /// </summary>
    float gainSpeed = 0.0015f;

    /// <summary>
    /// Survival bars as fractions from 0 to 1, written straight into the sliders; hunger and thirst
    /// begin half full and every respawn sets them back to 0.5.
    /// </summary>
    float healthAmount = 1;
    float hungerAmount = 0.5f;
    float thirstAmount = 0.5f;
    float energyAmount = 1;

    /// <summary>
    /// FixedUpdate reads the lose and gain flags in pairs and tests the lose flag first, so a bar
    /// that has both set only drains.
    /// </summary>
    bool loseHealth = false;
    bool loseHunger = false;
    bool loseThirst = false;
    bool loseEnergy = false;
    bool gainHealth = false;
    bool gainHunger = false;
    bool gainThirst = false;
    bool gainEnergy = false;

    //sprite-button-cooldown references
    [SerializeField]
    SkillButton attackCooldownSprite, attack2CooldownSprite, attack3CooldownSprite, riderPowerCooldownSprite, roarCooldownSprite;
    [SerializeField]
    UISprite runCooldownSprite;
    [SerializeField]
    SkillButton drinkCooldownSprite;
    [SerializeField]
    SkillButton familyHowlCooldownSprite, familyTreatCooldownSprite, familySleepCooldownSprite;
    [SerializeField]
    GameObject drinkButton, takeFlightButton;

    //targeting
    [SerializeField]
    GameObject targetPanel;
    [SerializeField]
    UISprite targetPicSprite;
    [SerializeField]
    UILabel targetNameLabel;
    [SerializeField]
    UISlider targetHealthSlider;
    /// <summary>
    /// The enemy shown in the target panel; UpdateTargetEnemy sets it, LoseTarget clears it, and
    /// UpdateTargetFromEnemy only refreshes the health slider when the reporting enemy is this one.
    /// </summary>
    public Transform curTarget;
    /// <summary>
    /// Number of filled volume slots; AudioListener.volume is this divided by 10, so the starting
    /// 10 is full volume. It is not saved between runs.
    /// </summary>
    int volumeLevel = 10;

    [SerializeField]
    TweenAlpha flashSpriteTween, damageSpriteTween;

    #region MenuPanels
    //menu panels
    [SerializeField]
    GameObject hudPanel, statsPanel;
    //stats panel labels    
    [SerializeField]
    UILabel stats_levelLabel, stats_healthLabel, stats_hungerLabel, stats_thirstLabel, stats_energyLabel, stats_experienceLabel, stats_attackLabel, stats_dinosDefeatedLabel, stats_dinosEatenLabel, stats_eggsEatenLabel, stats_bonesFoundLabel;

    //map panel
    [SerializeField]
    GameObject mapPanel;
    [SerializeField]
    Transform map_PlayerIconTransform, map_MateIconTransform;
    [SerializeField]
    UISprite denMapIcon;

    //info panel
    [SerializeField]
    GameObject infoPanel, info_survivalPanel, info_dinoInfoPanel, info_controlsPanel;
    /// <summary>
    /// ShowDinoInfoPanel sets this to 0 before the first display, so the initial 1 is never shown;
    /// NextDinosaurInfo and LastDinosaurInfo wrap it around dinosaurInformationArray.
    /// </summary>
    int infoDinoIndex = 1;
    [SerializeField]
    UISprite info_DinoPictureSprite;
    [SerializeField]
    UILabel info_DinoNameLabel;
    [SerializeField]
    UISlider info_AggressionSlider, info_healthSlider, info_attackSlider, info_speedSlider;
    /// <summary>
    /// Entries are shown one at a time by ShowDinoInfo; the array must be non-empty, because the
    /// wrap in LastDinosaurInfo would otherwise yield index -1.
    /// </summary>
    [SerializeField]
    DinoInfo[] dinosaurInformationArray;

    [SerializeField]
    GameObject resetPromptPanel;

    [SerializeField]
    GameObject settingsPanel;
    [SerializeField]
    GameObject[] dualJoysticks;
    [SerializeField]
    GameObject singleJoystick;
    [SerializeField]
    UISprite[] volumeSprites;
    [SerializeField]
    AudioClip volumeUpSoundClip, volumeDownSoundClip;
    #endregion

    //spawning variables
    [SerializeField]
    SphereCollider islandSpawnCollider;
    [SerializeField]
    Transform playerSpawnPoint;

    /// <summary>
    /// Must be assigned before Start, which positions it and sets level-based attack and size,
    /// rider, joysticks and damage reduction on it.
    /// </summary>
    public PlayerController curPlayer;

    [SerializeField]
    ParticleSystem rainParticles;
    /// <summary>
    /// Remembered so that leaving a cave restarts the rain only if it was falling when the cave was
    /// entered.
    /// </summary>
    bool isRaining = false;

    #region DinoPools
    //dinosaur pool vars
    [SerializeField]
    Transform dinoPoolHolder;
    /// <summary>
    /// One pool per prefab kind. amountInPool changes together with every add to or removal from
    /// pooledDinos, so the two stay equal; minToSpawn and maxToSpawn bound a group size, and
    /// GetDinosaurs, GetSpiders and GetOrcs only pick a kind whose pool holds at least maxToSpawn
    /// objects.
    /// </summary>
    [System.Serializable]
    public class Dinosaurs
    {
        public GameObject dinoPrefab;
        public int amountInPool = 0;
        /// <summary>
        /// How many copies SpawnEnemyPool instantiates for this kind at scene start.
        /// </summary>
        public int amountToPool = 5;
        public int minToSpawn = 1;
        public int maxToSpawn = 1;
        /// <summary>
        /// Parked objects under dinoPoolHolder. Objects are always taken from index 0 and returned
        /// to the end, so the pool hands them out first in, first out.
        /// </summary>
        public List<GameObject> pooledDinos = new List<GameObject>();
    }

    /// <summary>
    /// Only the 1 in 4 rain roll in Start reads this flag.
    /// </summary>
    [SerializeField]
    bool canRain = true;
    /// <summary>
    /// ReturnDinosaur puts an object back into the entry at its EnemyBehaviorController.enemyIndex,
    /// so each prefab's enemyIndex must equal its position in this array; GetOrcs also assumes
    /// entries 3 and 4 exist.
    /// </summary>
    [SerializeField]
    Dinosaurs[] enemyDinosaurList;
    /// <summary>
    /// Indexed by enemyIndex in the same way when ReturnDinosaur or ReturnSnackSheep puts a snack
    /// back.
    /// </summary>
    [SerializeField]
    Dinosaurs[] snackSheepList;
    /// <summary>
    /// Spider pools; ReturnDinosaur routes objects of EnemyType.spider here by enemyIndex.
    /// </summary>
    [SerializeField]
    Dinosaurs[] enemySpiderList;

    /// <summary>
    /// Also used to scatter mates that are not bonded to the player, each to a random one of these
    /// points.
    /// </summary>
    [SerializeField]
    Transform[] enemySpawnPoints;

    /// <summary>
    /// Every pooled object currently handed out by GetDinosaurs, GetSnackSheep, GetSpiders or
    /// GetOrcs; the return methods and KilledEnemy remove them. ReactByDistance and ResetDinosaurs
    /// walk this list.
    /// </summary>
    List<GameObject> allEnemiesList = new List<GameObject>();

    /// <summary>
    /// Treasure pools; an object's ObjectIndexScript.index selects its pool here and also its value
    /// in treasureValuesList, its counter in fossilCollection and its label in fossilCountLabels.
    /// </summary>
    [SerializeField]
    Dinosaurs[] treasureList;
    /// <summary>
    /// Fifteen counters saved as "Fossil0" to "Fossil14"; DefeatedBoss uses slot 10 + bossIndex, so
    /// boss indices 0 to 4 fit.
    /// </summary>
    int[] fossilCollection = new int[15];
    /// <summary>
    /// Value added to totalTreasure when a treasure of the same index is collected.
    /// </summary>
    [SerializeField]
    int[] treasureValuesList;
    [SerializeField]
    UILabel[] fossilCountLabels;
    [SerializeField]
    UILabel totalTreasureLabel;
    /// <summary>
    /// Saved under "TotalTreasure" after each change and shown with thousands separators.
    /// </summary>
    int totalTreasure = 0;
    #endregion

    #region AnnouncementStuff
    [SerializeField]
    UILabel announcementLabel;
    /// <summary>
    /// Looked up from announcementLabel in Start; the experience gain tweens below come from
    /// experienceGainLabel the same way.
    /// </summary>
    TweenAlpha announcementLabelAlphaTween;
    TweenPosition announcementLabelPositionTween;

    [SerializeField]
    UILabel experienceGainLabel;
    TweenAlpha experienceGainLabelAlphaTween;
    TweenPosition experienceGainLabelPositionTween;
    #endregion

    #region DenStuff
    [SerializeField]
    GameObject denActions, outsideActions;
    [SerializeField]
    Transform outsideActionButtonsPanel;
    [SerializeField]
    GameObject denPanel;
    [SerializeField]
    Transform denCenterTransform;
    /// <summary>
    /// True once the "DenFound" key exists; decides whether Start and ResetGame put the player in
    /// the den or at playerSpawnPoint.
    /// </summary>
    bool denIsDiscovered = false;
    bool isInDen = false;
    #endregion

    #region MatingStuff
    [SerializeField]
    GameObject breedParticles;

    //pup1
    [SerializeField]
    GameObject pup1Prefab;
    GameObject pup1Animal;

    [SerializeField]
    GameObject pup1LockedPanel, pup1AvailablePanel;
    [SerializeField]
    UISlider pup1HappinessSlider;
    [SerializeField]
    UILabel pup1_levelLabel, pup1_attackLabel;

    /// <summary>
    /// Pup experience follows the same threshold curve as the player's: 1000 at level 1, 1500 at
    /// level 2.
    /// </summary>
    int pup1CurExperience = 1;
    int pup1ExperienceToNextLevel = baseExperience;
    int pup1CurrentLevel = 1;
    float pup1HappinessAmount = 0.8f;
    bool pup1LoseHappiness = false;
    bool pup1GainHappiness = false;
    bool hasPup1 = false;
    /// <summary>
    /// Player level at which the first pup slot's lock panel is hidden, checked in ShowStatsPanel
    /// and EnteredDen.
    /// </summary>
    int pup1UnlockLevel = 10;

    //pup2
    [SerializeField]
    GameObject pup2Prefab;
    GameObject pup2Animal;

    [SerializeField]
    GameObject pup2LockedPanel, pup2AvailablePanel;
    [SerializeField]
    UISlider pup2HappinessSlider;
    [SerializeField]
    UILabel pup2_levelLabel, pup2_attackLabel;

    int pup2CurExperience = 1;
    int pup2ExperienceToNextLevel = baseExperience;
    int pup2CurrentLevel = 1;
    float pup2HappinessAmount = 0.8f;
    bool pup2LoseHappiness = false;
    bool pup2GainHappiness = false;
    bool hasPup2 = false;
    /// <summary>
    /// The second pup slot opens at player level 25, but its check sits inside the first slot's
    /// check, so it is only reached once level 10 is reached or the first pup exists.
    /// </summary>
    int pup2UnlockLevel = 25;

    //mate
    [SerializeField]
    GameObject[] treatPrefabs;
    [SerializeField]
    UILabel[] treatCountLabels;
    [SerializeField]
    SkillButton[] treatCooldownSprite;
    /// <summary>
    /// Three treat kinds; GainTreat picks one at random over this length, so treatPrefabs,
    /// treatCountLabels and the saved "TreatCount" keys use indices 0 to 2.
    /// </summary>
    int[] treatCounts = new int[3];

    [SerializeField]
    GameObject bondButton, mateLockedPanel;
    [SerializeField]
    GameObject[] mateAnimals;
    /// <summary>
    /// Index into mateAnimals of the mate being offered or already bonded; MakeBond saves it as the
    /// "Mate" key Start reads back.
    /// </summary>
    int currentBondIndex = 0;

    [SerializeField]
    UISlider mateHappinessSlider;
    [SerializeField]
    UILabel mate_levelLabel, mate_attackLabel;

    int mateCurExperience = 1;
    int mateExperienceToNextLevel = baseExperience;
    int mateCurrentLevel = 1;
    float mateHappinessAmount = 0.8f;
    bool mateLoseHappiness = false;
    bool mateGainHappiness = false;
    bool mateIsFollowing = false;
    /// <summary>
    /// Set by MakeBond or by a saved "HasMate" key; pup experience, pup treats and most family
    /// actions only run while it is true.
    /// </summary>
    bool mateIsBonded = false;
    #endregion

    #region AudioStuff
    [SerializeField]
    AudioSource rainAudio;

    [SerializeField]
    AudioClip collectedFossilSound, levelUPSound, uiClickSound, uiClickSound2, uiClickSound3, outOfEnergySound, breedSound, treatSpawnSound, armorOnSound, armorOffound, bossDefeatedSound;

    [SerializeField]
    AudioClip[] treasureDropSounds;
    #endregion

    #region DayNightVariables
    [SerializeField]
    UniRate myUnirateHandler;
    [SerializeField]
    Light gameDirLight, gamePointLight;
    /// <summary>
    /// Flips at the start of a fade, not the end, so a toggle during a fade reverses toward the
    /// other state.
    /// </summary>
    public bool isDaytime = false;
    [SerializeField]
    Color daytime_fogColor, daytime_AmbientLightColor, daytime_BackgroundColor, nighttime_fogColor, nighttime_AmbientLightColor, nighttime_BackgroundColor;
    #endregion

    #region switching panels
    [SerializeField]
    GameObject unlocksPanel, altColorsPanel, treasureCollectionPanel, skillUpgradesPanel;
    #endregion

    #region colorStuff
    int curItemIndex;
    int colorIndex;

    /// <summary>
    /// Color purchases, saved under "ColorItems" plus the slot index; SetColor1 to SetColor8 pick
    /// textures by the same fixed slots in altAnimalColors and altFeatherColors.
    /// </summary>
    [SerializeField]
    UnlockableItem[] colorUnlockables;
    [SerializeField]
    Material playerMat, featherMat;
    [SerializeField]
    Texture[] altAnimalColors, altFeatherColors;

    [SerializeField]
    UnlockableItem[] fireUnlockables;

    [SerializeField]
    UnlockableItem[] armorUnlockables;
    /// <summary>
    /// One piece per armor slot; armorPieces2 holds the second set at the same slot indices, and
    /// ToggleArmor and ToggleNewArmor switch off the other set's piece in a slot when one is put
    /// on.
    /// </summary>
    [SerializeField]
    GameObject[] armorPieces;

    [SerializeField]
    UnlockableItem[] armorUnlockables2;
    [SerializeField]
    GameObject[] armorPieces2;

    /// <summary>
    /// A purchasable item. Start restores isBought from PlayerPrefs and hides lockPanel;
    /// ShowColorsPanel shows the name in itemLabel when bought and the formatted price otherwise.
    /// </summary>
    [System.Serializable]
    public class UnlockableItem
    {
        public string name;
        public string description;
        public ItemType myItemType;
        public int priceForPurchase;
        public bool isBought = false;
        public GameObject lockPanel;
        public UILabel itemLabel;
    }

    /// <summary>
    /// reward_call3 branches on this to choose the list and the PlayerPrefs key prefix; any value
    /// other than skin, fire and armor takes the newArmor branch.
    /// </summary>
    public enum ItemType
    {
        skin,
        fire,
        armor,
        newArmor
    }

    /// <summary>
    /// Worn pieces across both armor sets, recounted in Start and kept by the toggles; it goes to
    /// curPlayer.UpdateDamageReduction after each change. Example: wearing slot 0 of the first set
    /// and slot 3 of the second gives 2.
    /// </summary>
    int armorCount = 0;
    #endregion

    #region PurchasePanelStuff
    /// <summary>
    /// GetFreeDamageText hands out the first entry whose UIFollowTarget has no target.
    /// </summary>
    [SerializeField]
    HUDText[] damageTexts;

    [SerializeField]
    GameObject animalFactPanel;
    [SerializeField]
    TweenScale animalFactPanelTweenScale;
    [SerializeField]
    UILabel animalFactLabel, animalFactPanelTitle;

    [SerializeField]
    AudioClip showFactSoundClip;

    [SerializeField]
    AudioClip purchaseSound;
    [SerializeField]
    GameObject canPurchaseButtons, cantPurchaseButtons;

    /// <summary>
    /// Set with curItemIndex by PromptForPurchase and read by reward_call3, so the callback applies
    /// to the item prompted last.
    /// </summary>
    ItemType curItemType = ItemType.fire;
    #endregion

    #region AttackStuff
    [SerializeField]
    GameObject lockedAttack2Button, lockedAttack3Button, lockedRiderPowerButton;
    [SerializeField]
    TweenAlpha lockedAttack2Panel, lockedAttack3Panel, lockedRiderPowerPanel;
    [SerializeField]
    UISprite riderPowerButtonSprite;
    #endregion

    #region InstructionMode
    [SerializeField]
    GameObject[] instructionsPanels;
    bool instructionMode = false;
    int instructionIndex = 0;
    #endregion

    #region PortalSpawning
    [SerializeField]
    MobileSimpleRpgCamera myCamController;
    /// <summary>
    /// Indexed by previous scene index minus 2: arriving from scene 2 uses entry 0, from scene 3
    /// entry 1; portalSpawnAngle uses the same index for the camera.
    /// </summary>
    [SerializeField]
    Transform[] portalSpawnPoints;
    [SerializeField]
    float[] portalSpawnAngle;
    #endregion

    /// <summary>
    /// Cooldown flags; each is cleared when its action runs and set again by an Invoke, after 5 s
    /// for treats and sleep and after 10 s for howl and love.
    /// </summary>
    bool canSpawnTreat = true;
    bool canPackHowl = true;
    bool canPackLove = true;
    bool canPackSleep = true;

    /// <summary>
    /// When false, thirst holds steady while loseThirst is set, so it never drains and never causes
    /// damage.
    /// </summary>
    [SerializeField]
    bool canLoseWater = false;

    /// <summary>
    /// Set only once SpawnEnemyPool has filled every pool; until then enemy reactions are skipped
    /// and the quality setters stay silent.
    /// </summary>
    bool spawningComplete = false;
    bool isRunning = false;
    bool isBloodOn = false;
    /// <summary>
    /// Lets the first joystick setter call, the one Start makes, skip its click sound; every later
    /// call plays it.
    /// </summary>
    bool initSet = true;

    // Use this for initialization
    void Start()
    {
        //set for compatibility
        instance = this;

        ////get stuff
        announcementLabelAlphaTween = announcementLabel.GetComponent<TweenAlpha>();
        // Start restores the session in a fixed order: saved stats and purchases first, then
        // pools, player placement, collections, mate and pups, weather, unlocks and settings, and
        // finally the two displays that read all of these.
        announcementLabelPositionTween = announcementLabel.GetComponent<TweenPosition>();

        experienceGainLabelAlphaTween = experienceGainLabel.GetComponent<TweenAlpha>();
        experienceGainLabelPositionTween = experienceGainLabel.GetComponent<TweenPosition>();

        ////init stats
        if (PlayerPrefs.HasKey("curLevel"))
        {
            // Without a "curLevel" key the field keeps its initial 1.
            curLevel = PlayerPrefs.GetInt("curLevel");
        }

        curExperience = PlayerPrefs.GetInt("curExperience");
        // In Start, max health is rebuilt from the saved level on the GainLevel curve, half of 100
        // per level: level 3 gives ceil(100 * 2) = 200.
        maxHealth = Mathf.CeilToInt(100 * (1 + (curLevel - 1) / 2f));

        // Health itself is not read from the save, so each scene load begins at full health for
        // the current level.
        curHealth = maxHealth;

        // Example: a saved level of 4 gives ceil(1000 * 2.5) = 2500 experience to reach level 5.
        experienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((curLevel - 1) / 2f)));

        healthSlider.sliderValue = healthAmount;
        hungerSlider.sliderValue = hungerAmount;
        // Only hunger and thirst get a drain timer here; health and energy start without one and
        // only change once a hit, an action or a meal switches their flags.
        Invoke("StartLosingHunger", loseDelay);

        thirstSlider.sliderValue = thirstAmount;
        Invoke("StartLosingThirst", loseDelay);

        energySlider.sliderValue = energyAmount;

        curPlayer.SetAttackDamage(curLevel);
        curPlayer.SetSize(curLevel);

        // colorIndex reads as 0 when unsaved, giving the first texture; any saved value must be a
        // valid index into both texture arrays.
        playerMat.mainTexture = altAnimalColors[PlayerPrefs.GetInt("colorIndex")];
        featherMat.mainTexture = altFeatherColors[PlayerPrefs.GetInt("colorIndex")];

        //init colors
        for (int i = 1; i < colorUnlockables.Length; i++)
        {
            // Slot 0 is not read from the save here, so its lock state is whatever the inspector
            // set; ResetData likewise starts at 1 for colors and fire.
            if (PlayerPrefs.GetInt("ColorItems" + i.ToString()) == 1)
            {
                colorUnlockables[i].isBought = true;
                NGUITools.SetActive(colorUnlockables[i].lockPanel, false);
            }
        }

        //init fire
        for (int i = 1; i < fireUnlockables.Length; i++)
        {
            if (PlayerPrefs.GetInt("FireItems" + i.ToString()) == 1)
            {
                fireUnlockables[i].isBought = true;
                NGUITools.SetActive(fireUnlockables[i].lockPanel, false);
            }
        }

        //init armor
        for (int i = 0; i < armorUnlockables.Length; i++)
        {
            // Armor slots start at 0, unlike colors and fire, so every armor slot's purchase is
            // read from the save.
            if (PlayerPrefs.GetInt("ArmorItems" + i.ToString()) == 1)
            {
                armorUnlockables[i].isBought = true;
                NGUITools.SetActive(armorUnlockables[i].lockPanel, false);
            }

            // Worn state is saved separately from purchase state, and each worn piece from either
            // set adds one to armorCount.
            if (PlayerPrefs.GetInt("WearingArmor" + i.ToString()) == 1)
            {
                armorPieces[i].SetActive(true);
                armorCount++;
            }
        }

        //init new armor
        for (int i = 0; i < armorUnlockables2.Length; i++)
        {
            if (PlayerPrefs.GetInt("ArmorItems2" + i.ToString()) == 1)
            {
                armorUnlockables2[i].isBought = true;
                NGUITools.SetActive(armorUnlockables2[i].lockPanel, false);
            }

            if (PlayerPrefs.GetInt("WearingArmor2" + i.ToString()) == 1)
            {
                armorPieces2[i].SetActive(true);
                armorCount++;
            }
        }

        // Called once after both loops so the reduction reflects the combined count.
        curPlayer.UpdateDamageReduction(armorCount);

        //spawning time!
        StartCoroutine("SpawnEnemyPool");

        //see if den was already opened
        if (PlayerPrefs.HasKey("DenFound"))
        {
            denIsDiscovered = true;
        }

        // Holds the scene index written by the previous Start further down, so it names the scene
        // the player came from; a fresh save reads 0.
        int previousLevel = PlayerPrefs.GetInt("PreviousLevel");
        int activeIsland = Application.loadedLevel;

        /////Get Player on the map
        if (activeIsland == 1)
        {
            // 0 or 1 means a fresh save or a reload of this scene, so the den or beach start
            // applies; 2 or more means arrival from another scene through a portal.
            if (previousLevel < 2)//no portal
            {
                if (denIsDiscovered)//start in den
                {
                    // The player takes only the den's yaw, keeping pitch and roll at zero, and is
                    // set on the ground; the den action buttons replace the outside ones.
                    curPlayer.transform.position = denCenterTransform.position;
                    curPlayer.transform.eulerAngles = new Vector3(0, denCenterTransform.eulerAngles.y, 0);
                    curPlayer.LandOnGround();
                    NGUITools.SetActive(denActions, true);
                    NGUITools.SetActive(outsideActions, false);
                    isInDen = true;

                    denMapIcon.spriteName = "houseIcon";
                }
                else//start at the beach
                {
                    curPlayer.transform.position = playerSpawnPoint.position;
                    curPlayer.transform.eulerAngles = new Vector3(0, playerSpawnPoint.eulerAngles.y, 0);
                }
            }
            else if (previousLevel > 1)//came from portal!
            {
                // Example: arriving from scene 3 uses portalSpawnPoints[1] and
                // portalSpawnAngle[1].
                curPlayer.transform.position = portalSpawnPoints[previousLevel - 2].position;
                myCamController.ChangeOriginRotation(portalSpawnAngle[previousLevel - 2]);
            }
        }
        else//if this is any of the other levels, stand at the starting position
        {
            curPlayer.transform.position = playerSpawnPoint.position;
            curPlayer.transform.eulerAngles = new Vector3(0, playerSpawnPoint.eulerAngles.y, 0);
        }

        // Written only after placement so the checks above still see the scene the player came
        // from.
        PlayerPrefs.SetInt("PreviousLevel", activeIsland);

        LoadCollections();

        //load and set saved mate if there is one
        Transform playerTransform = curPlayer.transform;

        if (PlayerPrefs.HasKey("HasMate"))
        {
            // The saved mate level is clamped to 1..100, the cap GainExperience levels it to, before
            // the experience curve is rebuilt from it.
            mateCurrentLevel = Mathf.Clamp(PlayerPrefs.GetInt("mateCurrentLevel"), 1, 100);
            // The mate's threshold is rebuilt from its clamped level, e.g. level 6 needs ceil(1000
            // * 3.5) = 3500.
            mateCurExperience = PlayerPrefs.GetInt("mateCurExperience");
            mateExperienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((mateCurrentLevel - 1) / 2f)));

            for (int i = 0; i < mateAnimals.Length; i++)//clear out all other mates that are not mine
            {
                // Only the mate whose "Mate" key MakeBond set is moved within 4 units of the
                // player and switched to bonded and den mode; every other mate goes to a random
                // enemy spawn point.
                if (PlayerPrefs.GetInt("Mate" + i.ToString()) == 1)//correct mate
                {
                    mateAnimals[i].transform.position = new Vector3(Random.Range(playerTransform.position.x - 4, playerTransform.position.x + 4), playerTransform.position.y, Random.Range(playerTransform.position.z - 4, playerTransform.position.z + 4));
                    MateBehaviorController thisMate = mateAnimals[i].GetComponent<MateBehaviorController>();
                    thisMate.SetBondedMode(true);
                    thisMate.SetDenMode(denIsDiscovered, true);
                    mateAnimals[i].GetComponent<MateAggressiveScript>().UpdateStatsForLevel(mateCurrentLevel);
                    currentBondIndex = i;
                }
                else//incorrect mate
                {
                    mateAnimals[i].transform.position = enemySpawnPoints[Random.Range(0, enemySpawnPoints.Length)].position;
                }
            }

            mateIsBonded = true;
            mateIsFollowing = true;
            // The mate's happiness timer starts on the same 10 s delay as hunger and thirst.
            Invoke("MateStartLosingHappiness", loseDelay);
        }
        else
        {
            foreach (GameObject mateAnim in mateAnimals)
                mateAnim.transform.position = enemySpawnPoints[Random.Range(0, enemySpawnPoints.Length)].position;
        }

        //load and set saved pup1 if there is one
        if (PlayerPrefs.HasKey("HasPup1"))
        {
            // Pups appear at a random spot within 4 units of the den center on x and z, at the
            // den's height.
            pup1Animal = (GameObject)Instantiate(pup1Prefab, new Vector3(Random.Range(denCenterTransform.position.x - 4, denCenterTransform.position.x + 4), denCenterTransform.position.y, Random.Range(denCenterTransform.position.z - 4, denCenterTransform.position.z + 4)), Quaternion.identity);

            pup1CurrentLevel = PlayerPrefs.GetInt("pup1CurrentLevel");
            pup1CurExperience = PlayerPrefs.GetInt("pup1CurExperience");
            pup1ExperienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((pup1CurrentLevel - 1) / 2f)));

            // A pup saved at level 5 or more is hatched at once with false, while Pup1GainLevel
            // passes true and announces it when the level is reached during play.
            if (pup1CurrentLevel >= 5)
            {
                pup1Animal.GetComponent<MateBehaviorController>().HatchEgg(false);
            }

            pup1Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup1CurrentLevel);

            hasPup1 = true;

            Invoke("Pup1StartLosingHappiness", loseDelay);
        }

        //load and set saved pup2 if there is one
        if (PlayerPrefs.HasKey("HasPup2"))
        {
            pup2Animal = (GameObject)Instantiate(pup2Prefab, new Vector3(Random.Range(denCenterTransform.position.x - 4, denCenterTransform.position.x + 4), denCenterTransform.position.y, Random.Range(denCenterTransform.position.z - 4, denCenterTransform.position.z + 4)), Quaternion.identity);

            pup2CurrentLevel = PlayerPrefs.GetInt("pup2CurrentLevel");
            pup2CurExperience = PlayerPrefs.GetInt("pup2CurExperience");
            pup2ExperienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((pup2CurrentLevel - 1) / 2f)));

            if (pup2CurrentLevel >= 5)
            {
                pup2Animal.GetComponent<MateBehaviorController>().HatchEgg(false);
            }

            pup2Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup2CurrentLevel);

            hasPup2 = true;

            Invoke("Pup2StartLosingHappiness", loseDelay);
        }

        // Random.Range with integers excludes the upper bound, so 0 to 3 gives a 1 in 4 chance of
        // rain, and only when canRain is set.
        if ((Random.Range(0, 4) == 0) && canRain)
        {
            isRaining = true;
            rainParticles.Play();
            rainAudio.Play();
        }

        // Every scene starts in daylight; the toggle first fires 300 s later and then every 300 s.
        InstantDaytime();
        InvokeRepeating("ToggleTimeOfDay", 300f, 300f);

        // Saved 1-based with 0 meaning no rider; the player receives the 0-based index, e.g. a
        // saved 2 sets rider 1 and the sprite "riderPower2".
        int riderIndex = PlayerPrefs.GetInt("RiderIndex");

        if (riderIndex > 0)
        {
            curPlayer.SetRiderIndex(riderIndex - 1);

            //get rid of lock
            UnlockRiderPower();

            riderPowerButtonSprite.spriteName = "riderPower" + riderIndex.ToString();
        }

        // These static flags are set by a successful reward callback and persist across scene
        // loads in the same run, but they are not written to PlayerPrefs.
        if (rewardcall)
        {
            UnlockAttack2();
        }
        if (rewardcall2)
        {
            UnlockAttack3();
        }
        // Same thresholds GainLevel unlocks at, with >= so a loaded save past level 5 or 15 also
        // unlocks.
        if (curLevel >= 5)
        {
            UnlockAttack2();
        }

        if (curLevel >= 15)
        {
            UnlockAttack3();
        }

        //joystick control settings
        if (PlayerPrefs.GetInt("ControlSettings") == 1)
        {
            // Start's call consumes initSet so it plays no sound, and it writes the setting back,
            // which stores 0 on a fresh save.
            SetDualJoysticks();
        }
        else
        {
            SetSingleJoysticks();
        }

        if (PlayerPrefs.GetInt("ActivateShadows") == 1)
        {
            gameDirLight.shadows = LightShadows.Soft;
        }

        if (PlayerPrefs.GetInt("ActivateBlood") == 1)
        {
            isBloodOn = true;
        }

        // -1 applies low and 1 applies high; 0 or a missing key leaves the scene's own fog, clip
        // plane, spawn radius and quality untouched.
        if (PlayerPrefs.GetInt("GameQuality") == -1)
        {
            SetQualityLow();
        }
        else if (PlayerPrefs.GetInt("GameQuality") == 1)
        {
            SetQualityHigh();
        }

        // Labels are filled last so they show the restored level, health, mate and pups.
        UpdateExperienceDisplay();
        UpdateStatsPanel();
    }

    /// <summary>
    /// Reads treat counts, fossil counts and the treasure total into fields and labels; missing
    /// keys read as 0. treatCountLabels and fossilCountLabels must be at least as long as their
    /// count arrays.
    /// </summary>
    void LoadCollections()
    {
        //load and set saved treat amounts
        for (int i = 0; i < treatCounts.Length; i++)
        {
            treatCounts[i] = PlayerPrefs.GetInt("TreatCount" + i.ToString());
            treatCountLabels[i].text = "x" + treatCounts[i].ToString();
        }

        //load and set saved fossil amounts
        for (int i = 0; i < fossilCollection.Length; i++)
        {
            fossilCollection[i] = PlayerPrefs.GetInt("Fossil" + i.ToString());
            fossilCountLabels[i].text = "x" + fossilCollection[i].ToString();
        }

        totalTreasure = PlayerPrefs.GetInt("TotalTreasure");
        totalTreasureLabel.text = GetCommaString(totalTreasure);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape ends the application from any state.
        if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }

        // Refreshed every frame so the labels follow the bars FixedUpdate changes and the mate and
        // pup experience.
        UpdateStatsPanel();
    }

    /// <summary>
    /// Stops the opposite fade before starting the new one by name, so two fades never pull the
    /// colors in different directions; each toggle also rolls for rain.
    /// </summary>
    void ToggleTimeOfDay()
    {
        if (isDaytime)
        {
            StopCoroutine("SetDaytime");
            StartCoroutine("SetNighttime");
        }
        else
        {
            StopCoroutine("SetNighttime");
            StartCoroutine("SetDaytime");
        }

        ChanceForRain();
    }

    /// <summary>
    /// Rain starts with a 1 in 6 chance at each toggle; otherwise any rain stops, with its audio
    /// faded out.
    /// </summary>
    void ChanceForRain()
    {
        if (Random.Range(0, 6) == 0)
        {
            isRaining = true;
            rainParticles.Play();
            rainAudio.Play();
            StartCoroutine("SoftStartAudio", rainAudio);
        }
        else
        {
            isRaining = false;
            rainParticles.Stop();
            StartCoroutine("SoftStopAudio", rainAudio);
        }
    }

    /// <summary>
    /// Fade length in loop iterations: each iteration adds 0.01 and waits 0.05 s, so a fade runs
    /// 200 iterations, about 10 s, and the 2 percent steps leave about 0.98^200, under 2 percent,
    /// of the original color gap.
    /// </summary>
    float transitionTime = 2f;

    /// <summary>
    /// The directional light is switched on before fading so daylight shows during the fade, and
    /// the point light is switched off only after it; SetNighttime mirrors this.
    /// </summary>
    IEnumerator SetDaytime()
    {
        isDaytime = true;

        gameDirLight.enabled = true;
        float elapsedTime = 0;

        while (elapsedTime < transitionTime)
        {
            // Each step moves 2 percent of the remaining distance, so the change is fast at first
            // and slows toward the target.
            RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, daytime_AmbientLightColor, 0.02f);
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, daytime_fogColor, 0.02f);

            Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, daytime_BackgroundColor, 0.02f);

            gameDirLight.color = Color.Lerp(gameDirLight.color, daytime_AmbientLightColor, 0.02f);

            gamePointLight.intensity = Mathf.Lerp(gamePointLight.intensity, 0, 0.02f);

            elapsedTime += 0.01f;

            yield return new WaitForSeconds(0.05f);
        }

        gamePointLight.enabled = false;
    }

    IEnumerator SetNighttime()
    {
        isDaytime = false;
        gamePointLight.enabled = true;

        float elapsedTime = 0;

        while (elapsedTime < transitionTime)
        {
            RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, nighttime_AmbientLightColor, 0.02f);
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, nighttime_fogColor, 0.02f);

            Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, nighttime_BackgroundColor, 0.02f);

            gameDirLight.color = Color.Lerp(gameDirLight.color, nighttime_AmbientLightColor, 0.02f);

            gamePointLight.intensity = Mathf.Lerp(gamePointLight.intensity, 1, 0.02f);

            elapsedTime += 0.01f;

            yield return new WaitForSeconds(0.05f);
        }

        gameDirLight.enabled = false;
    }

    /// <summary>
    /// Jumps straight to day colors with a skybox clear; the fades never touch clearFlags, so the
    /// clear mode stays as the last instant switch left it.
    /// </summary>
    void InstantDaytime()
    {
        RenderSettings.ambientLight = daytime_AmbientLightColor;
        RenderSettings.fogColor = daytime_fogColor;

        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.backgroundColor = daytime_BackgroundColor;

        gameDirLight.color = daytime_AmbientLightColor;

        gamePointLight.enabled = false;
        gamePointLight.intensity = 0f;

        isDaytime = true;
    }

    /// <summary>
    /// The night counterpart: solid background color and the point light fully on.
    /// </summary>
    void InstantNighttime()
    {
        RenderSettings.ambientLight = nighttime_AmbientLightColor;
        RenderSettings.fogColor = nighttime_fogColor;

        Camera.main.clearFlags = CameraClearFlags.SolidColor;

        Camera.main.backgroundColor = nighttime_BackgroundColor;

        gameDirLight.color = nighttime_AmbientLightColor;

        gamePointLight.enabled = true;
        gamePointLight.intensity = 1f;

        isDaytime = false;
    }

    //collect and spawn treasure methods
    public void CollectTreasure(GameObject treasureObj)
    {
        // The object's index chooses the value, the fossil counter and the pool it returns to; the
        // total and the counter are saved at once.
        int curIndex = treasureObj.GetComponent<ObjectIndexScript>().index;

        totalTreasure += treasureValuesList[curIndex];
        totalTreasureLabel.text = GetCommaString(totalTreasure);
        PlayerPrefs.SetInt("TotalTreasure", totalTreasure);

        fossilCollection[curIndex]++;
        fossilCountLabels[curIndex].text = "x" + fossilCollection[curIndex].ToString();

        PlayerPrefs.SetInt("Fossil" + curIndex.ToString(), fossilCollection[curIndex]);

        AudioSource.PlayClipAtPoint(collectedFossilSound, Vector3.zero);

        // Parked inactive in its treasure pool again so DropTreasure can reuse it.
        treasureObj.transform.parent = dinoPoolHolder;
        treasureObj.SetActive(false);
        treasureList[curIndex].pooledDinos.Add(treasureObj);
        treasureList[curIndex].amountInPool++;
    }

    /// <summary>
    /// Puts a treasure back in its pool with no reward, using the same pooling steps as
    /// CollectTreasure.
    /// </summary>
    public void ReturnTreasure(GameObject treasureObj)
    {
        int curIndex = treasureObj.GetComponent<ObjectIndexScript>().index;

        treasureObj.transform.parent = dinoPoolHolder;
        treasureObj.SetActive(false);
        treasureList[curIndex].pooledDinos.Add(treasureObj);
        treasureList[curIndex].amountInPool++;
    }

    /// <summary>
    /// Starts the drop as a coroutine so the treasures appear one after another.
    /// </summary>
    public void SpawnTreasure(Vector3 spawnPos, int amountToSpawn)
    {
        StartCoroutine(DropTreasure(spawnPos, amountToSpawn));
    }

    /// <summary>
    /// Takes amountToSpawn treasures from random pools and places each at a random point within 5
    /// units of spawnPos on x and z, one every 0.1 s, so 10 drops take about 1 s.
    /// </summary>
    IEnumerator DropTreasure(Vector3 spawnPos, int amountToSpawn)
    {
        for (int i = 0; i < amountToSpawn; i++)
        {
            int curIndex = Random.Range(0, treasureList.Length);

            // Scans forward from the random kind past empty pools and wraps to 0. Example with 4
            // kinds, start at 2, pools 2 and 3 empty: it wraps to 0, waits 0.01 s and checks kind
            // 0. If every pool is empty it keeps cycling until CollectTreasure or ReturnTreasure
            // refills one.
            while (treasureList[curIndex].amountInPool <= 0)
            {
                curIndex++;

                if (curIndex >= treasureList.Length)
                {
                    curIndex = 0;
                    yield return new WaitForSeconds(0.01f);
                }
            }

            GameObject go = treasureList[curIndex].pooledDinos[0];

            go.SetActive(true);

            treasureList[curIndex].pooledDinos.RemoveAt(0);
            treasureList[curIndex].amountInPool--;

            go.transform.parent = null;

            // A scale between 1.2 and 1.5 is set on every drop, so a reused object never keeps an
            // older scale.
            float scaleAmount = Random.Range(1.2f, 1.5f);
            go.transform.localScale = new Vector3(scaleAmount, scaleAmount, scaleAmount);

            float xyRange = 5f;

            go.transform.position = new Vector3(Random.Range(spawnPos.x - xyRange, spawnPos.x + xyRange), spawnPos.y, Random.Range(spawnPos.z - xyRange, spawnPos.z + xyRange));
            AudioSource.PlayClipAtPoint(treasureDropSounds[Random.Range(0, treasureDropSounds.Length)], spawnPos);

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Drops 10 pooled treasures, adds 1000 to the total and one to fossil slot 10 + bossIndex,
    /// e.g. bossIndex 2 counts in slot 12, then fades out the battle music.
    /// </summary>
    public void DefeatedBoss(Vector3 spawnPos, int bossIndex)
    {
        AMenu.mInstance.showRateCenter(13);
        int treasureIndex = 10 + bossIndex;

        SpawnTreasure(spawnPos, 10);

        //add bonus treasure
        totalTreasure += 1000;
        totalTreasureLabel.text = GetCommaString(totalTreasure);

        PlayerPrefs.SetInt("TotalTreasure", totalTreasure);

        fossilCollection[treasureIndex]++;
        fossilCountLabels[treasureIndex].text = "x" + fossilCollection[treasureIndex].ToString();

        PlayerPrefs.SetInt("Fossil" + treasureIndex.ToString(), fossilCollection[treasureIndex]);

        EndBattleMusic();
        AudioSource.PlayClipAtPoint(bossDefeatedSound, Vector3.zero);

        MakeAnnouncement("Boss Defeated!");
    }

    /// <summary>
    /// Volume is set back to 1 because EndBattleMusic fades this source down before stopping it.
    /// </summary>
    public void StartBattleMusic()
    {
        audio.volume = 1f;
        audio.Play();
    }

    /// <summary>
    /// Fades the component's own AudioSource; the coroutine is started from the enumerator, not by
    /// name, so StopCoroutine with a name does not stop it.
    /// </summary>
    public void EndBattleMusic()
    {
        StartCoroutine(SoftStopAudio(audio));
    }

    /// <summary>
    /// Instantiates every pool one object per 0.01 s wait, in the order enemies, snacks, spiders
    /// and treasure, spreading the work across frames; spawningComplete is set only after the last
    /// treasure. With 20 objects in total this takes at least 0.2 s.
    /// </summary>
    IEnumerator SpawnEnemyPool()
    {
        for (int i = 0; i < enemyDinosaurList.Length; i++)
        {
            for (int j = 0; j < enemyDinosaurList[i].amountToPool; j++)
            {
                GameObject go = (GameObject)Instantiate(enemyDinosaurList[i].dinoPrefab, Vector3.zero, Quaternion.identity);
                go.transform.parent = dinoPoolHolder;
                enemyDinosaurList[i].pooledDinos.Add(go);
                enemyDinosaurList[i].amountInPool++;

                yield return new WaitForSeconds(0.01f);
            }
        }

        for (int i = 0; i < snackSheepList.Length; i++)
        {
            for (int j = 0; j < snackSheepList[i].amountToPool; j++)
            {
                GameObject go = (GameObject)Instantiate(snackSheepList[i].dinoPrefab, Vector3.zero, Quaternion.identity);
                go.transform.parent = dinoPoolHolder;
                snackSheepList[i].pooledDinos.Add(go);
                snackSheepList[i].amountInPool++;

                yield return new WaitForSeconds(0.01f);
            }
        }

        for (int i = 0; i < enemySpiderList.Length; i++)
        {
            for (int j = 0; j < enemySpiderList[i].amountToPool; j++)
            {
                GameObject go = (GameObject)Instantiate(enemySpiderList[i].dinoPrefab, Vector3.zero, Quaternion.identity);
                go.transform.parent = dinoPoolHolder;
                enemySpiderList[i].pooledDinos.Add(go);
                enemySpiderList[i].amountInPool++;

                yield return new WaitForSeconds(0.01f);
            }
        }

        for (int i = 0; i < treasureList.Length; i++)
        {
            for (int j = 0; j < treasureList[i].amountToPool; j++)
            {
                GameObject go = (GameObject)Instantiate(treasureList[i].dinoPrefab, Vector3.zero, Quaternion.identity);
                go.transform.parent = dinoPoolHolder;
                treasureList[i].pooledDinos.Add(go);
                treasureList[i].amountInPool++;

                yield return new WaitForSeconds(0.01f);
            }
        }

        spawningComplete = true;
    }

    /// <summary>
    /// Returns a group of pooled enemies, or an empty list when none can be taken. With isRandom it
    /// picks a kind and a group size between minToSpawn and maxToSpawn; otherwise it uses
    /// minionIndex and minionSpawnCount. Each returned object is activated, scaled, given stats for
    /// the player's level, unparented and recorded in allEnemiesList.
    /// </summary>
    public List<GameObject> GetDinosaurs(bool isRandom = true, int minionIndex = 0, int minionSpawnCount = 0)
    {
        List<GameObject> returnList = new List<GameObject>();

        int curSpawnIndex = Random.Range(0, enemyDinosaurList.Length);

        if (!isRandom)
            curSpawnIndex = minionIndex;

        // Moves to the next kind while this one holds fewer than maxToSpawn objects, without
        // wrapping. Example with 5 kinds: a pick of 3 whose pool holds 1 of a needed 2 moves to 4,
        // and if 4 is short too the list comes back empty.
        while ((enemyDinosaurList[curSpawnIndex].maxToSpawn > enemyDinosaurList[curSpawnIndex].amountInPool))
        {
            curSpawnIndex++;

            if (curSpawnIndex >= enemyDinosaurList.Length)
                return returnList;
        }

        // Integer Random.Range excludes its upper bound, hence the + 1: min 1 and max 3 give 1, 2
        // or 3.
        int curSpawnCount = Random.Range(enemyDinosaurList[curSpawnIndex].minToSpawn, enemyDinosaurList[curSpawnIndex].maxToSpawn + 1);

        if (!isRandom)
            curSpawnCount = minionSpawnCount;

        // A fixed minion count can exceed maxToSpawn, so it is checked against the actual pool
        // size before any object is taken.
        if (curSpawnCount > enemyDinosaurList[curSpawnIndex].pooledDinos.Count)
            return returnList;

        for (int i = 0; i < curSpawnCount; i++)
        {
            GameObject dino = enemyDinosaurList[curSpawnIndex].pooledDinos[0];
            dino.SetActive(true);
            // Stats scale with the player's current level, not with the enemy kind.
            dino.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(curLevel);
            dino.collider.isTrigger = false;

            // Snack-tagged objects also get physics and their collider back and are put in their
            // spawn state.
            if (dino.tag == "Snack")
            {
                dino.rigidbody.isKinematic = false;
                dino.collider.enabled = true;
                dino.GetComponent<EnemyBehaviorController>().SetSpawnState();
            }

            // The object leaves index 0 together with the counter decrement, keeping amountInPool
            // equal to pooledDinos.Count.
            enemyDinosaurList[curSpawnIndex].pooledDinos.RemoveAt(0);
            enemyDinosaurList[curSpawnIndex].amountInPool--;

            dino.transform.parent = null;

            float newScale = Random.Range(1.2f, 1.5f);

            dino.transform.localScale = new Vector3(newScale, newScale, newScale);//better visuals

            returnList.Add(dino);
            allEnemiesList.Add(dino);
        }

        return returnList;
    }

    /// <summary>
    /// Returns each object through ReturnDinosaur, so null and destroyed entries are skipped.
    /// </summary>
    public void ReturnDinosaurs(List<GameObject> dinoList)
    {
        foreach (GameObject go in dinoList)
        {
            ReturnDinosaur(go);
        }
    }

    /// <summary>
    /// Parks an enemy back in the pool its type and enemyIndex select: spiders and snacks by
    /// EnemyType, anything else in enemyDinosaurList.
    /// </summary>
    public void ReturnDinosaur(GameObject go)
    {
        // Unity's boolean test is false for null and for destroyed objects, so these are ignored.
        if (go)
        {
            EnemyBehaviorController ebc = go.GetComponent<EnemyBehaviorController>();
            int curIndex = ebc.enemyIndex;

            // Running LeanTween animations are cancelled so they do not move the object while it
            // sits in the pool.
            LeanTween.cancel(go);
            go.collider.enabled = true;
            go.transform.parent = dinoPoolHolder;
            go.transform.position = Vector3.zero;
            go.SetActive(false);

            if (ebc.myEnemyType == EnemyBehaviorController.EnemyType.spider)
            {
                enemySpiderList[curIndex].pooledDinos.Add(go);
                enemySpiderList[curIndex].amountInPool++;
            }
            else if (ebc.myEnemyType == EnemyBehaviorController.EnemyType.snack)
            {
                snackSheepList[curIndex].pooledDinos.Add(go);
                snackSheepList[curIndex].amountInPool++;
            }
            else
            {
                enemyDinosaurList[curIndex].pooledDinos.Add(go);
                enemyDinosaurList[curIndex].amountInPool++;
            }

            // Remove does nothing if the object was already taken off the list, as KilledEnemy
            // does.
            allEnemiesList.Remove(go);
        }
    }

    /// <summary>
    /// Sends every handed-out enemy except those tagged Fish back to idle and resets its idle
    /// state; ResetGame calls this after a respawn.
    /// </summary>
    void ResetDinosaurs()
    {
        for (int i = 0; i < allEnemiesList.Count; i++)
        {
            if (allEnemiesList[i].tag != "Fish")
            {
                EnemyIdleBehavior scriptToReset = allEnemiesList[i].GetComponent<EnemyIdleBehavior>();
                allEnemiesList[i].GetComponent<EnemyAggressiveScript>().ReturnToIdle();
                scriptToReset.ResetState();
            }
        }
    }

    /// <summary>
    /// Each sheep draws its own random kind, so one call can mix kinds. If the scan from a kind
    /// runs off the end without finding a non-empty pool, the sheep gathered so far come back, so
    /// asking for 4 with 2 left in total can return 2 or fewer.
    /// </summary>
    public List<GameObject> GetSnackSheep(int numToSpawn)
    {
        List<GameObject> returnList = new List<GameObject>();

        for (int i = 0; i < numToSpawn; i++)
        {
            int curSpawnIndex = Random.Range(0, snackSheepList.Length);

            while (snackSheepList[curSpawnIndex].amountInPool <= 0)
            {
                curSpawnIndex++;

                if (curSpawnIndex >= snackSheepList.Length)
                    return returnList;
            }

            GameObject dino = snackSheepList[curSpawnIndex].pooledDinos[0];
            dino.SetActive(true);

            dino.collider.isTrigger = false;
            dino.rigidbody.isKinematic = false;
            dino.GetComponent<EnemyBehaviorController>().SetSpawnState();

            snackSheepList[curSpawnIndex].pooledDinos.RemoveAt(0);
            snackSheepList[curSpawnIndex].amountInPool--;

            dino.transform.parent = null;

            float newScale = Random.Range(1.2f, 1.5f);

            dino.transform.localScale = new Vector3(newScale, newScale, newScale);//better visuals

            returnList.Add(dino);
            allEnemiesList.Add(dino);
        }

        return returnList;
    }

    /// <summary>
    /// Every object goes back into snackSheepList at its enemyIndex, whatever its type, and is
    /// disabled before it is reparented and moved.
    /// </summary>
    public void ReturnSnackSheep(List<GameObject> dinoList)
    {
        foreach (GameObject go in dinoList)
        {
            int curIndex = go.GetComponent<EnemyBehaviorController>().enemyIndex;

            LeanTween.cancel(go);
            go.collider.enabled = true;
            go.SetActive(false);
            go.transform.parent = dinoPoolHolder;
            go.transform.position = Vector3.zero;

            snackSheepList[curIndex].pooledDinos.Add(go);
            snackSheepList[curIndex].amountInPool++;

            allEnemiesList.Remove(go);
        }
    }

    /// <summary>
    /// soldierIndex 3 picks a random spider kind; other values use that index directly. The scan
    /// returns an empty list as soon as it would reach index Length - 2: with 5 kinds, a short pool
    /// at index 2, 3 or 4 gives an empty list.
    /// </summary>
    public List<GameObject> GetSpiders(int soldierIndex)
    {
        List<GameObject> returnList = new List<GameObject>();

        int curSpawnIndex = soldierIndex;

        if (soldierIndex == 3)
        {
            curSpawnIndex = Random.Range(0, enemySpiderList.Length);
        }

        while ((enemySpiderList[curSpawnIndex].maxToSpawn > enemySpiderList[curSpawnIndex].amountInPool))
        {
            curSpawnIndex++;

            if (curSpawnIndex >= enemySpiderList.Length - 2)
                return returnList;
        }

        int curSpawnCount = Random.Range(enemySpiderList[curSpawnIndex].minToSpawn, enemySpiderList[curSpawnIndex].maxToSpawn + 1);

        for (int i = 0; i < curSpawnCount; i++)
        {
            GameObject dino = enemySpiderList[curSpawnIndex].pooledDinos[0];
            dino.SetActive(true);
            dino.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(curLevel);
            dino.collider.isTrigger = false;

            if (dino.tag == "Snack")
            {
                dino.rigidbody.isKinematic = false;
                dino.collider.enabled = true;
            }

            enemySpiderList[curSpawnIndex].pooledDinos.RemoveAt(0);
            enemySpiderList[curSpawnIndex].amountInPool--;

            dino.transform.parent = null;

            returnList.Add(dino);
            allEnemiesList.Add(dino);
        }

        return returnList;
    }

    /// <summary>
    /// Uses enemyDinosaurList entries 3 and 4 only: Random.Range(3, 5) yields 3 or 4, and the scan
    /// gives up at 5, so the list must hold at least 5 entries.
    /// </summary>
    public List<GameObject> GetOrcs(int soldierIndex)
    {
        List<GameObject> returnList = new List<GameObject>();

        int curSpawnIndex = Random.Range(3, 5);

        while ((enemyDinosaurList[curSpawnIndex].maxToSpawn > enemyDinosaurList[curSpawnIndex].amountInPool))
        {
            curSpawnIndex++;

            if (curSpawnIndex >= 5)
                return returnList;
        }

        int curSpawnCount = Random.Range(enemyDinosaurList[curSpawnIndex].minToSpawn, enemyDinosaurList[curSpawnIndex].maxToSpawn + 1);

        for (int i = 0; i < curSpawnCount; i++)
        {
            GameObject dino = enemyDinosaurList[curSpawnIndex].pooledDinos[0];
            dino.SetActive(true);
            dino.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(curLevel);
            dino.collider.isTrigger = false;

            enemyDinosaurList[curSpawnIndex].pooledDinos.RemoveAt(0);
            enemyDinosaurList[curSpawnIndex].amountInPool--;

            dino.transform.parent = null;

            returnList.Add(dino);
            allEnemiesList.Add(dino);
        }

        return returnList;
    }

    /// <summary>
    /// Enemy reactions wait until all pools exist; the roar cooldown and 0.5 s energy drain depend
    /// only on causeCooldown.
    /// </summary>
    public void MakeAllEnemiesReact(float coolTime, bool causeCooldown = true)
    {
        if (spawningComplete)
            StartCoroutine("ReactByDistance");

        if (causeCooldown)
        {
            roarCooldownSprite.Fire(coolTime);

            LoseEnergy();
            Invoke("StopLosingEnergy", 0.5f);
        }
    }

    IEnumerator ReactByDistance()
    {
        foreach (GameObject go in allEnemiesList)
        {
            // Only enemies within 30 units of the player react, and Fish-tagged ones never do.
            if ((Vector3.Distance(curPlayer.transform.position, go.transform.position) < 30) && (go.tag != "Fish"))
            {
                go.GetComponent<EnemyBehaviorController>().React();
            }
        }

        return null;
    }

    /// <summary>
    /// Energy drains for as long as the run lasts; only StopRunning ends it and then schedules the
    /// refill.
    /// </summary>
    public void Run(float coolTime)
    {
        runCooldownSprite.enabled = true;

        LoseEnergy();
        isRunning = true;
    }

    public void StopRunning()
    {
        runCooldownSprite.enabled = false;

        isRunning = false;
        StopLosingEnergy();
    }

    /// <summary>
    /// While running, the run's drain is already on, so no stop is scheduled and the drain lasts
    /// until StopRunning.
    /// </summary>
    public void Attack2(float coolTime)//attack2
    {
        attack2CooldownSprite.Fire(coolTime);

        LoseEnergy();

        if (!isRunning)
            Invoke("StopLosingEnergy", 0.25f);
    }

    /// <summary>
    /// A 0.1 s drain is about 5 fixed steps at 0.0012 each, roughly 0.006 energy per attack.
    /// </summary>
    public void Attack(float coolTime)//attack
    {
        attackCooldownSprite.Fire(coolTime);

        LoseEnergy();

        if (!isRunning)
            Invoke("StopLosingEnergy", 0.1f);
    }

    /// <summary>
    /// A 2 s drain is about 100 steps, roughly 0.12 energy. With a bonded mate, the mate and any
    /// pups also fire.
    /// </summary>
    public void Attack3(float coolTime)//attack3
    {
        attack3CooldownSprite.Fire(coolTime);

        LoseEnergy();

        if (!isRunning)
            Invoke("StopLosingEnergy", 2f);

        if (mateIsBonded)
        {
            mateAnimals[0].GetComponent<MateAggressiveScript>().ShootFireball();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateAggressiveScript>().ShootFireball();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateAggressiveScript>().ShootFireball();
            }
        }
    }

    public void UseRiderPower(float coolTime)
    {
        riderPowerCooldownSprite.Fire(coolTime);
    }

    /// <summary>
    /// With a bonded mate, every entry of mateAnimals and any pups start fighting; StopPrideAttack
    /// stops the same set.
    /// </summary>
    public void PrideAttack()
    {
        if (mateIsBonded)
        {
            foreach (GameObject go in mateAnimals)
                go.GetComponent<MateBehaviorController>().StartFighting();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().StartFighting();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateBehaviorController>().StartFighting();
            }
        }
    }

    public void StopPrideAttack()
    {
        if (mateIsBonded)
        {
            foreach (GameObject go in mateAnimals)
                go.GetComponent<MateBehaviorController>().StopFighting();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().StopFighting();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateBehaviorController>().StopFighting();
            }
        }
    }

    /// <summary>
    /// Thirst rises for 2 s, about 100 steps at 0.003, roughly 0.3, and energy drains for 0.5 s;
    /// the thirst drain resumes 10 s after the gain stops.
    /// </summary>
    public void DrinkWater(float coolTime)//drink button
    {
        AMenu.mInstance.showRateCenter(9);

        drinkCooldownSprite.Fire(coolTime);

        GainThirst();
        Invoke("StopGainingThirst", 2f);

        LoseEnergy();
        Invoke("StopLosingEnergy", 0.5f);
    }

    /// <summary>
    /// One second of hunger gain is about 0.075 at the default step, plus 150 experience.
    /// </summary>
    public void EatTreat()
    {
        GainHunger();
        GainExperience(150);
        Invoke("StopGainingHunger", 1f);
    }

    /// <summary>
    /// The eaten enemy goes back to its pool before the rewards; two seconds of gain add about 0.15
    /// hunger. The count of enemies eaten is kept directly in PlayerPrefs.
    /// </summary>
    public void EatEnemy(GameObject enemyObject)
    {
        ReturnDinosaur(enemyObject);//this adds to pool

        GainHunger();
        GainExperience(150);
        Invoke("StopGainingHunger", 2f);

        PlayerPrefs.SetInt("DinosEaten", PlayerPrefs.GetInt("DinosEaten") + 1);
    }

    /// <summary>
    /// Each kill adds one random treat and ends the rider and pack attacks on the old target.
    /// </summary>
    public void KilledEnemy(int experienceToGain, GameObject enemyObject)
    {
        GainExperience(experienceToGain);

        allEnemiesList.Remove(enemyObject);

        PlayerPrefs.SetInt("DinosDefeated", PlayerPrefs.GetInt("DinosDefeated") + 1);

        GainTreat(Random.Range(0, treatCounts.Length));

        StopRiderAttacking();
        StopPrideAttack();
    }

    public void StopRiderAttacking()
    {
        curPlayer.PauseRiderAttack();
    }

    /// <summary>
    /// Damage is cut by the player's damageReduction and rounded up, e.g. 20 with 0.5 becomes 10.
    /// Each hit stops regeneration and restarts its 10 s wait, so health only refills after 10 s
    /// without a hit.
    /// </summary>
    public void PlayerHit(int dmgAmount)
    {
        if (curHealth > 0)
        {
            DamagePlayer(Mathf.CeilToInt(dmgAmount * (1 - curPlayer.damageReduction)));

            gainHealth = false;
            iTween.ShakePosition(healthPanel, new Vector3(0.05f, 0.01f, 0), 0.2f);

            CancelInvoke("GainHealth");
            Invoke("GainHealth", 10f);
        }
    }

    public void HealPlayer()
    {
        curHealth = maxHealth;
        healthAmount = 1;

        healthSlider.sliderValue = healthAmount;
    }

    /// <summary>
    /// Applies damage and updates the fraction. Example: 150 max, 30 health and 40 damage leave
    /// -10, call PlayerKilled and set the bar to about -0.07. Later damage is ignored until health
    /// is positive again.
    /// </summary>
    void DamagePlayer(int dmgAmount)
    {
        if (curHealth > 0)
        {
            curHealth -= dmgAmount;
            FlashHurt();
            if (curHealth <= 0)
            {
                PlayerKilled();
            }

            healthAmount = (float)curHealth / maxHealth;

            healthSlider.sliderValue = healthAmount;
        }
    }

    /// <summary>
    /// Death sequence: the player's own death handling now, the screen flash after 4 s and
    /// ResetGame after 4.5 s.
    /// </summary>
    void PlayerKilled()
    {
        AMenu.mInstance.showRateCenter(5);

        curPlayer.PlayerKilled();

        Invoke("FlashScreen", 4f);

        Invoke("ResetGame", 4.5f);
    }

    /// <summary>
    /// Respawns after death: the target is dropped, the bars return to their starting values,
    /// bonded mates and pups are brought within 4 units of the player and enemies are sent back to
    /// idle.
    /// </summary>
    void ResetGame()
    {
        Debug.LogError("执行了1");
        curPlayer.ResetState();
        Debug.LogError("执行了2");
        // In the den the player faces world forward and lands; without a found den it takes off
        // from playerSpawnPoint.
        if (denIsDiscovered)
        {
            Debug.LogError("执行了3");
            curPlayer.transform.position = denCenterTransform.position;
            curPlayer.transform.eulerAngles = Vector3.zero;
            curPlayer.LandOnGround();
            Debug.LogError("执行了4");
        }
        else
        {
            Debug.LogError("执行了5");
            curPlayer.transform.position = playerSpawnPoint.position;
            curPlayer.TakeFlight();
            Debug.LogError("执行了6");
        }

        LoseTarget();
        Debug.LogError("执行了7");
        // Same values Start uses, so a respawn begins at full health for the current level.
        curHealth = maxHealth;
        healthAmount = 1;
        hungerAmount = 0.5f;
        thirstAmount = 0.5f;
        energyAmount = 1;

        healthSlider.sliderValue = healthAmount;

        hungerSlider.sliderValue = hungerAmount;
        // The loss stops and the pending invokes are cancelled first so a second reset cannot
        // leave two timers queued.
        loseHunger = false;
        loseThirst = false;
        CancelInvoke("StartLosingHunger");
        Invoke("StartLosingHunger", loseDelay);

        thirstSlider.sliderValue = thirstAmount;
        CancelInvoke("StartLosingThirst");
        Invoke("StartLosingThirst", loseDelay);

        energySlider.sliderValue = energyAmount;

        UpdateStatsPanel();

        // Only mates whose controller is bonded are moved, each to a random point within 4 units
        // of the player, and set back to den mode.
        if (mateIsBonded)
        {
            Debug.LogError("执行了8");
            foreach (GameObject go in mateAnimals)
            {
                MateBehaviorController thisMateScript = go.GetComponent<MateBehaviorController>();

                if (thisMateScript.isBonded)
                {
                    Debug.LogError("执行了9");
                    go.transform.position = new Vector3(Random.Range(curPlayer.transform.position.x - 4, curPlayer.transform.position.x + 4), curPlayer.transform.position.y, Random.Range(curPlayer.transform.position.z - 4, curPlayer.transform.position.z + 4));
                    thisMateScript.SetDenMode(denIsDiscovered, true);
                }
            }
        }

        Debug.LogError("执行了10");
        if (hasPup1)
        {
            Debug.LogError("执行了11");
            pup1Animal.transform.position = new Vector3(Random.Range(curPlayer.transform.position.x - 4, curPlayer.transform.position.x + 4), curPlayer.transform.position.y, Random.Range(curPlayer.transform.position.z - 4, curPlayer.transform.position.z + 4));
        }

        if (hasPup2)
        {
            Debug.LogError("执行了12");
            pup2Animal.transform.position = new Vector3(Random.Range(curPlayer.transform.position.x - 4, curPlayer.transform.position.x + 4), curPlayer.transform.position.y, Random.Range(curPlayer.transform.position.z - 4, curPlayer.transform.position.z + 4));
        }

        Debug.LogError("执行了13");
        // Enemies that were chasing the player go back to idle before the camera rotation resets.
        ResetDinosaurs();

        myCamController.ResetToOriginalRotation();
    }

    /// <summary>
    /// Adds the gain to the player and, with a bonded mate, to the mate and existing pups, raising
    /// each by at most one level per call; any surplus beyond the new threshold stays and counts on
    /// the next call. Example: 900 of 1000 at level 1 plus 150 gives 1050, so the player reaches
    /// level 2 with 50 of 1500.
    /// </summary>
    public void GainExperience(int expGain)
    {
        curExperience += expGain;

        if (mateIsBonded)
        {
            mateCurExperience += expGain;

            if (mateCurExperience >= mateExperienceToNextLevel)
            {
                // At the level cap of 100 the experience is pinned to the threshold, keeping the
                // slider full instead of growing past it.
                if (mateCurrentLevel < 100)
                    MateGainLevel();
                else
                    mateCurExperience = mateExperienceToNextLevel;
            }

            PlayerPrefs.SetInt("mateCurExperience", mateCurExperience);

            // Pups gain experience only inside the bonded-mate check.
            if (hasPup1)
            {
                pup1CurExperience += expGain;

                if (pup1CurExperience >= pup1ExperienceToNextLevel)
                {
                    if (pup1CurrentLevel < 100)
                        Pup1GainLevel();
                    else
                        pup1CurExperience = pup1ExperienceToNextLevel;
                }

                PlayerPrefs.SetInt("pup1CurExperience", pup1CurExperience);
            }

            if (hasPup2)
            {
                pup2CurExperience += expGain;

                if (pup2CurExperience >= pup2ExperienceToNextLevel)
                {
                    if (pup2CurrentLevel < 100)
                        Pup2GainLevel();
                    else
                        pup2CurExperience = pup2ExperienceToNextLevel;
                }

                PlayerPrefs.SetInt("pup2CurExperience", pup2CurExperience);
            }
        }

        ShowExperienceGain(expGain.ToString());

        if (curExperience >= experienceToNextLevel)
        {
            if (curLevel < 100)
                GainLevel();
            else
                curExperience = experienceToNextLevel;
        }

        PlayerPrefs.SetInt("curExperience", curExperience);
        UpdateExperienceDisplay();
    }

    /// <summary>
    /// Raises the level, keeps the surplus experience and refills everything. Example from level 2
    /// with 1600 of 1500: level 3, 100 of 2000, max health 200.
    /// </summary>
    void GainLevel()
    {
        curLevel++;

        curExperience -= experienceToNextLevel;

        AudioSource.PlayClipAtPoint(levelUPSound, Vector3.zero);

        experienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((curLevel - 1) / 2f)));

        maxHealth = Mathf.CeilToInt(100 * (1 + ((curLevel - 1) / 2f)));
        curHealth = maxHealth;

        curPlayer.SetAttackDamage(curLevel);
        curPlayer.SetSize(curLevel);

        curPlayer.LeveledUp();

        // Levelling also fills hunger, thirst and energy, not only health.
        MaxOutStats();

        UpdateExperienceDisplay();

        PlayerPrefs.SetInt("curLevel", curLevel);

        MakeAnnouncement("LEVEL UP!");

        // Only reaching exactly 5 or 15 announces the unlock; Start covers saves already past
        // those levels.
        if (curLevel == 5)
        {
            MakeAnnouncement("Unlocked Talon Swipe!");
            UnlockAttack2();
        }
        else if (curLevel == 15)
        {
            MakeAnnouncement("Unlocked Tornado!");
            UnlockAttack3();
        }
    }

    /// <summary>
    /// Same step as GainLevel for the mate, whose stats are then set from its new level.
    /// </summary>
    void MateGainLevel()
    {
        mateCurrentLevel++;

        mateCurExperience -= mateExperienceToNextLevel;

        mateExperienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((mateCurrentLevel - 1) / 2f)));

        mateAnimals[0].GetComponent<MateAggressiveScript>().UpdateStatsForLevel(mateCurrentLevel);

        PlayerPrefs.SetInt("mateCurrentLevel", mateCurrentLevel);
    }

    void Pup1GainLevel()
    {
        pup1CurrentLevel++;

        pup1CurExperience -= pup1ExperienceToNextLevel;

        pup1ExperienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((pup1CurrentLevel - 1) / 2f)));

        // The egg hatches once, on reaching level 5; higher levels only update stats, and a pup
        // loaded at 5 or more is hatched by Start instead.
        if (pup1CurrentLevel == 5)
        {
            pup1Animal.GetComponent<MateBehaviorController>().HatchEgg(true);
            MakeAnnouncement("Your egg hatched!");
        }

        pup1Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup1CurrentLevel);

        PlayerPrefs.SetInt("pup1CurrentLevel", pup1CurrentLevel);
    }

    void Pup2GainLevel()
    {
        pup2CurrentLevel++;

        pup2CurExperience -= pup2ExperienceToNextLevel;

        pup2ExperienceToNextLevel = Mathf.CeilToInt(baseExperience * (1 + ((pup2CurrentLevel - 1) / 2f)));

        if (pup2CurrentLevel == 5)
        {
            pup2Animal.GetComponent<MateBehaviorController>().HatchEgg(true);
            MakeAnnouncement("Your egg hatched!");
        }

        pup2Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup2CurrentLevel);

        PlayerPrefs.SetInt("pup2CurrentLevel", pup2CurrentLevel);
    }

    void PlayerOutOfEnergy()
    {
        curPlayer.OutOfEnergy();
    }

    /// <summary>
    /// Below 0.01 energy it shakes the energy panel, plays a sound and returns false; any higher
    /// value returns true with no effect.
    /// </summary>
    public bool HasEnergy()
    {
        if (energyAmount > 0.01f)
            return true;
        else
        {
            iTween.ShakePosition(energyPanel, new Vector3(0.05f, 0.01f, 0), 0.2f);

            AudioSource.PlayClipAtPoint(outOfEnergySound, Vector3.zero);

            return false;
        }
    }

    /// <summary>
    /// Hides the target panel and clears curTarget; the pack also stops fighting.
    /// </summary>
    public void LoseTarget()
    {
        Debug.LogError("执行了51");
        NGUITools.SetActive(targetPanel, false);
        curTarget = null;
        StopPrideAttack();
        Debug.LogError("执行了52");
    }

    /// <summary>
    /// The picture sprite name is the lowercased name plus "Target", e.g. "Wolf" gives
    /// "wolfTarget". Every update restarts the 10 s timer that hides the panel.
    /// </summary>
    public void UpdateTargetEnemy(GameObject newTarget, string targetName, float targetHealth)
    {
        targetPicSprite.spriteName = targetName.ToLower() + "Target";

        NGUITools.SetActive(targetPanel, true);

        CancelInvoke("HideTargetPanel");
        Invoke("HideTargetPanel", 10f);

        targetNameLabel.text = targetName;
        targetHealthSlider.sliderValue = targetHealth;

        curTarget = newTarget.transform;

        curPlayer.RiderPowerActiveCheck();

        PrideAttack();
    }

    /// <summary>
    /// Health updates from enemies other than the current target are ignored.
    /// </summary>
    public void UpdateTargetFromEnemy(GameObject newTarget, string targetName, float targetHealth)
    {
        if (newTarget.transform == curTarget)
        {
            targetHealthSlider.sliderValue = targetHealth;
        }
    }

    void HideTargetPanel()
    {
        NGUITools.SetActive(targetPanel, false);
    }

    /// <summary>
    /// Example: 750 of 1500 sets the slider to 0.5 and the label to "750/1,500".
    /// </summary>
    void UpdateExperienceDisplay()
    {
        experienceSlider.sliderValue = (float)curExperience / experienceToNextLevel;

        experienceLabel.text = GetCommaString(curExperience) + "/" + GetCommaString(experienceToNextLevel);
    }

    /// <summary>
    /// Percentages are truncated, so 0.456 hunger shows "45%". The mate and pup sliders show
    /// progress toward their next level, and a pup below level 5 shows "--" for attack.
    /// </summary>
    void UpdateStatsPanel()
    {
        stats_levelLabel.text = curLevel.ToString();

        stats_healthLabel.text = GetCommaString(curHealth) + "/" + GetCommaString(maxHealth);

        stats_hungerLabel.text = ((int)(hungerAmount * 100)).ToString() + "%";

        stats_thirstLabel.text = ((int)(thirstAmount * 100)).ToString() + "%";

        stats_energyLabel.text = ((int)(energyAmount * 100)).ToString() + "%";

        stats_experienceLabel.text = GetCommaString(curExperience) + "/" + GetCommaString(experienceToNextLevel);

        stats_attackLabel.text = curPlayer.attackDamage.ToString();

        if (mateIsBonded)
        {
            mateHappinessSlider.sliderValue = (float)mateCurExperience / mateExperienceToNextLevel;
            mate_levelLabel.text = mateCurrentLevel.ToString();
            mate_attackLabel.text = mateAnimals[0].GetComponent<MateAggressiveScript>().GetAttackPower().ToString();
        }

        if (hasPup1)
        {
            pup1HappinessSlider.sliderValue = (float)pup1CurExperience / pup1ExperienceToNextLevel;
            pup1_levelLabel.text = pup1CurrentLevel.ToString();
            if (pup1CurrentLevel < 5)
            {
                pup1_attackLabel.text = "--";
            }
            else
            {
                pup1_attackLabel.text = pup1Animal.GetComponent<MateAggressiveScript>().GetAttackPower().ToString();
            }
        }

        if (hasPup2)
        {
            pup2HappinessSlider.sliderValue = (float)pup2CurExperience / pup2ExperienceToNextLevel;
            pup2_levelLabel.text = pup2CurrentLevel.ToString();
            if (pup2CurrentLevel < 5)
            {
                pup2_attackLabel.text = "--";
            }
            else
            {
                pup2_attackLabel.text = pup2Animal.GetComponent<MateAggressiveScript>().GetAttackPower().ToString();
            }
        }
    }

    /// <summary>
    /// Runs each fixed step and moves each bar by its per-step rate while its flag is set. At the
    /// default 0.02 s step, hunger and thirst drain 0.00002 per step and energy 0.0012; health
    /// refills 0.006, hunger 0.0015, thirst and energy 0.003 per step.
    /// </summary>
    void FixedUpdate()
    {
        //health
        if (loseHealth)
        {
            // The health drain lowers only the bar, not curHealth.
            if (healthAmount > 0)
            {
                healthAmount -= loseSpeed;
            }

            healthSlider.sliderValue = healthAmount;
        }
        else if (gainHealth)
        {
            if (healthAmount < 1)
            {
                healthAmount += (gainSpeed * 4f);

                // curHealth follows the fraction, rounded up: max 150 at 0.5 gives 75.
                curHealth = Mathf.CeilToInt(maxHealth * healthAmount);
            }
            else
            {
                // The bar is set to exactly 1 once it reaches full, which also ends regeneration.
                healthAmount = 1;
                curHealth = maxHealth;

                gainHealth = false;
            }

            healthSlider.sliderValue = healthAmount;
        }

        //hunger
        if (loseHunger)
        {
            if (hungerAmount > 0)
            {
                hungerAmount -= loseSpeed;
            }
            else//hunger is at zero lose health
            {
                // An empty hunger bar deals 1 damage every step, about 50 per second, so 100
                // health lasts about 2 s; an empty thirst bar adds the same when canLoseWater is
                // set.
                DamagePlayer(1);
            }

            hungerSlider.sliderValue = hungerAmount;
        }
        else if (gainHunger)
        {
            if (hungerAmount < 1)
            {
                hungerAmount += gainSpeed;
            }
            else
            {
                gainHunger = false;
            }

            hungerSlider.sliderValue = hungerAmount;
        }

        //thirst 
        if (loseThirst)
        {
            // With canLoseWater false, the loss branch still runs but only refreshes the slider.
            if (canLoseWater)
            {
                if (thirstAmount > 0)
                {
                    thirstAmount -= loseSpeed;
                }
                else//thirst is at zero lose health
                {
                    DamagePlayer(1);
                }
            }

            thirstSlider.sliderValue = thirstAmount;
        }
        else if (gainThirst)
        {
            if (thirstAmount < 1)
            {
                thirstAmount += (gainSpeed * 2f);
            }
            else
            {
                gainThirst = false;
            }

            thirstSlider.sliderValue = thirstAmount;
        }

        //energy
        if (loseEnergy)
        {
            if (energyAmount > 0)
            {
                // Full to empty takes about 834 steps, roughly 16.7 s of continuous drain.
                energyAmount -= loseSpeed * 60;
            }
            else
            {
                // Running dry stops the drain and notifies the player; the refill starts only once
                // StopLosingEnergy has been called and its delay has passed.
                loseEnergy = false;
                PlayerOutOfEnergy();
            }

            energySlider.sliderValue = energyAmount;
        }
        else if (gainEnergy)
        {
            if (energyAmount < 1)
            {
                // Empty to full takes about 334 steps, roughly 6.7 s.
                energyAmount += gainSpeed * 2;
            }
            else
            {
                gainEnergy = false;
            }

            energySlider.sliderValue = energyAmount;
        }
    }

    /// <summary>
    /// Sets all four bars to 1 and all four sliders to full.
    /// </summary>
    void MaxOutStats()
    {
        healthAmount = 1;
        energyAmount = 1;
        hungerAmount = 1;
        thirstAmount = 1;

        healthSlider.sliderValue = energyAmount;
        energySlider.sliderValue = energyAmount;
        hungerSlider.sliderValue = energyAmount;
        thirstSlider.sliderValue = energyAmount;
    }

    /// <summary>
    /// Cancels the pending drain start so hunger cannot begin draining during the meal;
    /// StopGainingHunger schedules it again.
    /// </summary>
    void GainHunger()
    {
        CancelInvoke("StartLosingHunger");
        gainHunger = true;
        loseHunger = false;
    }

    void GainThirst()
    {
        CancelInvoke("StartLosingThirst");
        gainThirst = true;
        loseThirst = false;
    }

    /// <summary>
    /// Turns regeneration on once PlayerHit's 10 s wait has passed; FixedUpdate turns it off when
    /// the bar is full.
    /// </summary>
    void GainHealth()
    {
        CancelInvoke("StartLosingHealth");
        gainHealth = true;
        loseHealth = false;
    }

    /// <summary>
    /// Cancels a pending stop and a pending refill so each new action extends the current drain
    /// instead of being cut short by an older timer.
    /// </summary>
    void LoseEnergy()
    {
        CancelInvoke("StopLosingEnergy");
        CancelInvoke("StartGainingEnergy");
        gainEnergy = false;
        loseEnergy = true;
    }

    void StopGainingHealth()
    {
        gainHealth = false;
        CancelInvoke("StartLosingHealth");
        Invoke("StartLosingHealth", loseDelay);
    }

    /// <summary>
    /// The refill starts after loseDelay / 3, about 3.3 s, unless another LoseEnergy call cancels
    /// it first.
    /// </summary>
    void StopLosingEnergy()
    {
        loseEnergy = false;
        Invoke("StartGainingEnergy", loseDelay / 3f);
    }

    /// <summary>
    /// Hunger resumes draining 10 s after the meal ends.
    /// </summary>
    void StopGainingHunger()
    {
        gainHunger = false;
        Invoke("StartLosingHunger", loseDelay);
    }

    void StopGainingThirst()
    {
        gainThirst = false;
        Invoke("StartLosingThirst", loseDelay);
    }

    void StartLosingHealth()
    {
        loseHealth = true;
    }

    void StartLosingHunger()
    {
        loseHunger = true;
    }

    void StartLosingThirst()
    {
        loseThirst = true;
    }

    void StartGainingEnergy()
    {
        gainEnergy = true;
    }

    /// <summary>
    /// The mate and pup happiness methods follow the hunger pattern: gaining cancels the pending
    /// drain start, and stopping schedules it again after loseDelay.
    /// </summary>
    void MateGainHappiness()
    {
        CancelInvoke("MateStartLosingHappiness");
        mateLoseHappiness = false;
        mateGainHappiness = true;
    }

    void MateStartLosingHappiness()
    {
        mateLoseHappiness = true;
    }

    void MateStopGainingHappiness()
    {
        mateGainHappiness = false;

        CancelInvoke("MateStartLosingHappiness");
        Invoke("MateStartLosingHappiness", loseDelay);
    }

    void Pup1GainHappiness()
    {
        CancelInvoke("Pup1StartLosingHappiness");
        pup1LoseHappiness = false;
        pup1GainHappiness = true;
    }

    void Pup1StartLosingHappiness()
    {
        pup1LoseHappiness = true;
    }

    void Pup1StopGainingHappiness()
    {
        pup1GainHappiness = false;

        CancelInvoke("Pup1StartLosingHappiness");
        Invoke("Pup1StartLosingHappiness", loseDelay);
    }

    void Pup2GainHappiness()
    {
        CancelInvoke("Pup2StartLosingHappiness");
        pup2LoseHappiness = false;
        pup2GainHappiness = true;
    }

    void Pup2StartLosingHappiness()
    {
        pup2LoseHappiness = true;
    }

    void Pup2StopGainingHappiness()
    {
        pup2GainHappiness = false;

        CancelInvoke("Pup2StartLosingHappiness");
        Invoke("Pup2StartLosingHappiness", loseDelay);
    }

    /// <summary>
    /// Lowers volume by 0.01 per wait and stops the source once it is at or below 0.01. A 0.001 s
    /// wait still lasts at least one frame, so fading from 1 takes about 99 frames, around 1.6 s at
    /// 60 frames per second.
    /// </summary>
    IEnumerator SoftStopAudio(AudioSource audioToFade)
    {
        while (audioToFade.volume > 0.01f)
        {
            audioToFade.volume -= 0.01f;

            yield return new WaitForSeconds(0.001f);
        }

        audioToFade.Stop();
    }

    /// <summary>
    /// Raises volume by 0.01 per frame until it reaches 1; ChanceForRain and ExitCave start it by
    /// name so EnteredCave can stop it.
    /// </summary>
    IEnumerator SoftStartAudio(AudioSource audioToFade)
    {
        while (audioToFade.volume < 1f)
        {
            audioToFade.volume += 0.01f;

            yield return new WaitForSeconds(0.001f);
        }
    }

    /// <summary>
    /// Adds thousands separators in groups of three: 1234567 becomes "1,234,567". Any int has at
    /// most 10 digits, so these branches cover every value; a minus sign goes back in front.
    /// </summary>
    string GetCommaString(int intAmount)
    {
        // The sign is removed before counting digits and added back at the end, so -1234 becomes
        // "1,234" and then "-1,234".
        string numString = intAmount.ToString().TrimStart('-');
        string finalString = string.Empty;

        if (numString.Length < 4)
        {
            finalString = numString;
        }
        else if (numString.Length < 7)
        {
            // Four to six digits: 123456 splits into "123" and "456".
            finalString = numString.Substring(0, numString.Length - 3) + "," + numString.Substring(numString.Length - 3, 3);
        }
        else if (numString.Length < 10)
        {
            finalString = numString.Substring(0, numString.Length - 6) + "," + numString.Substring(numString.Length - 6, 3) + "," + numString.Substring(numString.Length - 3, 3);
        }
        else if (numString.Length < 13)
        {
            finalString = numString.Substring(0, numString.Length - 9) + "," + numString.Substring(numString.Length - 9, 3) + "," + numString.Substring(numString.Length - 6, 3) + "," + numString.Substring(numString.Length - 3, 3);
        }
        else if (numString.Length < 16)
        {
            finalString = numString.Substring(0, numString.Length - 12) + "," + numString.Substring(numString.Length - 12, 3) + "," + numString.Substring(numString.Length - 9, 3) + "," + numString.Substring(numString.Length - 6, 3) + "," + numString.Substring(numString.Length - 3, 3);
        }

        return (intAmount < 0 ? "-" : "") + finalString;
    }

    /// <summary>
    /// Formats seconds as minutes:seconds:hundredths with two-digit padding: 75.456 gives
    /// "01:15:45". Minutes above 99 print with more digits.
    /// </summary>
    string GetTimeString(float tempTime)
    {
        double seconds = Mathf.FloorToInt(tempTime);
        double secondFraction = tempTime - seconds;

        int intSeconds = (int)seconds;

        int curMinutes = intSeconds / 60;
        int curSeconds = intSeconds % 60;
        // The fraction is truncated, not rounded, so .999 shows 99.
        int curHundredths = (int)(secondFraction * 100);

        string zeroMin = string.Empty;
        if (curMinutes < 10)
        {
            zeroMin = ("0" + curMinutes.ToString());
        }
        else
        {
            zeroMin = curMinutes.ToString();
        }

        string zeroSec = string.Empty;
        if (curSeconds < 10)
        {
            zeroSec = ("0" + curSeconds.ToString());
        }
        else
        {
            zeroSec = (curSeconds.ToString());
        }

        string zeroHundredths = string.Empty;
        if (curHundredths < 10)
        {
            zeroHundredths = ("0" + curHundredths.ToString());
        }
        else
        {
            zeroHundredths = (curHundredths.ToString());
        }

        return zeroMin + ":" + zeroSec + ":" + zeroHundredths;
    }

    /// <summary>
    /// The flash tween plays forward now and back after 1.5 s.
    /// </summary>
    void FlashScreen()
    {
        flashSpriteTween.Play(true);

        Invoke("UnflashScreen", 1.5f);
    }

    void UnflashScreen()
    {
        flashSpriteTween.Play(false);
    }

    /// <summary>
    /// Reset after Play restarts the tween from its start on every hit, and it plays back 0.2 s
    /// later.
    /// </summary>
    void FlashHurt()
    {
        damageSpriteTween.Play(true);
        damageSpriteTween.Reset();

        Invoke("UnflashHurt", 0.2f);
    }

    void UnflashHurt()
    {
        damageSpriteTween.Play(false);
    }

    public void ShowDrinkButton(bool doShow)
    {
        NGUITools.SetActive(drinkButton, doShow);
    }

    /// <summary>
    /// Opens the stats panel alone. With a bonded mate it hides the mate lock, the first pup lock
    /// from level 10 or once that pup exists, and the second pup lock from level 25 or once it
    /// exists, but only after the first pup's condition holds; existing pups also hide their
    /// available panels.
    /// </summary>
    void ShowStatsPanel()
    {
        AMenu.mInstance.showRateCenter(3);
        DeactivateAllPanels();

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
        NGUITools.SetActive(statsPanel, true);

        if (mateIsBonded)
        {
            NGUITools.SetActive(mateLockedPanel, false);

            if ((curLevel >= pup1UnlockLevel) || hasPup1)
            {
                NGUITools.SetActive(pup1LockedPanel, false);

                if ((curLevel >= pup2UnlockLevel) || hasPup2)
                {
                    NGUITools.SetActive(pup2LockedPanel, false);
                }
            }

            if (hasPup1)
            {
                NGUITools.SetActive(pup1AvailablePanel, false);

                if (hasPup2)
                {
                    NGUITools.SetActive(pup2AvailablePanel, false);
                }
            }
        }
    }

    /// <summary>
    /// These wrappers pass fixed slots, so colorUnlockables and fireUnlockables need 8 entries and
    /// both armor lists need 6.
    /// </summary>
    void BuyColor1()
    {
        PromptForPurchase(0, colorUnlockables);
    }

    void BuyColor2()
    {
        PromptForPurchase(1, colorUnlockables);
    }

    void BuyColor3()
    {
        PromptForPurchase(2, colorUnlockables);
    }

    void BuyColor4()
    {
        PromptForPurchase(3, colorUnlockables);
    }

    void BuyColor5()
    {
        PromptForPurchase(4, colorUnlockables);
    }

    void BuyColor6()
    {
        PromptForPurchase(5, colorUnlockables);
    }

    void BuyColor7()
    {
        PromptForPurchase(6, colorUnlockables);
    }

    void BuyColor8()
    {
        PromptForPurchase(7, colorUnlockables);
    }

    void BuyFire1()
    {
        PromptForPurchase(0, fireUnlockables);
    }

    void BuyFire2()
    {
        PromptForPurchase(1, fireUnlockables);
    }

    void BuyFire3()
    {
        PromptForPurchase(2, fireUnlockables);
    }

    void BuyFire4()
    {
        PromptForPurchase(3, fireUnlockables);
    }

    void BuyFire5()
    {
        PromptForPurchase(4, fireUnlockables);
    }

    void BuyFire6()
    {
        PromptForPurchase(5, fireUnlockables);
    }

    void BuyFire7()
    {
        PromptForPurchase(6, fireUnlockables);
    }

    void BuyFire8()
    {
        PromptForPurchase(7, fireUnlockables);
    }

    void BuyArmor1()
    {
        PromptForPurchase(0, armorUnlockables);
    }

    void BuyArmor2()
    {
        PromptForPurchase(1, armorUnlockables);
    }

    void BuyArmor3()
    {
        PromptForPurchase(2, armorUnlockables);
    }

    void BuyArmor4()
    {
        PromptForPurchase(3, armorUnlockables);
    }

    void BuyArmor5()
    {
        PromptForPurchase(4, armorUnlockables);
    }

    void BuyArmor6()
    {
        PromptForPurchase(5, armorUnlockables);
    }

    void BuyNewArmor1()
    {
        PromptForPurchase(0, armorUnlockables2);
    }

    void BuyNewArmor2()
    {
        PromptForPurchase(1, armorUnlockables2);
    }

    void BuyNewArmor3()
    {
        PromptForPurchase(2, armorUnlockables2);
    }

    void BuyNewArmor4()
    {
        PromptForPurchase(3, armorUnlockables2);
    }

    void BuyNewArmor5()
    {
        PromptForPurchase(4, armorUnlockables2);
    }

    void BuyNewArmor6()
    {
        PromptForPurchase(5, armorUnlockables2);
    }

    /// <summary>
    /// Remembers the slot and its type for reward_call3, opens the item panel and fills its text.
    /// The price comparison chooses between the purchase buttons with the item's description and
    /// the other button set with a fixed message.
    /// </summary>
    void PromptForPurchase(int itemIndex, UnlockableItem[] unlockableItemsList)
    {
        curItemIndex = itemIndex;

        curItemType = unlockableItemsList[curItemIndex].myItemType;

        AudioSource.PlayClipAtPoint(showFactSoundClip, Vector3.zero);
        NGUITools.SetActive(animalFactPanel, true);
        animalFactPanelTweenScale.Play(true);
        animalFactPanelTweenScale.Reset();

        if (unlockableItemsList[curItemIndex].priceForPurchase <= 25252525)
        {
            NGUITools.SetActive(canPurchaseButtons, true);
            NGUITools.SetActive(cantPurchaseButtons, false);

            animalFactPanelTitle.text = "  ";

            animalFactLabel.text = unlockableItemsList[itemIndex].description;
        }
        else
        {
            NGUITools.SetActive(canPurchaseButtons, false);
            NGUITools.SetActive(cantPurchaseButtons, true);
            animalFactPanelTitle.text = "没有足够的财富!";
            animalFactLabel.text = "你需要收集更多的宝藏才能解锁这个项目!";
        }
    }

    /// <summary>
    /// The purchase is applied in reward_call3, and only when that callback reports success.
    /// </summary>
    void UnlockCurrentItem()
    {
        AMenu.mInstance.showVideoMsg("观看视频解锁!", reward_call3);
    }

    /// <summary>
    /// Both close handlers do the same thing: a click sound and the item panel hidden.
    /// </summary>
    void CancelPurchase()
    {
        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
        NGUITools.SetActive(animalFactPanel, false);
    }

    void CloseFactPanel()
    {
        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
        NGUITools.SetActive(animalFactPanel, false);
    }

    /// <summary>
    /// The map coroutine is started by name so DeactivateAllPanels can stop it when another panel
    /// opens.
    /// </summary>
    void ShowMapPanel()
    {
        DeactivateAllPanels();

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
        NGUITools.SetActive(mapPanel, true);

        StartCoroutine("UpdatePlayerMapPosition");
    }

    /// <summary>
    /// Maps world x and z onto the map every 0.5 s while the panel is active: x is scaled by
    /// 175/350 and z by 175/400, so a player at (100, y, 200) shows at (50, 87.5). The loop ends by
    /// itself once the panel is inactive.
    /// </summary>
    IEnumerator UpdatePlayerMapPosition()
    {
        while (mapPanel.activeSelf)
        {
            Vector3 newmapPos = curPlayer.transform.position;
            float xMod = 350;
            float yMod = 400;
            float mapMod = 175;

            map_PlayerIconTransform.localPosition = new Vector3(mapMod * (newmapPos.x / xMod), mapMod * (newmapPos.z / yMod), 0);

            // The icon rotates by the negative yaw: 90 degrees becomes -90 around z.
            map_PlayerIconTransform.eulerAngles = new Vector3(0, 0, -curPlayer.transform.eulerAngles.y);

            //mate
            Vector3 newMateMapPos = mateAnimals[0].transform.position;

            map_MateIconTransform.localPosition = new Vector3(mapMod * (newMateMapPos.x / xMod), mapMod * (newMateMapPos.z / yMod), 0);

            yield return new WaitForSeconds(0.5f);
        }
    }

    void ShowInfoPanel()
    {
        DeactivateAllPanels();
        NGUITools.SetActive(infoPanel, true);
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    void ShowSurvivalPanel()
    {
        NGUITools.SetActive(info_survivalPanel, true);
        NGUITools.SetActive(info_dinoInfoPanel, false);
        NGUITools.SetActive(info_controlsPanel, false);
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    void ShowControlsPanel()
    {
        NGUITools.SetActive(info_survivalPanel, false);
        NGUITools.SetActive(info_dinoInfoPanel, false);
        NGUITools.SetActive(info_controlsPanel, true);
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    void ShowDinoInfoPanel()
    {
        NGUITools.SetActive(info_survivalPanel, false);
        NGUITools.SetActive(info_dinoInfoPanel, true);
        NGUITools.SetActive(info_controlsPanel, false);
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);

        infoDinoIndex = 0;
        ShowDinoInfo();
    }

    void NextDinosaurInfo()
    {
        infoDinoIndex++;

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);

        // Wraps to the first entry after the last, e.g. 6 entries go from index 5 to 0.
        if (infoDinoIndex >= dinosaurInformationArray.Length)
            infoDinoIndex = 0;

        ShowDinoInfo();
    }

    void LastDinosaurInfo()
    {
        infoDinoIndex--;

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);

        if (infoDinoIndex < 0)
            infoDinoIndex = dinosaurInformationArray.Length - 1;

        ShowDinoInfo();
    }

    /// <summary>
    /// The four sliders take the entry's 0 to 1 amounts unchanged.
    /// </summary>
    void ShowDinoInfo()
    {
        DinoInfo curDinoInfo = dinosaurInformationArray[infoDinoIndex];

        info_DinoNameLabel.text = curDinoInfo.dinoName.ToUpper();

        info_DinoPictureSprite.spriteName = curDinoInfo.dinoPicName;

        info_AggressionSlider.sliderValue = curDinoInfo.aggressionAmount;
        info_healthSlider.sliderValue = curDinoInfo.healthAmount;
        info_attackSlider.sliderValue = curDinoInfo.attackAmount;
        info_speedSlider.sliderValue = curDinoInfo.speedAmount;
    }

    /// <summary>
    /// One page of the info panel; the amounts are slider values from 0 to 1.
    /// </summary>
    [System.Serializable]
    public class DinoInfo
    {
        public string dinoName;
        public string dinoPicName;

        public float aggressionAmount = 1f;
        public float healthAmount = 1f;
        public float attackAmount = 1f;
        public float speedAmount = 1f;
    }

    void ShowUnlocksPanel()
    {
        DeactivateAllPanels();
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
        NGUITools.SetActive(unlocksPanel, true);
    }

    /// <summary>
    /// Switches to the colors tab and refreshes every lock panel and label from isBought, so the
    /// tab reflects purchases made since it was last opened.
    /// </summary>
    void ShowColorsPanel()
    {
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);

        NGUITools.SetActive(treasureCollectionPanel, false);
        NGUITools.SetActive(altColorsPanel, true);
        NGUITools.SetActive(skillUpgradesPanel, false);

        for (int i = 0; i < colorUnlockables.Length; i++)
        {
            UnlockableItem curItem = colorUnlockables[i];

            if (curItem.isBought)
            {
                NGUITools.SetActive(curItem.lockPanel, false);
                curItem.itemLabel.text = curItem.name;
            }
            else
            {
                NGUITools.SetActive(curItem.lockPanel, true);
                curItem.itemLabel.text = GetCommaString(curItem.priceForPurchase);
            }
        }

        for (int i = 0; i < fireUnlockables.Length; i++)
        {
            UnlockableItem curItem = fireUnlockables[i];

            if (curItem.isBought)
            {
                NGUITools.SetActive(curItem.lockPanel, false);
                curItem.itemLabel.text = curItem.name;
            }
            else
            {
                NGUITools.SetActive(curItem.lockPanel, true);
                curItem.itemLabel.text = GetCommaString(curItem.priceForPurchase);
            }
        }

        for (int i = 0; i < armorUnlockables.Length; i++)
        {
            UnlockableItem curItem = armorUnlockables[i];

            if (curItem.isBought)
            {
                NGUITools.SetActive(curItem.lockPanel, false);
                curItem.itemLabel.text = curItem.name;
            }
            else
            {
                NGUITools.SetActive(curItem.lockPanel, true);
                curItem.itemLabel.text = GetCommaString(curItem.priceForPurchase);
            }
        }

        for (int i = 0; i < armorUnlockables2.Length; i++)
        {
            UnlockableItem curItem = armorUnlockables2[i];

            if (curItem.isBought)
            {
                NGUITools.SetActive(curItem.lockPanel, false);
                curItem.itemLabel.text = curItem.name;
            }
            else
            {
                NGUITools.SetActive(curItem.lockPanel, true);
                curItem.itemLabel.text = GetCommaString(curItem.priceForPurchase);
            }
        }
    }

    void ShowTreasurePanel()
    {
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);

        NGUITools.SetActive(treasureCollectionPanel, true);
        NGUITools.SetActive(altColorsPanel, false);
        NGUITools.SetActive(skillUpgradesPanel, false);
    }

    void ShowUpgradesPanel()
    {
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);

        NGUITools.SetActive(treasureCollectionPanel, false);
        NGUITools.SetActive(altColorsPanel, false);
        NGUITools.SetActive(skillUpgradesPanel, true);
    }

    /// <summary>
    /// The chosen index is saved as "colorIndex", which Start reads to restore both textures.
    /// </summary>
    void SetColor1()
    {
        playerMat.mainTexture = altAnimalColors[0];
        featherMat.mainTexture = altFeatherColors[0];

        PlayerPrefs.SetInt("colorIndex", 0);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor2()
    {
        playerMat.mainTexture = altAnimalColors[1];
        featherMat.mainTexture = altFeatherColors[1];

        PlayerPrefs.SetInt("colorIndex", 1);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor3()
    {
        playerMat.mainTexture = altAnimalColors[2];
        featherMat.mainTexture = altFeatherColors[2];

        PlayerPrefs.SetInt("colorIndex", 2);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor4()
    {
        playerMat.mainTexture = altAnimalColors[3];
        featherMat.mainTexture = altFeatherColors[3];

        PlayerPrefs.SetInt("colorIndex", 3);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor5()
    {
        playerMat.mainTexture = altAnimalColors[4];
        featherMat.mainTexture = altFeatherColors[4];

        PlayerPrefs.SetInt("colorIndex", 4);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor6()
    {
        playerMat.mainTexture = altAnimalColors[5];
        featherMat.mainTexture = altFeatherColors[5];

        PlayerPrefs.SetInt("colorIndex", 5);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor7()
    {
        playerMat.mainTexture = altAnimalColors[6];
        featherMat.mainTexture = altFeatherColors[6];

        PlayerPrefs.SetInt("colorIndex", 6);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    void SetColor8()
    {
        playerMat.mainTexture = altAnimalColors[7];
        featherMat.mainTexture = altFeatherColors[7];

        PlayerPrefs.SetInt("colorIndex", 7);

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    /// <summary>
    /// Rider buttons pass 1-based indices to SetRider, where 0 means no rider.
    /// </summary>
    void SetRider1()
    {
        SetRider(1);
    }

    void SetRider2()
    {
        SetRider(2);
    }

    void SetRider3()
    {
        SetRider(3);
    }

    void ToggleArmor1()
    {
        ToggleArmor(0);
    }

    void ToggleArmor2()
    {
        ToggleArmor(1);
    }

    void ToggleArmor3()
    {
        ToggleArmor(2);
    }

    void ToggleArmor4()
    {
        ToggleArmor(3);
    }

    void ToggleArmor5()
    {
        ToggleArmor(4);
    }

    void ToggleArmor6()
    {
        ToggleArmor(5);
    }

    void ToggleNewArmor1()
    {
        ToggleNewArmor(0);
    }

    void ToggleNewArmor2()
    {
        ToggleNewArmor(1);
    }

    void ToggleNewArmor3()
    {
        ToggleNewArmor(2);
    }

    void ToggleNewArmor4()
    {
        ToggleNewArmor(3);
    }

    void ToggleNewArmor5()
    {
        ToggleNewArmor(4);
    }

    void ToggleNewArmor6()
    {
        ToggleNewArmor(5);
    }

    /// <summary>
    /// Takes a piece of the first set on or off, saves the worn state and updates armorCount.
    /// Putting a piece on turns off the second set's piece in the same slot, and then the count
    /// stays the same, so a slot is never counted twice. Example: wearing new armor in slot 2 with
    /// count 1, toggling slot 2 here leaves count 1.
    /// </summary>
    void ToggleArmor(int armorIndex)
    {
        if (armorPieces[armorIndex].activeSelf)
        {
            armorPieces[armorIndex].SetActive(false);
            PlayerPrefs.SetInt("WearingArmor" + armorIndex.ToString(), 0);

            // The count is floored at 0.
            armorCount--;
            if (armorCount < 0)
                armorCount = 0;

            //do sound
            AudioSource.PlayClipAtPoint(armorOffound, Vector3.zero);

        }
        else
        {
            armorPieces[armorIndex].SetActive(true);
            PlayerPrefs.SetInt("WearingArmor" + armorIndex.ToString(), 1);

            if (armorPieces2[armorIndex].activeSelf)
            {
                armorPieces2[armorIndex].SetActive(false);
                PlayerPrefs.SetInt("WearingArmor2" + armorIndex.ToString(), 0);
            }
            else
            {
                armorCount++;
            }

            //do sound
            AudioSource.PlayClipAtPoint(armorOnSound, Vector3.zero);
        }

        curPlayer.UpdateDamageReduction(armorCount);
    }

    /// <summary>
    /// Mirror of ToggleArmor for the second set.
    /// </summary>
    void ToggleNewArmor(int armorIndex)
    {
        if (armorPieces2[armorIndex].activeSelf)
        {
            armorPieces2[armorIndex].SetActive(false);
            PlayerPrefs.SetInt("WearingArmor2" + armorIndex.ToString(), 0);

            armorCount--;
            if (armorCount < 0)
                armorCount = 0;

            //do sound
            AudioSource.PlayClipAtPoint(armorOffound, Vector3.zero);

        }
        else
        {
            armorPieces2[armorIndex].SetActive(true);
            PlayerPrefs.SetInt("WearingArmor2" + armorIndex.ToString(), 1);

            if (armorPieces[armorIndex].activeSelf)
            {
                armorPieces[armorIndex].SetActive(false);
                PlayerPrefs.SetInt("WearingArmor" + armorIndex.ToString(), 0);
            }
            else
            {
                armorCount++;
            }

            //do sound
            AudioSource.PlayClipAtPoint(armorOnSound, Vector3.zero);
        }

        curPlayer.UpdateDamageReduction(armorCount);
    }

    /// <summary>
    /// Choosing the rider already saved removes it instead: it hides the riders, shows the rider
    /// power lock again and saves 0.
    /// </summary>
    void SetRider(int newIndex)
    {
        if (PlayerPrefs.GetInt("RiderIndex") != newIndex)
        {
            curPlayer.SetRiderIndex(newIndex - 1);
            PlayerPrefs.SetInt("RiderIndex", newIndex);
            UnlockRiderPower();
            riderPowerButtonSprite.spriteName = "riderPower" + newIndex.ToString();
        }
        else
        {
            curPlayer.HideRiders();
            NGUITools.SetActive(lockedRiderPowerButton, true);
            PlayerPrefs.SetInt("RiderIndex", 0);
        }

        AudioSource.PlayClipAtPoint(uiClickSound2, Vector3.zero);
    }

    /// <summary>
    /// Closes every menu panel except the HUD and the reset prompt, and stops the map updates.
    /// </summary>
    void DeactivateAllPanels()
    {
        NGUITools.SetActive(mapPanel, false);
        NGUITools.SetActive(statsPanel, false);
        NGUITools.SetActive(infoPanel, false);
        NGUITools.SetActive(denPanel, false);
        NGUITools.SetActive(settingsPanel, false);

        NGUITools.SetActive(unlocksPanel, false);

        StopCoroutine("UpdatePlayerMapPosition");
    }

    /// <summary>
    /// Hiding the HUD closes its panels too; showing it opens the stats panel and hides any reset
    /// prompt.
    /// </summary>
    void ToggleHUDPanel()
    {
        if (hudPanel.activeSelf)
        {
            DeactivateAllPanels();
            NGUITools.SetActive(hudPanel, false);

        }
        else
        {
            NGUITools.SetActive(hudPanel, true);
            NGUITools.SetActive(resetPromptPanel, false);

            ShowStatsPanel();
        }

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    /// <summary>
    /// The HUD toggle runs first, so the reset prompt appears after the HUD has changed state.
    /// </summary>
    void PromptForReset()
    {
        ToggleHUDPanel();

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
        NGUITools.SetActive(resetPromptPanel, true);
    }

    /// <summary>
    /// Wipes the save and restores a new game in memory: level 1, colors, mates, pups, collections,
    /// purchases and armor, and kills the player so ResetGame respawns them.
    /// </summary>
    void ResetData()
    {
        NGUITools.SetActive(resetPromptPanel, false);

        // DeleteAll removes every key, including the settings for controls, shadows, blood,
        // quality and flying instructions.
        PlayerPrefs.DeleteAll();

        curLevel = 1;
        maxHealth = 100;
        curExperience = 0;
        experienceToNextLevel = baseExperience;
        UpdateExperienceDisplay();

        curPlayer.ResetData(curLevel);

        playerMat.mainTexture = altAnimalColors[0];
        featherMat.mainTexture = altFeatherColors[0];

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
        // ResetGame runs 4.5 s later, after denIsDiscovered is cleared below, so the respawn is at
        // playerSpawnPoint.
        PlayerKilled();

        foreach (GameObject go in mateAnimals)
        {
            go.GetComponent<MateBehaviorController>().ResetMate();
            go.transform.position = enemySpawnPoints[Random.Range(0, enemySpawnPoints.Length)].position;
        }

        mateIsBonded = false;
        mateIsFollowing = false;
        denIsDiscovered = false;

        denMapIcon.spriteName = "hiddenObject";

        SetColor1();
        NGUITools.SetActive(mateLockedPanel, true);

        if (hasPup1)
        {
            Destroy(pup1Animal);
            hasPup1 = false;
        }
        NGUITools.SetActive(pup1LockedPanel, true);
        NGUITools.SetActive(pup1AvailablePanel, true);

        if (hasPup2)
        {
            Destroy(pup2Animal);
            hasPup2 = false;
        }
        NGUITools.SetActive(pup2LockedPanel, true);
        NGUITools.SetActive(pup2AvailablePanel, true);

        //the emptied save holds no treats, fossils or treasure
        LoadCollections();

        NGUITools.SetActive(lockedAttack2Button, true);
        NGUITools.SetActive(lockedAttack3Button, true);
        NGUITools.SetActive(lockedRiderPowerButton, true);

        //reset paint
        for (int i = 1; i < colorUnlockables.Length; i++)
        {
            colorUnlockables[i].isBought = false;
            colorUnlockables[i].itemLabel.text = GetCommaString(colorUnlockables[i].priceForPurchase);
            NGUITools.SetActive(colorUnlockables[i].lockPanel, true);
        }

        //reset fire
        for (int i = 1; i < fireUnlockables.Length; i++)
        {
            fireUnlockables[i].isBought = false;
            fireUnlockables[i].itemLabel.text = GetCommaString(fireUnlockables[i].priceForPurchase);
            NGUITools.SetActive(fireUnlockables[i].lockPanel, true);
        }

        //reset armor, both sets, which share slot indices
        for (int i = 0; i < armorUnlockables.Length; i++)
        {
            // armorUnlockables2 and armorPieces2 are indexed up to this loop's bound, so they must
            // be at least as long as armorUnlockables.
            armorUnlockables[i].isBought = false;
            armorUnlockables2[i].isBought = false;

            armorUnlockables[i].itemLabel.text = GetCommaString(armorUnlockables[i].priceForPurchase);
            armorUnlockables2[i].itemLabel.text = GetCommaString(armorUnlockables2[i].priceForPurchase);

            NGUITools.SetActive(armorUnlockables[i].lockPanel, true);
            NGUITools.SetActive(armorUnlockables2[i].lockPanel, true);

            armorPieces[i].SetActive(false);
            armorPieces2[i].SetActive(false);
        }

        armorCount = 0;

        curPlayer.UpdateDamageReduction(armorCount);

        // Outside scene 1 the game loads scene 0.
        if (Application.loadedLevel != 1)
        {
            Application.LoadLevel(0);
        }
    }

    void CancelReset()
    {
        NGUITools.SetActive(resetPromptPanel, false);
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    /// <summary>
    /// Only sets the text; the tweens found in Start are not played here.
    /// </summary>
    public void MakeAnnouncement(string announceText)
    {
        announcementLabel.text = announceText;
    }

    /// <summary>
    /// Shows the gain as, for example, "+150 EXP".
    /// </summary>
    void ShowExperienceGain(string announceText)
    {
        experienceGainLabel.text = "+" + announceText + " EXP";
    }

    /// <summary>
    /// Only a mate not yet bonded offers the bond button, and its mateIndex becomes the index
    /// MakeBond uses.
    /// </summary>
    public void FoundMate(GameObject foundMate)
    {
        MateBehaviorController thisMateBehavior = foundMate.GetComponent<MateBehaviorController>();

        if (!thisMateBehavior.isBonded)
        {
            currentBondIndex = thisMateBehavior.mateIndex;
            NGUITools.SetActive(bondButton, true);
        }
    }

    public void LeftMate()
    {
        //a bonded mate keeps its index for the nest
        if (!mateIsBonded)
            currentBondIndex = 0;
        NGUITools.SetActive(bondButton, false);
    }

    /// <summary>
    /// Bonds the mate at currentBondIndex at level 1 and saves "HasMate", "mateCurrentLevel" and
    /// the "Mate" flag that Start reads to restore this mate.
    /// </summary>
    void MakeBond()
    {
        AMenu.mInstance.showRateCenter(7);
        NGUITools.SetActive(bondButton, false);

        MateBehaviorController bondedMateScript = mateAnimals[currentBondIndex].GetComponent<MateBehaviorController>();
        bondedMateScript.FollowPlayer();

        PlayerPrefs.SetInt("HasMate", 1);
        PlayerPrefs.SetInt("mateCurrentLevel", 1);
        PlayerPrefs.SetInt("Mate" + currentBondIndex.ToString(), 1);

        mateIsFollowing = true;
        mateCurrentLevel = 1;
        mateIsBonded = true;

        bondedMateScript.isBonded = true;
        bondedMateScript.isFollowing = true;
        bondedMateScript.SetDenMode(denIsDiscovered, true);

        bondedMateScript.GetLoved();

        MakeAnnouncement("You have been bonded!");
    }

    /// <summary>
    /// Creates the pup only once: with a pup already present, only the AMenu call runs. The new pup
    /// starts at the den center at level 1 and is saved with "HasPup1".
    /// </summary>
    void BreedPup1()
    {
        AMenu.mInstance.showRateCenter(8);
        if (!hasPup1)
        {
            PlayerPrefs.SetInt("HasPup1", 1);
            PlayerPrefs.SetInt("pup1CurrentLevel", 1);

            pup1Animal = (GameObject)Instantiate(pup1Prefab, denCenterTransform.position, Quaternion.identity);
            pup1Animal.GetComponent<MateFollowBehavior>().SetBornVariables(denCenterTransform.position);

            Instantiate(breedParticles, denCenterTransform.position, Quaternion.identity);

            AudioSource.PlayClipAtPoint(breedSound, Vector3.zero);

            hasPup1 = true;
            pup1CurrentLevel = 1;

            NGUITools.SetActive(pup1AvailablePanel, false);

            MakeAnnouncement("You had a Griffin Egg!");
        }
    }

    void BreedPup2()
    {
        AMenu.mInstance.showRateCenter(8);
        if (!hasPup2)
        {
            PlayerPrefs.SetInt("HasPup2", 1);
            PlayerPrefs.SetInt("pup2CurrentLevel", 1);

            pup2Animal = (GameObject)Instantiate(pup2Prefab, denCenterTransform.position, Quaternion.identity);
            pup2Animal.GetComponent<MateFollowBehavior>().SetBornVariables(denCenterTransform.position);

            Instantiate(breedParticles, denCenterTransform.position, Quaternion.identity);

            AudioSource.PlayClipAtPoint(breedSound, Vector3.zero);

            hasPup2 = true;
            pup2CurrentLevel = 1;

            NGUITools.SetActive(pup2AvailablePanel, false);

            MakeAnnouncement("You had a Griffin Egg!");
        }
    }

    /// <summary>
    /// These act only on mates whose controller is bonded.
    /// </summary>
    void SetMateIdle()
    {
        foreach (GameObject go in mateAnimals)
        {
            MateBehaviorController thisMateScript = go.GetComponent<MateBehaviorController>();

            if (thisMateScript.isBonded)
            {
                thisMateScript.Idle();
            }
        }
    }

    void SetMateFollow()
    {
        foreach (GameObject go in mateAnimals)
        {
            MateBehaviorController thisMateScript = go.GetComponent<MateBehaviorController>();

            if (thisMateScript.isBonded)
            {
                thisMateScript.FollowPlayer();
            }
        }
    }

    void SetMateSit()
    {
        foreach (GameObject go in mateAnimals)
        {
            MateBehaviorController thisMateScript = go.GetComponent<MateBehaviorController>();

            if (thisMateScript.isBonded)
            {
                thisMateScript.Sit();
            }
        }
    }

    /// <summary>
    /// The pup methods use pup1Animal and pup2Animal directly, so the pup must exist.
    /// </summary>
    void SetPup1Idle()
    {
        pup1Animal.GetComponent<MateBehaviorController>().Idle();
    }

    void SetPup1Follow()
    {
        pup1Animal.GetComponent<MateBehaviorController>().FollowPlayer();
    }

    void SetPup1Sit()
    {
        pup1Animal.GetComponent<MateBehaviorController>().Sit();
    }

    void SetPup2Idle()
    {
        pup2Animal.GetComponent<MateBehaviorController>().Idle();
    }

    void SetPup2Follow()
    {
        pup2Animal.GetComponent<MateBehaviorController>().FollowPlayer();
    }

    void SetPup2Sit()
    {
        pup2Animal.GetComponent<MateBehaviorController>().Sit();
    }

    void FeedTreat1()
    {
        SpawnTreat(0);
    }

    void FeedTreat2()
    {
        SpawnTreat(1);
    }

    void FeedTreat3()
    {
        SpawnTreat(2);
    }

    /// <summary>
    /// Called per kill with a random index; the count is saved at once.
    /// </summary>
    void GainTreat(int treatIndex)
    {
        treatCounts[treatIndex]++;
        treatCountLabels[treatIndex].text = treatCounts[treatIndex].ToString() + "x";
        PlayerPrefs.SetInt("TreatCount" + treatIndex.ToString(), treatCounts[treatIndex]);
    }

    /// <summary>
    /// Needs a treat of that kind, a bonded mate and no treat in the last 5 s. The treat appears 2
    /// units in front of the player, every bonded mate eats it, pups eat it with the second pup
    /// reached only inside the first pup's check, and the player gains 100 experience.
    /// </summary>
    void SpawnTreat(int treatIndex)
    {
        if ((treatCounts[treatIndex] > 0) && mateIsBonded && canSpawnTreat)
        {
            canSpawnTreat = false;
            Invoke("AllowTreatSpawn", 5f);

            treatCounts[treatIndex]--;
            treatCountLabels[treatIndex].text = treatCounts[treatIndex].ToString() + "x";
            PlayerPrefs.SetInt("TreatCount" + treatIndex.ToString(), treatCounts[treatIndex]);

            GameObject go = (GameObject)Instantiate(treatPrefabs[treatIndex], curPlayer.transform.position + (curPlayer.transform.forward * 2), Quaternion.identity);
            AudioSource.PlayClipAtPoint(treatSpawnSound, Vector3.zero);

            if (mateIsBonded)
            {
                foreach (GameObject mate in mateAnimals)
                {
                    MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                    if (mateScript.isBonded)
                    {
                        mateScript.EatTreat(go);
                    }
                }

                if (hasPup1)
                {
                    pup1Animal.GetComponent<MateBehaviorController>().EatTreat(go);

                    if (hasPup2)
                    {
                        pup2Animal.GetComponent<MateBehaviorController>().EatTreat(go);
                    }
                }

                GainExperience(100);
            }
        }
    }

    void AllowTreatSpawn()
    {
        canSpawnTreat = true;
    }

    void PackHowl()
    {
        if (canPackHowl)
        {
            if (mateIsBonded)
            {
                foreach (GameObject mate in mateAnimals)
                {
                    MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                    if (mateScript.isBonded)
                    {
                        mateScript.Howl();//howl text
                    }
                }

                if (hasPup1)
                {
                    pup1Animal.GetComponent<MateBehaviorController>().Howl();//howl text

                    if (hasPup2)
                    {
                        pup2Animal.GetComponent<MateBehaviorController>().Howl();//howl text
                    }
                }

                GainExperience(100);
            }

            // The cooldown and energy cost apply even without a mate; experience comes only with
            // one.
            canPackHowl = false;
            Invoke("CanPackHowlAgain", 10f);

            familyHowlCooldownSprite.Fire(10);

            LoseEnergy();
            Invoke("StopLosingEnergy", 0.5f);

            curPlayer.PlayFamilyRoar();
        }
    }

    void CanPackHowlAgain()
    {
        canPackHowl = true;
    }

    /// <summary>
    /// Needs a bonded mate; the mate and pups are loved, the player gains 100 experience, and a 10
    /// s cooldown and 0.5 s of energy drain follow.
    /// </summary>
    void PackLove()
    {
        if (canPackLove && mateIsBonded)
        {
            canPackLove = false;
            Invoke("CanPackLoveAgain", 10f);

            familyTreatCooldownSprite.Fire(10);

            LoseEnergy();
            Invoke("StopLosingEnergy", 0.5f);

            foreach (GameObject mate in mateAnimals)
            {
                MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                if (mateScript.isBonded)
                {
                    mateScript.GetLoved();
                }
            }

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().GetLoved();

                if (hasPup2)
                {
                    pup2Animal.GetComponent<MateBehaviorController>().GetLoved();
                }
            }

            GainExperience(100);
        }
    }

    void CanPackLoveAgain()
    {
        canPackLove = true;
    }

    /// <summary>
    /// Timeline: GUI hidden now, screen flash at 1 s, instant day or night switch at 1.75 s,
    /// wake-up at 4 s; the 5 s cooldown ends after the wake-up.
    /// </summary>
    void PackSleep()
    {
        if (canPackSleep)
        {
            NGUITools.SetActive(allGUIObjects, false);

            Invoke("FlashScreen", 1f);
            Invoke("ChangeTimeOfDay", 1.75f);
            Invoke("PackWakeUp", 4f);
            curPlayer.Sleep();

            canPackSleep = false;
            familySleepCooldownSprite.Fire(1.5f);
            Invoke("CanPackSleepAgain", 5f);

            if (mateIsBonded)
            {
                foreach (GameObject mate in mateAnimals)
                {
                    MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                    if (mateScript.isBonded)
                    {
                        mateScript.GoToSleep();
                    }
                }

                if (hasPup1)
                {
                    pup1Animal.GetComponent<MateBehaviorController>().GoToSleep();

                    if (hasPup2)
                    {
                        pup2Animal.GetComponent<MateBehaviorController>().GoToSleep();
                    }
                }
            }
        }
    }

    void CanPackSleepAgain()
    {
        canPackSleep = true;
    }

    void PackWakeUp()
    {
        curPlayer.WakeUp();

        if (mateIsBonded)
        {
            foreach (GameObject mate in mateAnimals)
            {
                MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                if (mateScript.isBonded)
                {
                    mateScript.WakeUp();
                }
            }

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().WakeUp();

                if (hasPup2)
                {
                    pup2Animal.GetComponent<MateBehaviorController>().WakeUp();
                }
            }
        }
    }

    /// <summary>
    /// Any fade in progress and queued toggles are stopped first so the instant switch is not
    /// overwritten afterwards; the 300 s cycle then starts again from the switch.
    /// </summary>
    void ChangeTimeOfDay()
    {
        // This also shows the GUI again that PackSleep hid before scheduling the switch.
        NGUITools.SetActive(allGUIObjects, true);

        StopCoroutine("SetNighttime");
        StopCoroutine("SetDaytime");
        CancelInvoke("ToggleTimeOfDay");

        if (isDaytime)
            InstantNighttime();
        else
            InstantDaytime();

        InvokeRepeating("ToggleTimeOfDay", 300f, 300f);
    }

    void ShowFossilPanel()
    {
        DeactivateAllPanels();
        NGUITools.SetActive(denPanel, true);
        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    void ShowInsideMenus()
    {
        NGUITools.SetActive(outsideActions, false);
        NGUITools.SetActive(denActions, true);
    }

    /// <summary>
    /// Marks the den found on the first visit and saves that, moves a following mate to den mode
    /// and opens the mate and pup panels as ShowStatsPanel does. The menu swap is delayed by 0.01
    /// s.
    /// </summary>
    public void EnteredDen()
    {
        AMenu.mInstance.showRateCenter(6);
        isInDen = true;

        Invoke("ShowInsideMenus", 0.01f);

        if (!denIsDiscovered)
        {
            MakeAnnouncement("Nest Discovered!");

            denIsDiscovered = true;
            PlayerPrefs.SetInt("DenFound", 1);

            denMapIcon.spriteName = "houseIcon";
        }

        // This uses currentBondIndex, which Start and FoundMate set and LeftMate keeps while a
        // mate is bonded.
        if (mateIsFollowing)
        {
            mateAnimals[currentBondIndex].GetComponent<MateBehaviorController>().SetDenMode(denIsDiscovered, true);
        }

        if (mateIsBonded)
        {

            foreach (GameObject mate in mateAnimals)
            {
                MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                if (mateScript.isBonded)
                {
                    mateScript.EnteredDen();
                }
            }

            NGUITools.SetActive(mateLockedPanel, false);

            if ((curLevel >= pup1UnlockLevel) || hasPup1)
            {
                NGUITools.SetActive(pup1LockedPanel, false);

                if ((curLevel >= pup2UnlockLevel) || hasPup2)
                {
                    NGUITools.SetActive(pup2LockedPanel, false);
                }
            }

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().EnteredDen();
                NGUITools.SetActive(pup1AvailablePanel, false);

                if (hasPup2)
                {
                    pup2Animal.GetComponent<MateBehaviorController>().EnteredDen();
                    NGUITools.SetActive(pup2AvailablePanel, false);
                }
            }
        }
    }

    void ShowOutsideMenus()
    {
        NGUITools.SetActive(outsideActions, true);
        NGUITools.SetActive(denActions, false);
    }

    /// <summary>
    /// Switches back to the outside actions after 0.01 s and takes bonded mates and pups out of the
    /// den; pups are checked for null before use.
    /// </summary>
    public void ExitDen()
    {
        isInDen = false;
        Invoke("ShowOutsideMenus", 0.01f);

        if (mateIsBonded)
        {
            foreach (GameObject mate in mateAnimals)
            {
                MateBehaviorController mateScript = mate.GetComponent<MateBehaviorController>();

                if (mateScript.isBonded)
                {
                    mateScript.ExitDen();
                }
            }

            if (hasPup1)
            {
                if (pup1Animal != null)
                {
                    pup1Animal.GetComponent<MateBehaviorController>().ExitDen();

                    if (hasPup2)
                    {
                        if (pup2Animal != null)
                        {
                            pup2Animal.GetComponent<MateBehaviorController>().ExitDen();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only when it is raining: the pending fade-in is stopped before fading out, so the two fades
    /// do not fight over the volume.
    /// </summary>
    public void EnteredCave()
    {
        if (isRaining)
        {
            rainParticles.Stop();
            StopCoroutine("SoftStartAudio");
            StartCoroutine("SoftStopAudio", rainAudio);
        }
    }

    /// <summary>
    /// Playback restarts before the fade-in because SoftStopAudio stops the source when it
    /// finishes.
    /// </summary>
    public void ExitCave()
    {
        if (isRaining)
        {
            rainParticles.Play();
            StopCoroutine("SoftStopAudio");
            rainAudio.Play();
            StartCoroutine("SoftStartAudio", rainAudio);
        }
    }

    public Transform GetDenCenter()
    {
        return denCenterTransform;
    }

    /// <summary>
    /// A damage text whose follow target is null is free; null comes back when all are in use.
    /// </summary>
    public HUDText GetFreeDamageText()
    {
        foreach (HUDText damageText in damageTexts)
        {
            if (damageText.GetComponent<UIFollowTarget>().target == null)
            {
                return damageText;
            }
        }

        return null;
    }

    void ShowSettingsPanel()
    {
        DeactivateAllPanels();

        NGUITools.SetActive(settingsPanel, true);
        HandleVolumeSprites();

        AudioSource.PlayClipAtPoint(uiClickSound, Vector3.zero);
    }

    /// <summary>
    /// Fills the first volumeLevel slots: level 4 with 10 slots shows 4 filled and 6 empty.
    /// </summary>
    void HandleVolumeSprites()
    {
        for (int i = 0; i < volumeSprites.Length; i++)
        {
            if (i < volumeLevel)
            {
                volumeSprites[i].spriteName = "Slot2Filled";
            }
            else
            {
                volumeSprites[i].spriteName = "Slot 2";
            }
        }
    }

    /// <summary>
    /// Capped at the number of slots; with 10 slots the top is volume 1.0.
    /// </summary>
    void VolumeUp()
    {
        if (volumeLevel < volumeSprites.Length)
        {
            volumeLevel++;
            HandleVolumeSprites();

            AudioListener.volume = volumeLevel / 10f;

            AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
        }
    }

    void VolumeDown()
    {
        if (volumeLevel > 0)
        {
            volumeLevel--;
            HandleVolumeSprites();

            AudioListener.volume = volumeLevel / 10f;

            AudioSource.PlayClipAtPoint(volumeDownSoundClip, Vector3.zero);
        }
    }

    void TurnShadowsOn()
    {
        gameDirLight.shadows = LightShadows.Soft;

        PlayerPrefs.SetInt("ActivateShadows", 1);

        AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
    }

    /// <summary>
    /// Low shortens fog to 70, the camera to 150 and the island spawn radius to 40, sets quality
    /// level 0 and saves -1.
    /// </summary>
    void SetQualityLow()
    {
        RenderSettings.fogEndDistance = 70;
        Camera.main.farClipPlane = 150;
        islandSpawnCollider.radius = 40;

        if (QualitySettings.names.Length > 0)
            QualitySettings.SetQualityLevel(0, false);

        PlayerPrefs.SetInt("GameQuality", -1);

        // Silent while the pools are still being created, which covers the call from Start.
        if (spawningComplete)
            AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
    }

    /// <summary>
    /// Medium uses the middle quality level: with 6 names, level 3.
    /// </summary>
    void SetQualityMedium()
    {
        RenderSettings.fogEndDistance = 110;
        Camera.main.farClipPlane = 220;
        islandSpawnCollider.radius = 75;

        string[] names = QualitySettings.names;

        if (names.Length > 0)
            QualitySettings.SetQualityLevel(names.Length / 2, false);

        PlayerPrefs.SetInt("GameQuality", 0);

        if (spawningComplete)
            AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
    }

    /// <summary>
    /// High uses the second-highest level: with 6 names, level 4.
    /// </summary>
    void SetQualityHigh()
    {
        RenderSettings.fogEndDistance = 220;
        Camera.main.farClipPlane = 250;
        islandSpawnCollider.radius = 120;

        string[] names = QualitySettings.names;

        if (names.Length > 0)
            QualitySettings.SetQualityLevel(names.Length - 2, false);

        PlayerPrefs.SetInt("GameQuality", 1);

        if (spawningComplete)
            AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
    }

    void TurnShadowsOff()
    {
        gameDirLight.shadows = LightShadows.None;

        PlayerPrefs.SetInt("ActivateShadows", 0);

        AudioSource.PlayClipAtPoint(volumeDownSoundClip, Vector3.zero);
    }

    void TurnBloodOn()
    {
        isBloodOn = true;

        PlayerPrefs.SetInt("ActivateBlood", 1);

        AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
    }

    void TurnBloodOff()
    {
        isBloodOn = false;

        PlayerPrefs.SetInt("ActivateBlood", 0);

        AudioSource.PlayClipAtPoint(volumeDownSoundClip, Vector3.zero);
    }

    public bool IsBloodOn()
    {
        return isBloodOn;
    }

    /// <summary>
    /// The setting is saved as 1 for dual and 0 for single, the values Start reads.
    /// </summary>
    void SetDualJoysticks()
    {
        curPlayer.SetDualJoysticks(true);

        PlayerPrefs.SetInt("ControlSettings", 1);

        if (!initSet)
            AudioSource.PlayClipAtPoint(volumeDownSoundClip, Vector3.zero);
        else
            initSet = false;
    }

    void SetSingleJoysticks()
    {
        curPlayer.SetDualJoysticks(false);

        PlayerPrefs.SetInt("ControlSettings", 0);

        if (!initSet)
            AudioSource.PlayClipAtPoint(volumeUpSoundClip, Vector3.zero);
        else
            initSet = false;
    }

    /// <summary>
    /// Shows the take-off button and tells the first mate and any pups that the player is grounded.
    /// </summary>
    public void PlayerIsGrounded()
    {
        NGUITools.SetActive(takeFlightButton, true);

        if (mateIsBonded)
        {
            mateAnimals[0].GetComponent<MateFollowBehavior>().SetGrounded();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateFollowBehavior>().SetGrounded();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateFollowBehavior>().SetGrounded();
            }
        }
    }

    /// <summary>
    /// Shows the first instruction panel; instructionsPanels must not be empty.
    /// </summary>
    void StartInstructions()
    {
        instructionMode = true;
        instructionIndex = 0;
        NGUITools.SetActive(instructionsPanels[instructionIndex], true);
    }

    /// <summary>
    /// Advances up to the last panel and then stays there, showing only the current panel.
    /// </summary>
    void NextInstruction()
    {
        if (instructionIndex < (instructionsPanels.Length - 1))
            instructionIndex++;

        for (int i = 0; i < instructionsPanels.Length; i++)
        {
            if (i == instructionIndex)
                NGUITools.SetActive(instructionsPanels[i], true);
            else
                NGUITools.SetActive(instructionsPanels[i], false);
        }
    }

    /// <summary>
    /// Hides only the last panel, which is the one showing once NextInstruction has reached the
    /// end.
    /// </summary>
    void EndInstructions()
    {
        NGUITools.SetActive(instructionsPanels[instructionsPanels.Length - 1], false);
        instructionMode = false;
        instructionIndex = 0;
    }

    /// <summary>
    /// The instructions start on the first flight only, since the flag is saved right after.
    /// </summary>
    public void PlayerIsFlying()
    {
        if (PlayerPrefs.GetInt("FlyingInstructions") == 0)
        {
            StartInstructions();
            PlayerPrefs.SetInt("FlyingInstructions", 1);
        }

        NGUITools.SetActive(takeFlightButton, false);

        if (mateIsBonded)
        {
            mateAnimals[0].GetComponent<MateFollowBehavior>().SetFlying();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateFollowBehavior>().SetFlying();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateFollowBehavior>().SetFlying();
            }
        }
    }

    public void SetFamilyFollow()
    {
        if (mateIsBonded)
        {
            mateAnimals[0].GetComponent<MateBehaviorController>().FollowPlayer();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().FollowPlayer();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateBehaviorController>().FollowPlayer();
            }
        }
    }

    public void SetFamilyHome()
    {
        if (mateIsBonded)
        {
            mateAnimals[0].GetComponent<MateBehaviorController>().ReturnHome();

            if (hasPup1)
            {
                pup1Animal.GetComponent<MateBehaviorController>().ReturnHome();
            }

            if (hasPup2)
            {
                pup2Animal.GetComponent<MateBehaviorController>().ReturnHome();
            }
        }
    }

    public int GetPlayerLevel()
    {
        return curLevel;
    }

    /// <summary>
    /// Passes reward_call, which unlocks the skill when the callback reports success; the locked
    /// panel's tween restarts from the beginning.
    /// </summary>
    void ShowLockedAttack2()
    {
        AMenu.mInstance.showVideoMsg("观看视频解锁技能爪子清扫!", reward_call);

        lockedAttack2Panel.Play(true);
        lockedAttack2Panel.Reset();
    }

    void ShowLockedAttack3()
    {
        AMenu.mInstance.showVideoMsg("观看视频解锁技能龙卷风!", reward_call2);
        lockedAttack3Panel.Play(true);
        lockedAttack3Panel.Reset();
    }

    void ShowLockedRiderPower()
    {
        AMenu.mInstance.showToastOnUiThread("请前往骑手技能项,解锁技能");

        lockedRiderPowerPanel.Play(true);
        lockedRiderPowerPanel.Reset();
    }

    /// <summary>
    /// Unlocking hides the lock overlay button; nothing here saves it.
    /// </summary>
    void UnlockAttack2()
    {
        NGUITools.SetActive(lockedAttack2Button, false);
    }

    void UnlockAttack3()
    {
        NGUITools.SetActive(lockedAttack3Button, false);
    }

    void UnlockRiderPower()
    {
        NGUITools.SetActive(lockedRiderPowerButton, false);
    }

    void VisitFacebook()
    {
        Application.OpenURL("http://www.facebook.com/garsaria");
    }

    void VisitTwitter()
    {
        Application.OpenURL("http://www.twitter.com/garsaria");
    }

    void MoreGames()
    {
        Application.OpenURL("market://search?q=Sample Studio Games");
    }

    void RateThisGame()
    {
        myUnirateHandler.UniRateUserWantToRate();
    }

    void VisitGame1()
    {
        Application.OpenURL("market://details?q=pname:com.garsaria.eaglesimulator");
    }

    void VisitGame2()
    {
        Application.OpenURL("market://details?q=pname:com.garsaria.cheetahsimulator");
    }
    /// <summary>
    /// Static, so the reward unlocks survive scene loads in the same run; Start reads them to
    /// unlock again.
    /// </summary>
    public static bool rewardcall2 = false;
    public static bool rewardcall = false;
    /// <summary>
    /// On success it unlocks the skill now and sets the flag so later Starts in this run do too.
    /// </summary>
    private void reward_call(bool isSuccess)
    {
        if(isSuccess)
        {
            UnlockAttack2();
            rewardcall = true;
        }
        
    }
    private void reward_call2(bool isSuccess)
    {
        if (isSuccess)
        {
            UnlockAttack3();
            rewardcall2 = true;
        }
    }
    /// <summary>
    /// Applies the purchase prompted last: curItemType picks the list and the PlayerPrefs key
    /// prefix, curItemIndex the slot. The item is marked bought, its label shows its name, its lock
    /// hides and the purchase is saved; a failed callback changes nothing.
    /// </summary>
    private void reward_call3(bool isSuccess)
    {
        if (isSuccess)
        {
            if (curItemType == ItemType.skin)//skin
            {
                totalTreasure += colorUnlockables[curItemIndex].priceForPurchase;

                colorUnlockables[curItemIndex].isBought = true;
                colorUnlockables[curItemIndex].itemLabel.text = colorUnlockables[curItemIndex].name;

                NGUITools.SetActive(colorUnlockables[curItemIndex].lockPanel, false);
                PlayerPrefs.SetInt("ColorItems" + curItemIndex.ToString(), 1);
            }
            else if (curItemType == ItemType.fire)//fire
            {
                totalTreasure += fireUnlockables[curItemIndex].priceForPurchase;

                fireUnlockables[curItemIndex].isBought = true;
                fireUnlockables[curItemIndex].itemLabel.text = fireUnlockables[curItemIndex].name;

                NGUITools.SetActive(fireUnlockables[curItemIndex].lockPanel, false);
                PlayerPrefs.SetInt("FireItems" + curItemIndex.ToString(), 1);
            }
            else if (curItemType == ItemType.armor)//armor
            {
                totalTreasure += armorUnlockables[curItemIndex].priceForPurchase;

                armorUnlockables[curItemIndex].isBought = true;
                armorUnlockables[curItemIndex].itemLabel.text = armorUnlockables[curItemIndex].name;

                NGUITools.SetActive(armorUnlockables[curItemIndex].lockPanel, false);
                PlayerPrefs.SetInt("ArmorItems" + curItemIndex.ToString(), 1);
            }
            else//new armor
            {
                totalTreasure += armorUnlockables2[curItemIndex].priceForPurchase;

                armorUnlockables2[curItemIndex].isBought = true;
                armorUnlockables2[curItemIndex].itemLabel.text = armorUnlockables2[curItemIndex].name;

                NGUITools.SetActive(armorUnlockables2[curItemIndex].lockPanel, false);
                PlayerPrefs.SetInt("ArmorItems2" + curItemIndex.ToString(), 1);
            }

            //do sounds
            AudioSource.PlayClipAtPoint(purchaseSound, Vector3.zero);

            // The treasure total is saved and redisplayed once after whichever branch ran.
            PlayerPrefs.SetInt("TotalTreasure", totalTreasure);
            totalTreasureLabel.text = GetCommaString(totalTreasure);

            NGUITools.SetActive(animalFactPanel, false);
        }
    }
}
