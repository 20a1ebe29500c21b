/// <summary>
/// Holds the string identifiers for Google Play Games calls as compile-time constants: one
/// leaderboard and nineteen achievements, the same count as the AchievementType members other than
/// NONE. Because they are const, each value is copied into the calling code when it is compiled, so
/// changing one means rebuilding every assembly that uses it. Nothing here links a constant to an
/// AchievementType value.
/// </summary>
public static class GPGSIds
{

	public const string achievement_gold_rush = "YOUR_ACHIEVEMENT_ID_GOLD_RUSH";
	/// <summary>
	/// The only leaderboard identifier in the class; every other constant names an achievement.
	/// </summary>
	public const string leaderboard_sausage_run = "YOUR_LEADERBOARD_ID_SAUSAGE_RUN";
	public const string achievement_return_on_investment = "YOUR_ACHIEVEMENT_ID_RETURN_ON_INVESTMENT";
	public const string achievement_die_hard = "YOUR_ACHIEVEMENT_ID_DIE_HARD";
	public const string achievement_shopper = "YOUR_ACHIEVEMENT_ID_SHOPPER";
	public const string achievement_the_walking_dead = "YOUR_ACHIEVEMENT_ID_THE_WALKING_DEAD";
	public const string achievement_long_distance = "YOUR_ACHIEVEMENT_ID_LONG_DISTANCE";
	public const string achievement_berserker = "YOUR_ACHIEVEMENT_ID_BERSERKER";
	public const string achievement_marathon = "YOUR_ACHIEVEMENT_ID_MARATHON";
	public const string achievement_overachiever = "YOUR_ACHIEVEMENT_ID_OVERACHIEVER";
	public const string achievement_hoarder = "YOUR_ACHIEVEMENT_ID_HOARDER";
	public const string achievement_barbecue = "YOUR_ACHIEVEMENT_ID_BARBECUE";
	public const string achievement_collector = "YOUR_ACHIEVEMENT_ID_COLLECTOR";
	public const string achievement_short_run = "YOUR_ACHIEVEMENT_ID_SHORT_RUN";
	public const string achievement_sausage_party = "YOUR_ACHIEVEMENT_ID_SAUSAGE_PARTY";
	public const string achievement_jog = "YOUR_ACHIEVEMENT_ID_JOG";
	public const string achievement_quick_run = "YOUR_ACHIEVEMENT_ID_QUICK_RUN";
	public const string achievement_cardio = "YOUR_ACHIEVEMENT_ID_CARDIO";

	public const string achievement_extra_mile = "YOUR_ACHIEVEMENT_ID_EXTRA_MILE";
	public const string achievement_survivor = "YOUR_ACHIEVEMENT_ID_SURVIVOR";

}
