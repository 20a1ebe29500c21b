/*
 * Serializable purchase reward: coins, two flags, and lists of granted skins and sausages.
 */
using System;
using System.Collections.Generic;

namespace SausageRun.Data
{
	[Serializable]
	public class IAPReward
	{
		public int Coins;
		public bool NoAds;
		public bool DoubleCoins;
		public List<SkinType> Skins;
		public List<SausageType> Sausages;
	}
}
