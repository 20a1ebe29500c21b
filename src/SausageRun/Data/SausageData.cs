/*
 * Asset of sausage variants and movement and camera tuning factors. It is loaded from
 * "Data/SausageData" on the first read of Instance and then cached. GetInfo looks up the
 * SausageInformation for a variant by its type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SausuageRun.Data;

namespace SausageRun.Data
{
	public class SausageData : ScriptableObject
	{
		public GameText SausageSuffix;
		public List<SausageInformation> SausageList;

		public float SinkWalkSpeedFactor;
		public float SinkRunSpeedFactor;

		public float CameraZoomOutFactor;
		public float MaxZoomOutPercentage;

		private static SausageData _instance;
		public static SausageData Instance
		{
			get { return GetInstance(); }
		}

        /// <summary>
        /// Returns the first entry with a matching Type, or null when none matches. Later
        /// duplicates are ignored.
        /// </summary>
        public SausageInformation GetInfo(SausageType type)
		{
			return SausageList.FirstOrDefault(element => element.Type == type);
		}

		private static SausageData GetInstance()
		{
			if (_instance != null) { return _instance; }
			return _instance = Resources.Load<SausageData>("Data/SausageData");
		}
	}
}
