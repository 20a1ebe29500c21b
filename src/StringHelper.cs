/*
 * Holds string keys, animator parameter names, resource path pieces and format masks, plus lookups
 * that turn SausageType, SkinType and AchievementType values into keys, names, prices and paths.
 * Sausage lookups delegate to SausageData.Instance and achievement skin lists to
 * SkinData.Instance. Achievement strings come from fixed arrays indexed by enum value, so each
 * array's order must follow its enum.
 */
using Assets.Project.Scripts.Data;
using SausageRun;
using SausageRun.Data;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Strings helper.
/// </summary>
public static class StringHelper 
{
	public const string unseenAchievementSkinAvailable = "unseenAchievementSkinAvailable";
	public const string deathCount = "deathCount";
	public const string totalObstaclesPassed = "totalObstaclesPassed";
	public const string totalRevivals = "totalRevivals";
	public const string lastLogDate = "lastLogDate";
	public const string achievementSkinUnlockedNow = "skinUnlocked";
	public const string goldenSkinsOffered = "goldenSkinsOffered";
	public const string lastScore = "lastScore";

    public const string iap_golden_skins = "golden_skins";

	/// <summary>
	/// All three sausage lookups go through SausageData.Instance.GetInfo for the type.
	/// </summary>
	public static string GetSausageKey(SausageType type)
	{
		return SausageData.Instance.GetInfo(type).GenerateKey();
	}

	public static string GetSausageName(SausageType type)
	{
		return SausageData.Instance.GetInfo(type).DisplayName.GetCurrent();
    }

    public static int GetSausagePrice(SausageType type)
    {
        return SausageData.Instance.GetInfo(type).Cost;
    }

	/// <summary>
	/// Example: PotatoHead gives skin_potato and Business gives skin_business.
	/// </summary>
	public static string GetSkinKey(SkinType type)
	{
		var keyPrefix = GetSkinKeyPrefix(type);
		return string.Format("skin_{0}", keyPrefix);
	}

	/// <summary>
	/// Only PotatoHead is renamed for keys; every other skin uses its enum name in lower case.
	/// </summary>
	static string GetSkinKeyPrefix(SkinType type)
	{
		switch (type)
		{
			case SkinType.PotatoHead:
				return "potato";
			default:
				return type.ToString().ToLower();
		}
	}

	/// <summary>
	/// Keeps SkinList order and returns a new list on each call, empty when no skin is achievement
	/// based.
	/// </summary>
	public static List<SkinPrice> GetAchievementSkins()
	{
		var list = new List<SkinPrice>();
		var achievSkins = SkinData.Instance.SkinList.Where(element => element.IsAchievementBased);
		foreach (var skin in achievSkins)
		{
			list.Add(SkinPrice.New(skin.Type, skin.SkinPrice));
		}
		return list;
	}

	//Basic
	//BusinessMan
	//Potato
	public static string GetSkinResourceFolder(SkinType type, string size, string part)
	{
		var folder = GetSkinFolderName(type);
		// Folder name and size appear twice: Business, size L and part _Legs give
		// Skins/BusinessMan_L/BusinessMan_L_Legs.
		return string.Format("Skins/{0}_{1}/{0}_{1}{2}", folder, size, part);
	}

	/// <summary>
	/// Only Default, Business and PotatoHead are renamed; every other skin uses its enum name as
	/// written.
	/// </summary>
	static string GetSkinFolderName(SkinType type)
	{
		switch (type)
		{
			case SkinType.Default:
				return "Basic";
			case SkinType.Business:
				return "BusinessMan";
			case SkinType.PotatoHead:
				return "Potato";
			default:
				return type.ToString();
		}
	}

    public static string GetAchievementKey(AchievementType type)
	{
		// Same index rule as GetAchievementResultKey: enum value 1 reads element 0.
		return achievementKeys[GetAchievementIndex(type)];
    }

	/// <summary>
	/// 19 entries in AchievementType order starting at value 1; must stay aligned with
	/// achievementResultKeys.
	/// </summary>
	private static readonly string[] achievementKeys = new string[]
	{
		"YOUR_ACHIEVEMENT_ID_SAUSAGE_PARTY",
		"YOUR_ACHIEVEMENT_ID_WALKING_DEAD",
		"YOUR_ACHIEVEMENT_ID_RETURN_OF_INVESTMENT",
		"YOUR_ACHIEVEMENT_ID_SHORT_RUN",
		"YOUR_ACHIEVEMENT_ID_LONG_DISTANCE",
		"YOUR_ACHIEVEMENT_ID_COLLECTOR",
		"YOUR_ACHIEVEMENT_ID_GOLD_RUSH",
		"YOUR_ACHIEVEMENT_ID_DIE_HARD",
		"YOUR_ACHIEVEMENT_ID_BARBECUE",
		"YOUR_ACHIEVEMENT_ID_CARDIO",
		"YOUR_ACHIEVEMENT_ID_JOG",
		"YOUR_ACHIEVEMENT_ID_QUICK_RUN",
		"YOUR_ACHIEVEMENT_ID_EXTRA_MILE",
		"YOUR_ACHIEVEMENT_ID_MARATHON",
		"YOUR_ACHIEVEMENT_ID_SURVIVOR",
		"YOUR_ACHIEVEMENT_ID_OVER_ACHIEVER",
		"YOUR_ACHIEVEMENT_ID_SHOPPER",
		"YOUR_ACHIEVEMENT_ID_HOARDER",
		"YOUR_ACHIEVEMENT_ID_BERSERKER"
    };

	/// <summary>
	/// Eight obstacle keys, exposed publicly as an array.
	/// </summary>
	public static readonly string[] achievObstacleKeys = new string[]
	{
		"ACHIEVEMENT_OBSTACLE_GUILLOTINE",
		"ACHIEVEMENT_OBSTACLE_SLICER",
		"ACHIEVEMENT_OBSTACLE_VERTICALSAW",
		"ACHIEVEMENT_OBSTACLE_DICER",
		"ACHIEVEMENT_OBSTACLE_DOUBLEVERTICALSAW",
		"ACHIEVEMENT_OBSTACLE_BURNER",
		"ACHIEVEMENT_OBSTACLE_HAMMER",
		"ACHIEVEMENT_OBSTACLE_ROTATINGKNIVES"
	};

	/// <summary>
	/// 16 entries indexed directly by SkinType value with no offset, unlike the achievement arrays.
	/// </summary>
	private static readonly string[] achievSkinKeys = new string[]
	{
		"ACHIEVEMENT_SKIN_DEFAULT",
		"ACHIEVEMENT_SKIN_NINJA",
		"ACHIEVEMENT_SKIN_FITNESS",
		"ACHIEVEMENT_SKIN_POTATO",
		"ACHIEVEMENT_SKIN_BUSINESS",
		"ACHIEVEMENT_SKIN_BACON",
		"ACHIEVEMENT_SKIN_CARROT",
		"ACHIEVEMENT_SKIN_COWBOY",
		"ACHIEVEMENT_SKIN_KNIGHT",
		"ACHIEVEMENT_SKIN_PLUMBER",
		"ACHIEVEMENT_SKIN_ROBOT",
		"ACHIEVEMENT_SKIN_SKELETON",
		"ACHIEVEMENT_SKIN_ZOMBIE",
		"ACHIEVEMENT_SKIN_CHOCOLATE",
		"ACHIEVEMENT_SKIN_VIKING",
		"ACHIEVEMENT_SKIN_GHOST"
	};

	/// <summary>
	/// Returns 16, so callers can loop over the achievement skin keys without the private array.
	/// </summary>
	public static int AchievSkinKeyCount()
	{
		return achievSkinKeys.Length;
	}

	public static string GetAchievSkinKey(SkinType skin)
	{
		var skinValue = (int)skin;
		// Values 0 to 15 return their key; larger values return null instead of throwing.
		return skinValue > achievSkinKeys.Length - 1 ? null : achievSkinKeys[skinValue];
	}

    public static int GetAchievementIndex(AchievementType type)
    {
        // Shifts by one so value 1 maps to index 0; value 0 yields -1, and values 0 or above 19
        // throw IndexOutOfRangeException in the two key lookups.
        return ((int)type) - 1;   
    }

    public static string GetAchievementResultKey(AchievementType type)
    {
		return achievementResultKeys[GetAchievementIndex(type)];
	}

	/// <summary>
	/// Parallel to achievementKeys: entry i of both belongs to the same achievement.
	/// </summary>
	private static readonly string[] achievementResultKeys = new string[]
	{
		"ACHIEVEMENT_RESULT_SAUSAGE_PARTY",
		"ACHIEVEMENT_RESULT_WALKING_DEAD",
		"ACHIEVEMENT_RESULT_ROI",
		"ACHIEVEMENT_RESULT_SHORT_RUN",
		"ACHIEVEMENT_RESULT_LONG_DISTANCE",
		"ACHIEVEMENT_RESULT_COLLECTOR",
		"ACHIEVEMENT_RESULT_GOLD_RUSH",
		"ACHIEVEMENT_RESULT_DIE_HARD",
		"ACHIEVEMENT_RESULT_BARBECUE",
		"ACHIEVEMENT_RESULT_CARDIO",
		"ACHIEVEMENT_RESULT_JOG",
		"ACHIEVEMENT_RESULT_QUICK_RUN",
		"ACHIEVEMENT_RESULT_EXTRA_MILE",
		"ACHIEVEMENT_RESULT_MARATHON",
		"ACHIEVEMENT_RESULT_SURVIVOR",
		"ACHIEVEMENT_RESULT_OVER_ACHIEVER",
		"ACHIEVEMENT_RESULT_SHOPPER",
		"ACHIEVEMENT_RESULT_HOARDER",
		"ACHIEVEMENT_RESULT_BERSERKER"
    };

    /// <summary>
    /// The plain static strings from here on, unlike the consts above, can be reassigned at run
    /// time.
    /// </summary>
    public static string loginLeaderboards = "loginLeaderboards";

	public static string gameplay = "Gameplay";
    public static string collect = "collect";
    /// <summary>
    /// speed and kill are animator parameter names used by BodyPivot.kill.
    /// </summary>
    public static string speed = "speed";
    public static string kill = "kill";
    public static string reset = "reset";
    public static string play = "play";
	public static string blend = "Blend";
	public static string newBest = "newBest";
	public static string close = "close";
	public static string highlight = "highlight";
	public static string items = "Items";
	public static string splatter = "Splatter";
	public static string particles = "Particles";
    public static string playerDeaths = "PlayerDeaths";

	public static string iap_smallCoinPack = "small_coin_pack";
	public static string iap_bigCoinPack = "big_coin_pack";
	public static string iap_potato = "potato";
	public static string iap_ninja = "ninja";
	public static string iap_robot = "robot";
	public static string iap_knight = "knight";
	public static string iap_carrot = "carrot";
	public static string iap_plumber = "plumber";
	public static string iap_skeleton = "skeleton";
	public static string iap_chocolate = "chocolate";

	public static string item = "Item";
	public static string obstacle = "Obstacle";
	public static string inScene = "inScene";

	public static string fail = "fail";
	public static string retry = "retry";

	public static string lifeTimeCoins = "lifeTimeCoins";
	public static string totalCoins = "totalCoins";
	public static string musicEnabled = "musicEnabled";
	public static string soundEffectsEnabled = "soundEffectsEnabled";
	public static string isVibrateEnabled = "isVibrateEnabled";
    public static string isTutorialEnabled = "isTutorialEnabled";
	public static string bestScore = "bestScore";
	public static string bestScorePosition = "bestScorePosition";
    public static string dayBestScore = "dayBestScore";
    public static string lastBestScore = "lastBestScore";

	public static string freeCoinsCooldown = "freeCoinsCooldown";
	public static string freeCoinsShop = "freeCoinsShop";

	public static string trialCount = "trialCount";
	public static string trialCooldown = "trialCooldown";
	public static string noAds = "noAds";

	public static string showRateUs = "showRateUs";
	public static string rateUsCount = "rateUsCount";

	public static string firstPlay = "firstPlay";

    public static string firstRunCount = "firstRunCount";
    public static string accumulatedTime = "accumulatedTime";

	public static string selectedType = "selectedType";
    public static string selectedSkin = "selectedSkin";
	public static string trialSkin = "trialSkin";
	public static string lastSkin = "lastSkin";
	public static string lastTrialSkin = "lastTrialSkin";

    public static string simple = "{0}";
    /// <summary>
    /// Pads to two digits, so 5 becomes 05.
    /// </summary>
    public static string timer = "{0:00}";
    /// <summary>
    /// Hours, minutes and seconds, each two digits, filled by GenerateTimeMask.
    /// </summary>
    public static string timerMask = "{0:00}:{1:00}:{2:00}";
    /// <summary>
    /// Same three fields as timerMask, wrapped in a rich-text color tag.
    /// </summary>
    public static string freeCoinsMask = "FREE COINS IN <color=#FFF>{0:00}:{1:00}:{2:00}</color>";
    /// <summary>
    /// Rounds to a whole number after a plus sign: 12.6 gives +13.
    /// </summary>
    public static string score = "+{0:0}";

	/// <summary>
	/// Part suffixes that GetSkinResourceFolder appends to resource paths, such as _Hat; _Burned is
	/// instead a shader float that BodyType sets to 0 or 1.
	/// </summary>
	public static string torso = "_Torso";
	public static string hat = "_Hat";
	public static string head = "_Head";
	public static string belt = "_Belt";
	public static string arms = "_Arms";
	public static string legs = "_Legs";
	public static string _burned = "_Burned";

    /// <summary>
    /// trialMask takes the run count; lastTrialLeft is the fixed singular form.
    /// </summary>
    public static string trialMask = "FREE FOR {0} RUNS";
    public static string lastTrialLeft = "FREE FOR 1 RUN";

    /// <summary>
    /// Size letters chosen by sausage type in BodyType.load and placed after the folder name in
    /// skin paths.
    /// </summary>
    public static string small = "S";
	public static string medium = "M";
	public static string large = "L";

    /// <summary>
    /// Arguments are read out of order: Format(fps, 16.66, 60.0) gives 60 fps 16.7 ms.
    /// </summary>
    public static string fps = "{1:0.} fps {0:0.0} ms";

	public static string GenerateTimeMask(TimeSpan deltaTime)
	{
		// Uses TimeSpan.Hours, the hour component only, so whole days drop out: 1 day, 2 h, 3 min,
		// 4 s gives 02:03:04.
		return string.Format(timerMask, deltaTime.Hours, deltaTime.Minutes, deltaTime.Seconds);
	}
}
