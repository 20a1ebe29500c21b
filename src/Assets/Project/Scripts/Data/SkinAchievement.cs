/*
 * Serializable achievement entry that ties a skin to a numeric target, localized texts and
 * nearly-there settings; NearlyThereDistance defaults to -1.
 */
using System;
using SausageRun.Data;

namespace Assets.Project.Scripts.Data
{
	[Serializable]
	public class SkinAchievement
	{
		public String SkinName;
		public SkinType Type;
		public int Target;
		public GameText Requirement;
		public GameText Completed;
		public GameText Optional;
		public GameText NearlyThereText;
		public NearlyThereCountType NearlyThereCount;
		public int NearlyThereDistance = -1;
	}
}
