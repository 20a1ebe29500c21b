/*
 * Lazily loaded asset that maps run distance to a roll table and class ids to obstacle groups.
 * Initialize must run before any roll, because it builds the cumulative Rolls list in each
 * priority. FindPriorityList picks a priority, its FindClassId yields an id, and GetClass resolves
 * that id to an ObstacleClass, or to null if the id is unknown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SausageRun.Data
{
	public class ObstacleClassData : ScriptableObject
	{
		public List<ObstacleClass> Classes;
		public List<ObstacleClassPriority> Priorities;

		private static ObstacleClassData _instance;

		public static ObstacleClassData Instance
		{
			get { return GetInstance(); }
		}

		/// <summary>
		/// Entries are checked in list order, not sorted here. With maxima 100 and 300, a distance
		/// of 150 selects the second, and 500 falls back to the last entry. An empty list throws.
		/// </summary>
		public ObstacleClassPriority FindPriorityList(int distance)
		{
			for (int index = 0; index < Priorities.Count; index++)
			{
				ObstacleClassPriority element = Priorities[index];
				if (distance < element.MaximumDistance)
				{
					return element;
				}
			}
			return Priorities.Last();
		}

		public void Initialize()
		{
			foreach (ObstacleClassPriority priority in Priorities)
			{
				priority.Initialize();
			}
		}

		public ObstacleClass GetClass(int class_id)
		{
			return Classes.FirstOrDefault(element => element.Id == class_id);
		}

		private static ObstacleClassData GetInstance()
		{
			if (_instance != null) { return _instance; }
			return _instance = Resources.Load<ObstacleClassData>("Data/ObstacleClassData");
		}
	}
}
