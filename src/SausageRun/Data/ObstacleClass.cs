/*
 * Numbered group of obstacle types. GetRandom picks one element uniformly, because the integer
 * Random.Range excludes its upper bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SausageRun.Data
{
	[Serializable]
	public class ObstacleClass
	{
		public int Id;
		public List<ObstacleType> Elements;

		public ObstacleType GetRandom()
		{
			int index = UnityEngine.Random.Range(0, Elements.Count);
			return Elements[index];
		}
	}
}
