/*
 * Picks one of the four sink obstacle types uniformly at random. Random.Range with int bounds
 * excludes the upper bound, so the index stays between 0 and 3.
 */
using System.Collections.Generic;
using SausageRun;
using SausageRun.Data;
namespace SausageRun.Utilities
{
	public static class GenerateObstacleList
	{
		public static ObstacleType RandomSink()
		{
			var sink_list = SinkList();
			var index = UnityEngine.Random.Range (0, sink_list.Count);
			return sink_list [index];
		}
		
		public static List<ObstacleType> SinkList()
		{
			var list = new List<ObstacleType> ();
			list.Add (ObstacleType.Sink3);
			list.Add (ObstacleType.Sink4);
			list.Add (ObstacleType.Sink5);
			list.Add (ObstacleType.Sink6);
			
			return list;
		}
	}
}
