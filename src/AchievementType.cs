/// <summary>
/// Enumerates achievement kinds with fixed integer codes, where NONE is zero and the others run one
/// to nineteen.
/// </summary>
public enum AchievementType
{
	NONE			= 0,
	SAUSAGE_PARTY	= 1,
	WALKING_DEAD	= 2,
	ROI				= 3,
	SHORT_RUN		= 4,
	LONG_DISTANCE	= 5,
	COLLECTOR		= 6,
	GOLD_RUSH		= 7,
	DIE_HARD		= 8,
	BARBECUE		= 9,
	CARDIO			= 10,
	JOG				= 11,
	QUICK_RUN		= 12,
	EXTRA_MILE		= 13,
	MARATHON		= 14,
	SURVIVOR		= 15,
	OVER_ACHIEVER	= 16,
	SHOPPER			= 17,
	HOARDER			= 18,
	BERSERKER		= 19

}
