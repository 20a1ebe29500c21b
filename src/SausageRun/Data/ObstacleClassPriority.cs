/*
 * Turns per-class chance weights into cumulative thresholds, so that one roll selects an obstacle
 * class id. Initialize must run before FindClassId, which walks Rolls for the first threshold
 * above the roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SausageRun.Data
{
	[Serializable]
	public class ObstacleClassPriority : IComparable
	{
		[Serializable]
		public class RollTarget : IComparable
		{
			public int ClassId;
			public int Target;

			public int CompareTo(object input)
			{
				RollTarget act_input = (RollTarget)input;
				return Target.CompareTo(act_input.Target);
			}
		}

		public int MaximumDistance;
		public List<RollTarget> Chances;

		[UnityEngine.HideInInspector]
		public List<RollTarget> Rolls;

		/// <summary>
		/// A roll at or above the last threshold returns the last class. An empty Rolls list makes
		/// Last throw.
		/// </summary>
		public int FindClassId(int roll)
		{
			for (int index = 0; index < Rolls.Count; index++)
			{
				RollTarget element = Rolls[index];
				if (roll < element.Target)
				{
					return element.ClassId;
				}
			}
			return Rolls.Last().ClassId;
		}

		/// <summary>
		/// Sorts a copy of Chances by Target and keeps running sums. For example, chances A 50, B
		/// 20, C 30 sort to B, C, A and give Rolls B 20, C 50, A 100. A roll of 25 then returns C.
		/// </summary>
		public void Initialize()
		{
			Rolls = new List<RollTarget>(Chances.Count);
			List<RollTarget> list = Chances.ToList();
			list.Sort();
			int last_value = 0;
			foreach (RollTarget element in list)
			{
				RollTarget new_element = new RollTarget() { ClassId = element.ClassId, Target = last_value + element.Target };
				Rolls.Add(new_element);
				last_value = new_element.Target;
			}
		}

		public int CompareTo(object input)
		{
			ObstacleClassPriority act_input = (ObstacleClassPriority)input;
			return MaximumDistance.CompareTo(act_input.MaximumDistance);
		}
	}
}
