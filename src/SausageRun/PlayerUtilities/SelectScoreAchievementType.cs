/*
 * Returns the highest tier whose threshold the score reaches, checked from 150 down. For example,
 * 99.9 gives QUICK_RUN, and any score under 20 gives NONE.
 */
namespace SausageRun.PlayerUtilities
{
	public static class SelectScoreAchievementType
	{
		public static AchievementType Perform(float score)
		{
			if (score >= 150)
				return AchievementType.MARATHON;

			if (score >= 100)
				return AchievementType.EXTRA_MILE;

			if (score >= 50)
				return AchievementType.QUICK_RUN;

			if (score >= 20)
				return AchievementType.JOG;

			return AchievementType.NONE;
		}
	}
}
