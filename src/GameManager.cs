/*
 * Builds and recycles an endless level along the x axis around the player. Pooled props and
 * colored platforms are laid ahead of the player, obstacles are queued in waves and placed at
 * NextObstaclePosition, and coins or power-ups are attached to obstacles once their distance
 * markers come within range. Start fills the pools and calls reset(false) to lay out scenery only.
 * reset(true) also builds the obstacle pools and then either starts obstacles or arms the
 * tutorial. revive clears items and obstacles and restarts spacing from the player. Every pool has
 * two rows, and the row used is the integer value of themeType, so themeType may only change after
 * the old row has been despawned.
 */
using Assets.Project.Scripts.Utils;

using DarkTonic.CoreGameKit;

using SausageRun.Data;
using SausageRun.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Single instance reached through Singleton&lt;GameManager&gt;; every distance below is a world x
/// along the run direction.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Tells whether the obstacle pools exist. Start clears it, setupObstacles sets it and builds
    /// the pools once, and despawnObstacles does nothing while it is false.
    /// </summary>
    private static bool obstacleLoaded = false;

    public GameObject managerPrefab;

    public GameObject[] propsPrefab;

    public GameObject div;

    /// <summary>
    /// Each platform, prop and obstacle prefab array needs at least two entries: entry 0 fills pool
    /// row 0 and entry 1 fills row 1, and the row used at run time is (int)themeType.
    /// </summary>
    public GameObject[] bluePlatformPrefab;

    public GameObject[] brownPlatformPrefab;

    public GameObject[] pinkPlatformPrefab;

    public GameObject[] purplePlatformPrefab;

    public GameObject[] guillotinePrefab;

    public GameObject[] doubleGuillotinePrefab;

    public GameObject[] tripleGuillotinePrefab;

    public GameObject[] slicerPrefab;

    public GameObject[] verticalSawPrefab;

    public GameObject[] invertedVerticalSawPrefab;

    public GameObject[] dicerPrefab;

    public GameObject[] doubleVerticalSawPrefab;

    public GameObject[] invertedDoubleVerticalSawPrefab;

    public GameObject[] burnerPrefab;

    public GameObject[] doubleBurnerPrefab;

    public GameObject[] tripleBurnerPrefab;

    public GameObject[] hammerPrefab;

    public GameObject[] rotatingKnivesPrefab;

    public GameObject[] hookPrefab;

    public GameObject[] catPrefab;

    public GameObject[] sink3Prefab;

    public GameObject[] sink4Prefab;

    public GameObject[] sink5Prefab;

    public GameObject[] sink6Prefab;

    /// <summary>
    /// Indexed by the integer value of an ItemType: spawn reads itemPrefabs[(int)modifierType] and
    /// itemPrefabs[(int)coinType], and entry 0 during the tutorial.
    /// </summary>
    public Transform[] itemPrefabs;

    /// <summary>
    /// Applied once, from Awake, by processDebugOptions.
    /// </summary>
    public DebugItemOptions debugOptions;

    /// <summary>
    /// Any value other than None, including this initial Burner, makes generateWave build a
    /// one-entry wave of that type every time.
    /// </summary>
    public ObstacleType obstacleTest = ObstacleType.Burner;

    /// <summary>
    /// A value other than None forces every modifier spawn attaches; Coin or CoinSpecial instead
    /// forces the coin type.
    /// </summary>
    public ItemType modifierTest = ItemType.None;

    /// <summary>
    /// When not None, reset uses this theme outside the tutorial instead of getThemeForRun, except
    /// on the first reset with obstacles.
    /// </summary>
    public ThemeType themeModifier = ThemeType.None;

    /// <summary>
    /// x where the next prop goes; spawnProp advances it by the length of the placed prop.
    /// </summary>
    private float propsLength;

    /// <summary>
    /// Indexed [theme row][slot], with two rows of three props.
    /// </summary>
    private Platform[][] propsPool;

    [HideInInspector]
    public ThemeType themeType;

    [HideInInspector]
    public int themeCount;

    [HideInInspector]
    public BackgroundColor currentColor;

    /// <summary>
    /// The four colors a platform stretch can use; colors is refilled from this set minus the
    /// current color.
    /// </summary>
    BackgroundColor[] _colors = new BackgroundColor[]
    {
        BackgroundColor.Brown,
        BackgroundColor.Blue,
        BackgroundColor.Pink,
        BackgroundColor.Purple
    };

    /// <summary>
    /// Queue of upcoming colors, taken from the front by Update.
    /// </summary>
    List<BackgroundColor> colors = new List<BackgroundColor>();

    /// <summary>
    /// x where the next platform starts.
    /// </summary>
    private float length;

    /// <summary>
    /// x at which Update next switches color and moves div.
    /// </summary>
    private float changeColor;

    /// <summary>
    /// Color pools are indexed [theme row][slot], with ten platforms per row; spawnPlatform takes
    /// the first inactive one.
    /// </summary>
    private Platform[][] bluePool;

    private Platform[][] brownPool;

    private Platform[][] pinkPool;

    private Platform[][] purplePool;

    /// <summary>
    /// Lets the first reset(true) keep the theme chosen by the earlier reset(false) instead of
    /// picking a new one.
    /// </summary>
    bool firstThemeLoad = true;

    /// <summary>
    /// Set by reset to its withObstacles argument; while it is false, Update returns before any
    /// tutorial or obstacle handling.
    /// </summary>
    private bool obstaclesStarted = false;

    /// <summary>
    /// x where the next obstacle starts; spawnObstacle moves it past the placed obstacle plus a
    /// speed-based gap.
    /// </summary>
    public float NextObstaclePosition;

    /// <summary>
    /// Obstacle pools from generateObstacleParents, indexed [theme row][slot] with three per row,
    /// filled once by setupObstacles.
    /// </summary>
    private ObstacleParent[][] guillotinePool;

    private ObstacleParent[][] doubleGuillotinePool;

    private ObstacleParent[][] tripleGuillotinePool;

    private ObstacleParent[][] slicerPool;

    private ObstacleParent[][] verticalSawPool;

    private ObstacleParent[][] invertedVerticalSawPool;

    private ObstacleParent[][] dicerPool;

    private ObstacleParent[][] doubleVerticalSawPool;

    private ObstacleParent[][] invertedDoubleVerticalSawPool;

    private ObstacleParent[][] burnerPool;

    private ObstacleParent[][] doubleBurnerPool;

    private ObstacleParent[][] tripleBurnerPool;

    private ObstacleParent[][] hammerPool;

    private ObstacleParent[][] rotatingKnivesPool;

    private ObstacleParent[][] hookPool;

    private ObstacleParent[][] catPool;

    private ObstacleParent[][] sink3Pool;

    private ObstacleParent[][] sink4Pool;

    private ObstacleParent[][] sink5Pool;

    private ObstacleParent[][] sink6Pool;

    /// <summary>
    /// x marker: once it is within 50 of the player, the next obstacle spawn tries to attach a
    /// coin, and a placed coin moves the marker on by coinDistance.
    /// </summary>
    private float coinLength;

    /// <summary>
    /// Same rule for power-ups, advanced by modifierDistance.
    /// </summary>
    private float modLength;

    /// <summary>
    /// Tutorial stage 0 to 3 handled by HandleTutorial; 4 means finished and matches no case.
    /// </summary>
    private int tutorialStep = 0;

    /// <summary>
    /// Seconds left in the current timed tutorial stage.
    /// </summary>
    private float tutorialTimer = 0f;

    /// <summary>
    /// x the player must reach to end the tutorial.
    /// </summary>
    private float tutorialDistance = 0f;

    /// <summary>
    /// Last random placement offset used by spawn; zero unless the player's UseCheatMod is on.
    /// </summary>
    public float LengthMod = 0f;

    private int setupObstacleLogIndex = 0;

    /// <summary>
    /// Last speed-based extra gap computed by spawnObstacle.
    /// </summary>
    public float AddOn = 0;

    /// <summary>
    /// Obstacle types still to place, taken from the front; generateWave refills it when it is
    /// empty.
    /// </summary>
    private List<ObstacleType> wave = new List<ObstacleType>();

    // following two coinDistance and modifierDistance properties are simple 
    // way for storing temporarily randomly generated values of parameter
    // defined through an interval. Whenever this property is read, new random 
    // value is returned each time
    public float coinDistance
    { 
      // Scales the configured bounds by 10 and truncates them to int, so results have one decimal.
      // With 3.5 and 6.0 the call is between(35, 60), and a roll of 47 gives 4.7; a bound such as
      // 3.57 loses its second decimal.
      get 
      {
        return BetterRandom.between ((int) (ConfigManager.config.minDistanceLastCoin * 10f), (int) (ConfigManager.config.maxDistanceLastCoin * 10f)) * 0.1f; 
      }
    }

    public float modifierDistance
    {
      get
      {
        // Same one-decimal scheme as coinDistance, over the modifier distance bounds.
        return BetterRandom.between((int) (ConfigManager.config.minModifierDistance * 10f), (int) (ConfigManager.config.maxModifierDistance * 10f)) * 0.1f;
      }
    }

    protected override void Awake()
    {
        base.Awake();

        // Skins are checked only while the "easterFinished" preference is still 0.
        if (PlayerPrefs.GetInt("easterFinished", 0) == 0)
        {
            WorldEvents.CheckAchievedSkins();
        }

        processDebugOptions();

        // Class data must be ready before GenerateDifficulty asks it for priority lists during
        // wave generation.
        ObstacleClassData.Instance.Initialize();
    }

    void Start()
    {
        // Cleared so the first reset(true) of this instance builds the obstacle pools.
        obstacleLoaded = false;

        // Number of ThemeType values minus one.
        themeCount = Enum.GetValues(typeof(ThemeType)).Length - 1;

        GameObject gameObject;

        // Two rows of three props, row i from propsPrefab[i]. Each one is parented to this object
        // and starts inactive, so spawnProp can find it as free.
        propsPool = new Platform[][] { new Platform[3], new Platform[3] };
        for (int i = 0; i < propsPool.Length; i++)
        {
            for (int j = 0; j < propsPool[i].Length; j++)
            {
                gameObject = Instantiate(propsPrefab[i], Vector3.zero, Quaternion.identity);
                gameObject.transform.parent = transform;

                gameObject.SetActiveCustom(false);
                propsPool[i][j] = gameObject.GetComponent<Platform>();
            }
        }

        // Same pattern for each color, with ten platforms per row.
        bluePool = new Platform[][] { new Platform[10], new Platform[10] };
        for (int i = 0; i < bluePool.Length; i++)
        {
            for (int j = 0; j < bluePool[i].Length; j++)
            {
                gameObject = Instantiate(bluePlatformPrefab[i], Vector3.zero, Quaternion.identity);
                gameObject.transform.parent = transform;

                gameObject.SetActiveCustom(false);
                bluePool[i][j] = gameObject.GetComponent<Platform>();
            }
        }

        brownPool = new Platform[][] { new Platform[10], new Platform[10] };
        for (int i = 0; i < brownPool.Length; i++)
        {
            for (int j = 0; j < brownPool[i].Length; j++)
            {
                gameObject = Instantiate(brownPlatformPrefab[i], Vector3.zero, Quaternion.identity);
                gameObject.transform.parent = transform;

                gameObject.SetActiveCustom(false);
                brownPool[i][j] = gameObject.GetComponent<Platform>();
            }
        }

        pinkPool = new Platform[][] { new Platform[10], new Platform[10] };
        for (int i = 0; i < pinkPool.Length; i++)
        {
            for (int j = 0; j < pinkPool[i].Length; j++)
            {
                gameObject = Instantiate(pinkPlatformPrefab[i], Vector3.zero, Quaternion.identity);
                gameObject.transform.parent = transform;

                gameObject.SetActiveCustom(false);
                pinkPool[i][j] = gameObject.GetComponent<Platform>();
            }
        }

        purplePool = new Platform[][] { new Platform[10], new Platform[10] };
        for (int i = 0; i < purplePool.Length; i++)
        {
            for (int j = 0; j < purplePool[i].Length; j++)
            {
                gameObject = Instantiate(purplePlatformPrefab[i], Vector3.zero, Quaternion.identity);
                gameObject.transform.parent = transform;

                gameObject.SetActiveCustom(false);
                purplePool[i][j] = gameObject.GetComponent<Platform>();
            }
        }

        // A color is picked only when none was set before; the random int is cast straight to
        // BackgroundColor.
        if (currentColor == BackgroundColor.None)
        {
            currentColor = (BackgroundColor)BetterRandom.between(0, _colors.Length -1);
        }

        // A theme is picked only when none is set, with roughly even odds between the values 0 and
        // 1. reset(false) below then chooses the theme again by its own rules.
        if (themeType == ThemeType.None)
        {
            themeType = (ThemeType)(BetterRandom.between(1, 100) > 50 ? 0 : 1);
        }

        // Lays out props and platforms only; obstacles wait for reset(true).
        reset(false);
    }

    ThemeType getThemeForRun()
    {
        // Persistent counter: the first three calls, counted across sessions through PlayerPrefs,
        // return Garden, and later calls roll 0 or 1 with about even odds. A stored 2 becomes 3
        // and gives Garden; the next call sees 3 and rolls.
        int count = PlayerPrefs.GetInt("gardenRunsCount", 0);

        if (count < 3)
        {
            count++;
            PlayerPrefs.SetInt("gardenRunsCount", count);
            PlayerPrefs.Save();
            return ThemeType.Garden;
        }
        return (ThemeType)(BetterRandom.between(1, 100) > 50 ? 0 : 1);
    }

    void Update()
    {
        // Nothing spawns while the player is dead or gameplay is locked.
        if (!Player.Instance.isAlive || GameplayUI.lockGameplay)
        {
            return;
        }

        // Props are kept 100 units ahead of the player's x; each spawnProp that finds a free prop
        // advances propsLength.
        while (propsLength - Player.Instance.transform.position.x < 100)
        {
            spawnProp(new Vector3(propsLength, 0, 0));
        }

        // Platforms are kept 50 ahead. The color change is checked before each platform, so a new
        // color always begins at a platform boundary.
        while (length - Player.Instance.transform.position.x < 50)
        {
            if (length >= changeColor)
            {
                // Takes the next queued color. When the queue is empty it is refilled with the
                // other three colors in random order, so a color never directly follows itself.
                if (colors.Count > 0)
                {
                    currentColor = colors[0];
                    colors.RemoveAt(0);
                }
                else
                {
                    colors.AddRange(_colors);
                    colors.Remove(currentColor);
                    colors = colors.OrderBy(item => BetterRandom.between(0, 1000)).ToList();

                    currentColor = colors[0];
                    colors.RemoveAt(0);
                }

                Debug.LogError("DIV==");
                // div is activated and moved to the x where the new color starts. changeColor then
                // moves on by the configured distance, giving switches at 100, 200 and 300 with a
                // distance of 100.
                div.SetActiveCustom(true);

                div.transform.position = new Vector3(length, 0, 0);
                changeColor += ConfigManager.config.changeColorDistance;
            }
            spawnPlatform(new Vector3(length, 0, 0), currentColor);
        }

        // After reset(false), only scenery is maintained.
        if (!obstaclesStarted)
        {
            return;
        }

        // The tutorial drives its own single obstacle, and normal waves start when it calls
        // startObstacles.
        if (GameplayUI.isTutorialEnabled)
        {
            HandleTutorial();
        }
        else
        {
            AttempObstacleSpawn();
        }
    }

    void AttempObstacleSpawn()
    {
        // Fills obstacles up to 50 units ahead, taking wave entries front first and generating a
        // non-opening wave when the queue runs out. Each spawn adds minObstacleDistance plus 2
        // plus a speed gap to NextObstaclePosition, which is what lets the loop end.
        while (NextObstaclePosition - Player.Instance.transform.position.x < 50)
        {
            if (wave.Count > 0)
            {
                spawn(wave[0]);
                wave.RemoveAt(0);
            }
            else
            {
                generateWave(false);
            }
        }
    }

    void HandleTutorial()
    {
        Player player = Player.Instance;

        // One check per frame: step 0 waits for a touch, steps 1 and 2 are timed pauses, and step
        // 3 waits for the player to pass the tutorial obstacle.
        switch (tutorialStep)
        {
            case 0:
                if (player.getTouch())
                {
                    // The first touch unlocks movement and starts a 1.6 second wait before the
                    // second prompt.
                    player.lockMovement = false;
                    tutorialStep = 1;
                    tutorialTimer = 1.6f;

                    LogFlurry.tutorial_tap_and_hold(TutorialStepState.Complete);
                    LogFlurry.tutorial_release_tap(TutorialStepState.Start);
                }
                break;
            case 1:
                if (tutorialTimer > 0)
                {
                    tutorialTimer -= Time.deltaTime;
                }
                else
                {
                    // The second prompt stays open for 3 seconds.
                    tutorialStep = 2;
                    GameplayUI.Instance.openStep02();
                    tutorialTimer = 3;
                }
                break;
            case 2:
                if (tutorialTimer > 0)
                {
                    tutorialTimer -= Time.deltaTime;
                }
                else
                {
                    tutorialStep = 3;
                    GameplayUI.Instance.closeStep02();

                    LogFlurry.tutorial_release_tap(TutorialStepState.Complete);
                    LogFlurry.tutorial_pass_first_obsticle(TutorialStepState.Start);

                    // One vertical saw is placed 24 units ahead. tutorialDistance keeps that x
                    // because spawn moves NextObstaclePosition further on.
                    NextObstaclePosition = player.transform.position.x + 24f;
                    tutorialDistance = NextObstaclePosition;

                    spawn(ObstacleType.VerticalSaw);
                }
                break;
            case 3:
                // Reaching the saw's x ends the tutorial. startObstacles restarts spacing from the
                // player's current x, and clearing isTutorialEnabled sends later frames to
                // AttempObstacleSpawn.
                if (player.transform.position.x >= tutorialDistance)
                {
                    GameplayUI.Instance.closeTutorial();
                    tutorialStep = 4;
                    startObstacles();
                    GameplayUI.isTutorialEnabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// Parameterless entry point for a full restart with obstacles.
    /// </summary>
    public void reset()
    {
        reset(true);
    }

    public void reset(bool withObstacles)
    {
        // Items are despawned first, then despawnAll clears the current theme's row. This has to
        // happen before themeType is reassigned below, because despawnAll only touches the row of
        // the theme in force.
        PoolBoss.DespawnAllPrefabsInCategory(StringHelper.items);
        despawnAll();

       
        // The first reset with obstacles keeps the existing theme. Otherwise the tutorial always
        // uses getThemeForRun, then themeModifier is used if set, and getThemeForRun is the
        // fallback.
        if (firstThemeLoad && withObstacles)
        {
            firstThemeLoad = false;
        }
        else if (GameplayUI.isTutorialEnabled)
        {
            themeType = getThemeForRun();
        }
        else if (themeModifier != ThemeType.None)
        {
            themeType = themeModifier;
        }
        else
        {
            themeType = getThemeForRun();
        }

        // Only the div child whose sibling index equals the theme's integer value is shown.
        foreach (Transform child in div.transform)
        {
            if (child.GetSiblingIndex() != (int)themeType)
            {
                child.gameObject.SetActiveCustom(false);
            }
            else
            {
                child.gameObject.SetActiveCustom(true);
            }
        }

        // Props are laid from x -15 until propsLength reaches 100; the first call sits outside the
        // loop, so at least one prop is placed.
        propsLength = -15;
        spawnProp(new Vector3(propsLength, 0, 0));
        while (propsLength < 100)
        {
            spawnProp(new Vector3(propsLength, 0, 0));
        }

        // The color queue restarts as the other three colors, shuffled by random sort keys.
        colors.Clear();
        colors.AddRange(_colors);
        colors.Remove(currentColor);
        colors = colors.OrderBy(item => BetterRandom.between(0, 1000)).ToList();

        // Platforms are laid from x -15 to at least 50 in the current color, and the first switch
        // comes once length reaches changeColorDistance.
        length = -15;
        changeColor = ConfigManager.config.changeColorDistance;
        spawnPlatform(new Vector3(length, 0, 0), currentColor);
        while (length < 50)
        {
            spawnPlatform(new Vector3(length, 0, 0), currentColor);
        }

        obstaclesStarted = withObstacles;

        if (!withObstacles)
        {
            return;
        }

        // Builds the obstacle pools on first use; later calls only make sure the particle manager
        // exists.
        setupObstacles();

        // With the tutorial on, waves wait, and HandleTutorial starts again from step 0.
        if (!GameplayUI.isTutorialEnabled)
        {
            startObstacles();
        }
        else
        {
            tutorialStep = 0;
            tutorialTimer = 0;
        }
    }

    public void revive()
    {
        // Unlike reset, this leaves platforms, props, theme and color as they are; only items and
        // obstacles are cleared, and spacing restarts from the player.
        PoolBoss.DespawnAllPrefabsInCategory(StringHelper.items);

        despawnObstacles();

        // First coin marker: a random coinDistance ahead when minDistanceFirstCoin is below
        // maxDistanceLastCoin, otherwise exactly minDistanceFirstCoin ahead.
        if (ConfigManager.config.minDistanceFirstCoin < ConfigManager.config.maxDistanceLastCoin)
        {
            coinLength = Player.Instance.transform.position.x + coinDistance;
        }
        else
        {
            coinLength = Player.Instance.transform.position.x + ConfigManager.config.minDistanceFirstCoin;
        }
        modLength = Player.Instance.transform.position.x + modifierDistance;
        NextObstaclePosition = Player.Instance.transform.position.x + ConfigManager.config.minObstacleDistance;

        // A slicer is placed first; spawn attaches a coin to any slicer whenever the modifier
        // branch does not run.
        spawn(ObstacleType.Slicer);

        // Pre-filling runs while NextObstaclePosition is below x 50. Later obstacles come from
        // AttempObstacleSpawn, which measures from the player.
        wave.Clear();
        while (NextObstaclePosition < 50)
        {
            if (wave.Count > 0)
            {
                spawn(wave[0]);
                wave.RemoveAt(0);
            }
            else
            {
                generateWave(false);
            }
        }
    }

    public void startObstacles()
    {
        // Same coin, modifier and obstacle starting markers as revive.
        if (ConfigManager.config.minDistanceFirstCoin < ConfigManager.config.maxDistanceLastCoin)
        {
            coinLength = Player.Instance.transform.position.x + coinDistance;
        }
        else
        {
            coinLength = Player.Instance.transform.position.x + ConfigManager.config.minDistanceFirstCoin;
        }
        modLength = Player.Instance.transform.position.x + modifierDistance;
        NextObstaclePosition = Player.Instance.transform.position.x + ConfigManager.config.minObstacleDistance;
        wave.Clear();

        // Uses generateWave(true), the scripted opening sequence; Update continues once this loop
        // ends.
        while (NextObstaclePosition < 50)
        {
            if (wave.Count > 0)
            {
                spawn(wave[0]);
                wave.RemoveAt(0);
            }
            else
            {
                generateWave(true);
            }
        }
    }

    void processDebugOptions()
    {
        // Debug option chosen in the Inspector; values without a case do nothing.
        switch (debugOptions)
        {
            case DebugItemOptions.ResetRateUs:
                GameplayUI.showRateUs = true;
                GameplayUI.rateUsCount = 12;
                GameplayUI.rateUsSessionCount = 0;
                break;
            case DebugItemOptions.ResetBestScore:
                Player.Instance.bestScore = 0;
                Player.Instance.bestScorePosition = 0;
                Player.Instance.dayBestScore = 0;
                break;
            case DebugItemOptions.LockAll:
                ItemManager.lockAllSkins();
                ItemManager.lockGameModes();
                break;
            case DebugItemOptions.LockAllSkins:
                ItemManager.lockAllSkins();
                break;
            case DebugItemOptions.LockGameModes:
                ItemManager.lockGameModes();
                break;
            case DebugItemOptions.UnlockAll:
                ItemManager.unlockAllSkins();
                ItemManager.unlockGameModes();
                break;
            case DebugItemOptions.UnlockGameModes:
                ItemManager.unlockGameModes();
                break;
            case DebugItemOptions.UnlockSkins:
                ItemManager.unlockAllSkins();
                break;
            case DebugItemOptions.ResetCoins:
                // ResetCoins sets the balance to 100, not to zero.
                Player.coins = 100;
                break;
            case DebugItemOptions.Give1000Coins:
                Player.coins = Player.coins + 1000;
                break;
            case DebugItemOptions.Give5000Coins:
                Player.coins = Player.coins + 5000;
                break;
            case DebugItemOptions.ResetPlayerPrefs:
                PlayerPrefs.DeleteAll();
                break;
        }
    }

    /// <summary>
    /// Places one obstacle at NextObstaclePosition, then may attach a power-up or coin to it, then
    /// may chain follow-up obstacles by calling itself.
    /// </summary>
    void spawn(ObstacleType type)
    {
        //PHASE 1
        float mod = LengthMod = Player.Instance.UseCheatMod ? UnityEngine.Random.Range(2.5f, 5.5f) : 0f;

        // obstacleStart keeps the obstacle's start, offset included, because spawnObstacle moves
        // NextObstaclePosition forward. The follow-up Hammer or Dicer is placed from obstacleStart
        // plus obstacle.length plus a gap of 18 or 22.
        NextObstaclePosition += mod;
        float obstacleStart = NextObstaclePosition;

        // With NextObstaclePosition at 100 and mod 3, the obstacle goes to 103 and spawnObstacle
        // advances from there. The subtraction at the end removes the 3 again, so the next
        // obstacle is spaced as if from 100.
        ObstacleParent obstacle = spawnObstacle(new Vector3(obstacleStart, 0, 0), type);

        if (obstacle != null)
        {
            // The obstacle is activated before any item is attached to it.
            obstacle.activate();

            //PHASE 2
            if (!GameplayUI.isTutorialEnabled)
            {
                //OPTION
                if (modLength - Player.Instance.transform.position.x < 50)
                {
                    // The power-up branch runs when modLength is within 50 of the player. The coin
                    // branch is tried only otherwise, so one obstacle gets at most one item.
                    ItemType modifierType = ItemType.None;

                    if (modifierTest != ItemType.None && modifierTest != ItemType.Coin && modifierTest != ItemType.CoinSpecial)
                    {
                        modifierType = modifierTest;
                    }
                    else
                    {
                        // The modifier list is shuffled by random keys. Entries that clash with
                        // the player's state are then dropped: fridge and size items while a
                        // fridge or scale effect runs, and bun and fridge while armor is on.
                        var canUseList = Item.modifierList
                            .OrderBy(item => BetterRandom.between(0, 100)).ToList();

                        if (Player.Instance.isFridgeActive || Player.Instance.isScaleActive)
                        {
                            canUseList.Remove(ItemType.Fridge);
                            canUseList.Remove(ItemType.Shrink);
                            canUseList.Remove(ItemType.Enlarge);
                        }

                        if (Player.Instance.hasArmor)
                        {
                            canUseList.Remove(ItemType.Bun);
                            canUseList.Remove(ItemType.Fridge);
                        }

                        if (canUseList.Count > 0)
                        {
                            // The first entry wins, but a bun is swapped for the next entry about
                            // 80 percent of the time, which makes buns rarer than the other
                            // modifiers.
                            modifierType = canUseList[0];

                            if (modifierType == ItemType.Bun && canUseList.Count > 1)
                            {
                                if (BetterRandom.between(0, 100) < 80)
                                {
                                    modifierType = canUseList[1];
                                }
                            }
                        }
                    }

                    if (modifierType != ItemType.None)
                    {
                        // From score 250 a chosen bun is skipped, but modLength still advances, so
                        // the next try comes one modifierDistance later.
                        if (modifierType == ItemType.Bun && Player.Instance.score >= 250)
                        {
                            modLength += modifierDistance;
                        }
                        else
                        {
                            // Height is drawn in tenths: itemMinHeight 1.2 and itemMaxHeight 3.5
                            // give between(12, 35), and a roll of 20 gives 2.0.
                            int modifierMin = (int)(Player.Instance.character.itemMinHeight * 10);
                            int modifierMax = (int)(Player.Instance.character.itemMaxHeight * 10);

                            float modifierHeight = BetterRandom.between(modifierMin, modifierMax) * 0.1f;

                            float modifierLength = obstacle.spawnPowerUp(itemPrefabs[(int)modifierType], modifierHeight);

                            // modLength advances only when spawnPowerUp reports a positive length,
                            // so a failed placement is retried on the next obstacle.
                            if (modifierLength > 0)
                            {
                                modLength += modifierDistance;
                            }
                        }
                    }
                }
                //COIN OR MODIFIERS
                else if (coinLength - Player.Instance.transform.position.x < 50 || obstacle.type == ObstacleType.Slicer)
                {
                    // Reached when coinLength is within 50 of the player, or the obstacle is a
                    // slicer.
                    ItemType coinType;
                    if (modifierTest == ItemType.Coin || modifierTest == ItemType.CoinSpecial)
                    {
                        coinType = modifierTest;
                    }
                    else
                    {
                        // Without a test override, the prefab index is 1 about one time in five
                        // and 0 otherwise.
                        coinType = (ItemType)(BetterRandom.between(0, 100) > 80 ? 1 : 0);
                    }

                    int coinMin = (int)(Player.Instance.character.itemMinHeight * 10);
                    int coinMax = (int)(Player.Instance.character.itemMaxHeight * 10);

                    float coinHeight = BetterRandom.between(coinMin, coinMax) * 0.1f;
                    // A CoinSpecial always sits at the character's top item height.
                    if (coinType == ItemType.CoinSpecial)
                    {
                        coinHeight = Player.Instance.character.itemMaxHeight;
                    }

                    // This local coinLength holds spawnCoin's result. The field this.coinLength is
                    // the marker, advanced by a fresh coinDistance only when placement succeeded.
                    float coinLength = obstacle.spawnCoin(itemPrefabs[(int)coinType], coinHeight);

                    if (coinLength > 0)
                    {
                        this.coinLength += coinDistance;
                    }
                }
            }
            else // THis is for the INTO
            {
                // During the tutorial every obstacle gets itemPrefabs[0] at the top height, and
                // the markers are left alone.
                obstacle.spawnCoin(itemPrefabs[0], Player.Instance.character.itemMaxHeight);
            }
        }

        // Follow-ups happen only past x 420. After a double or triple burner or guillotine there
        // is about a 30 percent chance of a hammer 18 units past its end. Otherwise a second roll
        // of about 30 percent adds a dicer 22 units past its end, roughly 21 percent overall.
        if (obstacle != null && Player.Instance.transform.position.x > 420)
        {
            if (type == ObstacleType.DoubleBurner || type == ObstacleType.DoubleGuillotine || type == ObstacleType.TripleBurner || type == ObstacleType.TripleGuillotine)
            {
                if (BetterRandom.between(0, 100) < 30)
                {
                    // This branch only runs after one of the double or triple types has been
                    // spawned.
                    NextObstaclePosition = obstacleStart + obstacle.length + 18;

                    // The nested spawn applies its own offset and item logic, and in the Garden
                    // theme spawnObstacle replaces the hammer with a random type.
                    spawn(ObstacleType.Hammer);
                }
                else if (BetterRandom.between(0, 100) < 30)
                {
                    NextObstaclePosition = obstacleStart + obstacle.length + 22f;

                    spawn(ObstacleType.Dicer);
                }
            }
        }

        // From score 60, each rotating knives has about a 60 percent chance to add another, and
        // this can chain; at 60 percent per step the expected number of extras is 1.5.
        if (Player.Instance.score >= 60 && type == ObstacleType.RotatingKnives)
        {
            if (BetterRandom.between(0, 100) < 60)
            {
                spawn(ObstacleType.RotatingKnives);
            }
        }

        // Removes this call's offset; nested calls have already removed theirs.
        NextObstaclePosition -= mod;
    }

    /// <summary>
    /// Rebuilds the wave queue from scratch.
    /// </summary>
    void generateWave(bool isFirstWave)
    {
        wave.Clear();

        var obstacleType = ObstacleType.None;

        // The test override takes priority over every other rule.
        if (obstacleTest != ObstacleType.None)
        {
            obstacleType = obstacleTest;
        }

        if (obstacleType == ObstacleType.None)
        {
            // The opening wave has three scripted parts. The first is one of five groups of 3 or 4
            // obstacles, the second one of five groups of 4, and the last a double burner or
            // double guillotine, giving 8 or 9 entries.
            if (isFirstWave)
            {
                int random = BetterRandom.between(0, 100);

                if (random < 20)
                {
                    wave.Add(ObstacleType.Slicer);
                    wave.Add(ObstacleType.Hammer);
                    wave.Add(ObstacleType.Guillotine);
                }
                else if (random < 40)
                {
                    wave.Add(ObstacleType.Guillotine);
                    wave.Add(ObstacleType.Burner);
                    wave.Add(ObstacleType.Slicer);
                    wave.Add(ObstacleType.Hammer);
                }
                else if (random < 60)
                {
                    wave.Add(ObstacleType.Guillotine);
                    wave.Add(ObstacleType.Slicer);
                    wave.Add(ObstacleType.Hammer);
                }
                else if (random < 80)
                {
                    wave.Add(ObstacleType.Burner);
                    wave.Add(ObstacleType.Guillotine);
                    wave.Add(ObstacleType.VerticalSaw);
                    wave.Add(ObstacleType.Slicer);
                }
                else
                {
                    wave.Add(ObstacleType.Slicer);
                    wave.Add(ObstacleType.Dicer);
                    wave.Add(ObstacleType.VerticalSaw);
                }

                random = BetterRandom.between(0, 100);

                if (random < 20)
                {
                    wave.Add(ObstacleType.Hammer);
                    wave.Add(ObstacleType.Dicer);
                    wave.Add(ObstacleType.DoubleVerticalSaw);
                    wave.Add(ObstacleType.Burner);
                }
                else if (random < 40)
                {
                    wave.Add(ObstacleType.Burner);
                    wave.Add(ObstacleType.VerticalSaw);
                    wave.Add(ObstacleType.Dicer);
                    wave.Add(ObstacleType.Slicer);
                }
                else if (random < 60)
                {
                    wave.Add(ObstacleType.Dicer);
                    wave.Add(ObstacleType.RotatingKnives);
                    wave.Add(ObstacleType.Burner);
                    wave.Add(ObstacleType.DoubleVerticalSaw);

                }
                else if (random < 80)
                {
                    wave.Add(ObstacleType.Hammer);
                    wave.Add(ObstacleType.Burner);
                    wave.Add(ObstacleType.RotatingKnives);
                    wave.Add(ObstacleType.Guillotine);
                }
                else
                {
                    wave.Add(ObstacleType.Guillotine);
                    wave.Add(ObstacleType.RotatingKnives);
                    wave.Add(ObstacleType.Slicer);
                    wave.Add(ObstacleType.VerticalSaw);
                }

                random = BetterRandom.between(0, 100);

                if (random < 50)
                {
                    wave.Add(ObstacleType.DoubleBurner);
                }
                else
                {
                    wave.Add(ObstacleType.DoubleGuillotine);
                }
            }
            else if (Player.Instance.berserkTimer < 15)
            {
                // While berserkTimer is below 15, a wave is five obstacles, each drawn from a
                // difficulty class picked for the current score.
                for (int i = 0; i < 5; i++)
                {
                    int class_id = GenerateDifficulty();
                    wave.Add(getRandomObstacleType(class_id));
                }
            }
            else
            {
                // When berserkTimer is 15 or more, a fixed sequence of five obstacles is used
                // instead.
                wave.Add(ObstacleType.InvertedVerticalSaw);
                wave.Add(ObstacleType.Burner);
                wave.Add(ObstacleType.Dicer);
                wave.Add(ObstacleType.Hammer);
                wave.Add(ObstacleType.TripleGuillotine);
            }
        }
        else
        {
            wave.Add(obstacleTest);
        }
    }

    int GenerateDifficulty()
    {
        // Rolls 0 to 99, since Random.Range with ints excludes the upper bound. The roll is
        // matched against the class priority list chosen for the rounded score.
        int rand = UnityEngine.Random.Range(0, 100);

        int _score = Mathf.RoundToInt(Player.Instance.score);

        ObstacleClassPriority classPriority = ObstacleClassData.Instance.FindPriorityList(_score);
        return classPriority.FindClassId(rand);
    }

    ObstacleType getRandomObstacleType(int class_id)
    {
        // A generic Sink result is replaced by a concrete sink type, so spawnObstacle has a pool
        // to take it from.
        var obstacle = ObstacleClassData.Instance.GetClass(class_id).GetRandom();

        if (obstacle == ObstacleType.Sink)
        {
            obstacle = GenerateObstacleList.RandomSink();
        }

        return obstacle;
    }

    void setupObstacles()
    {
        setupObstacleLogIndex++;

        // If no particle manager exists yet, one is created from managerPrefab and kept across
        // scene loads. This check runs on every call, before the early return.
        if (ParticleManager.Instance == null)
        {
            DontDestroyOnLoad(Instantiate(managerPrefab, Vector3.zero, Quaternion.identity));
        }

        // The pools are built once; later calls stop here.
        if (obstacleLoaded)
        {
            return;
        }

        obstacleLoaded = true;

        guillotinePool = generateObstacleParents(guillotinePrefab);

        doubleGuillotinePool = generateObstacleParents(doubleGuillotinePrefab);

        tripleGuillotinePool = generateObstacleParents(tripleGuillotinePrefab);

        // Slicer, hook, cat and sink instances keep the prefab's own position and rotation
        // (reset_transform false); the other pools start at the origin with no rotation.
        slicerPool = generateObstacleParents(slicerPrefab, false);

        verticalSawPool = generateObstacleParents(verticalSawPrefab);

        invertedVerticalSawPool = generateObstacleParents(invertedVerticalSawPrefab);

        dicerPool = generateObstacleParents(dicerPrefab);

        doubleVerticalSawPool = generateObstacleParents(doubleVerticalSawPrefab);

        invertedDoubleVerticalSawPool = generateObstacleParents(invertedDoubleVerticalSawPrefab);

        burnerPool = generateObstacleParents(burnerPrefab);

        doubleBurnerPool = generateObstacleParents(doubleBurnerPrefab);

        tripleBurnerPool = generateObstacleParents(tripleBurnerPrefab);

        hammerPool = generateObstacleParents(hammerPrefab);

        rotatingKnivesPool = generateObstacleParents(rotatingKnivesPrefab);

        hookPool = generateObstacleParents(hookPrefab, false);

        catPool = generateObstacleParents(catPrefab, false);

        sink3Pool = generateObstacleParents(sink3Prefab, false);

        sink4Pool = generateObstacleParents(sink4Prefab, false);

        sink5Pool = generateObstacleParents(sink5Prefab, false);

        sink6Pool = generateObstacleParents(sink6Prefab, false);
    }

    /// <summary>
    /// Builds two rows of three instances, with row i taken from prefab[i]; each instance is
    /// parented here and stays inactive until spawned.
    /// </summary>
    private ObstacleParent[][] generateObstacleParents(GameObject[] prefab, bool reset_transform = true)
    {
        ObstacleParent[][] pool = new ObstacleParent[][] { new ObstacleParent[3], new ObstacleParent[3] };

        for (int i = 0; i < pool.Length; i++)
        {
            for (int j = 0; j < pool[i].Length; j++)
            {
                GameObject gameObject = reset_transform ? Instantiate(prefab[i], Vector3.zero, Quaternion.identity) : Instantiate(prefab[i]);
                // Names follow prefab name, slot and theme name, such as "<prefab>_2_<theme>".
                gameObject.name = prefab[i].name + "_" + j + "_" + ((ThemeType)i).ToString();
                gameObject.transform.parent = transform;

                gameObject.SetActiveCustom(false);
                pool[i][j] = gameObject.GetComponent<ObstacleParent>();
            }
        }

        return pool;
    }

    void despawnAll()
    {
        // Deactivates every prop and platform in the current theme's row only; rows of other
        // themes are not touched.
        int index = (int)themeType;

        for (int i = 0; i < propsPool[index].Length; i++)
        {
            propsPool[index][i].gameObject.SetActiveCustom(false);
        }

        for (int i = 0; i < bluePool[index].Length; i++)
        {
            bluePool[index][i].gameObject.SetActiveCustom(false);
        }

        for (int i = 0; i < brownPool[index].Length; i++)
        {
            brownPool[index][i].gameObject.SetActiveCustom(false);
        }

        for (int i = 0; i < pinkPool[index].Length; i++)
        {
            pinkPool[index][i].gameObject.SetActiveCustom(false);
        }

        for (int i = 0; i < purplePool[index].Length; i++)
        {
            purplePool[index][i].gameObject.SetActiveCustom(false);
        }

        despawnObstacles();
    }

    void despawnObstacles()
    {
        // Nothing to clear before setupObstacles has built the pools.
        if (!obstacleLoaded)
        {
            return;
        }

        int index = (int)themeType;

        // Each of the twenty obstacle pools built in setupObstacles has its current-theme row
        // passed to Perform.
        guillotinePool[index].Perform();

        doubleGuillotinePool[index].Perform();

        tripleGuillotinePool[index].Perform();

        slicerPool[index].Perform();

        verticalSawPool[index].Perform();

        invertedVerticalSawPool[index].Perform();

        dicerPool[index].Perform();

        doubleVerticalSawPool[index].Perform();

        invertedDoubleVerticalSawPool[index].Perform();

        burnerPool[index].Perform();

        doubleBurnerPool[index].Perform();

        tripleBurnerPool[index].Perform();

        hammerPool[index].Perform();

        rotatingKnivesPool[index].Perform();

        hookPool[index].Perform();

        catPool[index].Perform();

        sink3Pool[index].Perform();

        sink4Pool[index].Perform();

        sink5Pool[index].Perform();

        sink6Pool[index].Perform();
    }

    void spawnPlatform(Vector3 position, BackgroundColor color)
    {
        // Takes the first inactive platform of the color in the current theme row, places it and
        // moves length past it. If every platform of that color is active, or the color matches no
        // case, nothing is placed and length stays the same.
        int index = (int)themeType;

        switch (color)
        {
            case BackgroundColor.Blue:
                for (int i = 0; i < bluePool[index].Length; i++)
                {
                    if (bluePool[index][i].gameObject.activeInHierarchy == false)
                    {
                        bluePool[index][i].gameObject.SetActiveCustom(true);
                        bluePool[index][i].transform.position = position;
                        length += bluePool[index][i].length;
                        break;
                    }
                }
                break;
            case BackgroundColor.Brown:
                for (int i = 0; i < brownPool[index].Length; i++)
                {
                    if (brownPool[index][i].gameObject.activeInHierarchy == false)
                    {
                        brownPool[index][i].gameObject.SetActiveCustom(true);
                        brownPool[index][i].transform.position = position;
                        length += brownPool[index][i].length;
                        break;
                    }
                }
                break;
            case BackgroundColor.Pink:
                for (int i = 0; i < pinkPool[index].Length; i++)
                {
                    if (pinkPool[index][i].gameObject.activeInHierarchy == false)
                    {
                        pinkPool[index][i].gameObject.SetActiveCustom(true);
                        pinkPool[index][i].transform.position = position;
                        length += pinkPool[index][i].length;
                        break;
                    }
                }
                break;
            case BackgroundColor.Purple:
                for (int i = 0; i < purplePool[index].Length; i++)
                {
                    if (purplePool[index][i].gameObject.activeInHierarchy == false)
                    {
                        purplePool[index][i].gameObject.SetActiveCustom(true);
                        purplePool[index][i].transform.position = position;
                        length += purplePool[index][i].length;
                        break;
                    }
                }
                break;
        }
    }

    void spawnProp(Vector3 position)
    {
        // Same first-free rule for props, advancing propsLength.
        int index = (int)themeType;

        for (int i = 0; i < propsPool[index].Length; i++)
        {
            if (propsPool[index][i].gameObject.activeInHierarchy == false)
            {
                propsPool[index][i].gameObject.SetActiveCustom(true);
                propsPool[index][i].transform.position = position;
                propsLength += propsPool[index][i].length;
                break;
            }
        }
    }

    ObstacleParent spawnObstacle(Vector3 position, ObstacleType type)
    {
        ObstacleParent obstacle = null;

        // While a scale effect is active, a slicer becomes a vertical saw about half the time.
        if (Player.Instance.isScaleActive && type == ObstacleType.Slicer)
        {
            int rand = BetterRandom.between(0, 100);
            type = (rand < 50 ? ObstacleType.Slicer : ObstacleType.VerticalSaw);
        }

        int index = (int)themeType;

        switch (type)
        {
            case ObstacleType.Sink3:
                // The third argument matches the reset_transform flag each pool was built with.
                obstacle = GetRandomFromPool.Perform(sink3Pool[index], position, false);
                break;
            case ObstacleType.Sink4:
                obstacle = GetRandomFromPool.Perform(sink4Pool[index], position, false);
                break;
            case ObstacleType.Sink5:
                obstacle = GetRandomFromPool.Perform(sink5Pool[index], position, false);
                break;
            case ObstacleType.Sink6:
                obstacle = GetRandomFromPool.Perform(sink6Pool[index], position, false);
                break;
            case ObstacleType.Cat:
                obstacle = GetRandomFromPool.Perform(catPool[index], position, false);
                break;
            case ObstacleType.Hook:
                obstacle = GetRandomFromPool.Perform(hookPool[index], position, false);
                break;
            case ObstacleType.Guillotine:
                obstacle = GetRandomFromPool.Perform(guillotinePool[index], position, true);
                break;
            case ObstacleType.DoubleGuillotine:
                obstacle = GetRandomFromPool.Perform(doubleGuillotinePool[index], position, true);
                break;
            case ObstacleType.TripleGuillotine:
                obstacle = GetRandomFromPool.Perform(tripleGuillotinePool[index], position, true);
                break;
            case ObstacleType.Slicer:
                obstacle = GetRandomFromPool.Perform(slicerPool[index], position, false);
                break;
            case ObstacleType.VerticalSaw:
                obstacle = GetRandomFromPool.Perform(verticalSawPool[index], position, true);
                break;
            case ObstacleType.InvertedVerticalSaw:
                obstacle = GetRandomFromPool.Perform(invertedVerticalSawPool[index], position, true);
                break;
            case ObstacleType.Dicer:
                obstacle = GetRandomFromPool.Perform(dicerPool[index], position, true);
                break;
            case ObstacleType.DoubleVerticalSaw:
                obstacle = GetRandomFromPool.Perform(doubleVerticalSawPool[index], position, true);
                break;
            case ObstacleType.InvertedDoubleVerticalSaw:
                obstacle = GetRandomFromPool.Perform(invertedDoubleVerticalSawPool[index], position, true);
                break;
            case ObstacleType.Burner:
                obstacle = GetRandomFromPool.Perform(burnerPool[index], position, true);
                break;
            case ObstacleType.DoubleBurner:
                obstacle = GetRandomFromPool.Perform(doubleBurnerPool[index], position, true);
                break;
            case ObstacleType.TripleBurner:
                obstacle = GetRandomFromPool.Perform(tripleBurnerPool[index], position, true);
                break;
            case ObstacleType.Hammer:
                if(themeType == ThemeType.Garden)
                {
                    // In the Garden theme the hammer pool is never used; a random type based on
                    // difficulty is placed instead. Returning here leaves the gap update to the
                    // nested call, so the gap is applied once.
                    return spawnObstacle(position, getRandomObstacleType(GenerateDifficulty()));
                }
                obstacle = GetRandomFromPool.Perform(hammerPool[index], position, true);
                break;
            case ObstacleType.RotatingKnives:
                obstacle = GetRandomFromPool.Perform(rotatingKnivesPool[index], position, true);
                break;
        }

        // Gap is minObstacleDistance plus 2, plus the speed ratio times the max-min difference
        // once the player is at 15 percent or more of top speed. With min 10, max 20 and speed 6
        // of 8, add is 7.5 and the gap is 19.5; at 1 of 8 the ratio is under 0.15 and the gap is
        // 12.
        float minDistance = ConfigManager.config.minObstacleDistance;
        float maxDistance = ConfigManager.config.maxObstacleDistance;

        float distanceDifference = maxDistance - minDistance;

        float playerMaxSpeed = Player.Instance.WalkSpeedMax;
        float playerCurrentSpeed = Player.Instance.WalkSpeedCurrent;

        float playerRelativeSpeed = playerCurrentSpeed / playerMaxSpeed;

        float add = AddOn = playerRelativeSpeed < 0.15f ? 0f : playerRelativeSpeed * distanceDifference;

        // The gap is added even when no obstacle was found, so an unmatched type still leaves
        // empty space.
        NextObstaclePosition = NextObstaclePosition + minDistance + add + 2;

        if (obstacle != null)
        {
            // The obstacle's length is added so the next start is measured from this obstacle's
            // end.
            NextObstaclePosition += obstacle.length;
        }

        return obstacle;
    }
}
