/*
 * Catalog of store products, loaded from "Data/MerchandiseData", plus a double-coins group kept in
 * PlayerPrefs whose value becomes a suffix of the piggy bank product name. All gathers every IAP,
 * and GetURL searches that list by name. Purchase checks go through the IAPManager singleton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SausageRun.Data;

namespace SausuageRun.Data
{
	public class MerchandiseData : ScriptableObject
	{
		public const string double_coins_group = "double_coins_group";

		public string PiggyBankName = "Double coins";
		public string SelectedPiggyBankName;

		public List<IAP> Items;
		public IAP GoldenSkins;
		public IAP NoAds;
		public TimedIAP StarterPack;
		public TimedIAP CelebPack;
		public TimedIAP SportPack;

		private static MerchandiseData _instance;
		public static MerchandiseData Instance
		{
			get { return GetInstance(); }
		}

		/// <summary>
		/// True if either the GoldenSkins product or the product named "no_ads" counts as bought.
		/// </summary>
		public bool CheckBoughtGoldenSkins()
		{
			bool result = Singleton<IAPManager>.Instance.CheckProductBought(GoldenSkins)
				|| Singleton<IAPManager>.Instance.CheckProductBought("no_ads");

			return result;
		}

		/// <summary>
		/// Builds a new list on each read: Items, then GoldenSkins and NoAds, then the IAP of
		/// StarterPack, CelebPack and SportPack in that order.
		/// </summary>
		public List<IAP> All
		{
			get
			{
				List<IAP> list = new List<IAP>();
				list.AddRange(Items);
				list.Add(GoldenSkins);
				list.Add(NoAds);

				List<TimedIAP> timed = FindTimed();
				foreach (TimedIAP timed_iap in timed)
				{
					list.Add(timed_iap.IAP);
				}

				return list;
			}
		}

		public List<TimedIAP> FindTimed()
		{
			return new List<TimedIAP> { StarterPack, CelebPack, SportPack };
		}

		/// <summary>
		/// Writes the group whenever the key is missing or its value is not 4, so after this call
		/// the stored group is 4. Only then is SelectedPiggyBankName derived from it.
		/// </summary>
		public MerchandiseData Initialize()
		{
			if (!PlayerPrefs.HasKey(double_coins_group))
			{
				GenerateDoubleCoinsGroup();
			}
			else
			{
				int group = PlayerPrefs.GetInt(double_coins_group);
				if (group != 4)
				{
					GenerateDoubleCoinsGroup();
				}
			}

			SelectedPiggyBankName = GetDoubleCoinsName(PiggyBankName);
			return this;
		}

		/// <summary>
		/// Static, so it loads the asset through GetInstance if needed, then derives the name the
		/// same way Initialize does.
		/// </summary>
		public static void ResetSelectedPiggyBankName()
		{
			MerchandiseData data = GetInstance();
			data.SelectedPiggyBankName = GetDoubleCoinsName(data.PiggyBankName);
		}

		/// <summary>
		/// The first IAP with a matching Name wins. An unknown name throws NotImplementedException
		/// instead of returning null.
		/// </summary>
		public string GetURL(string item_name)
		{
			IAP selected = All.FirstOrDefault(element => element.Name == item_name);
			if (selected != null) { return selected.Get(); }
			throw new System.NotImplementedException("unknown IAP name requested::" + item_name);
		}

		/// <summary>
		/// For example, base "Double coins" with stored group 4 gives "Double coins 4". If the key
		/// is missing, GetInt yields 0.
		/// </summary>
		private static string GetDoubleCoinsName(string base_name)
		{	
			int group = PlayerPrefs.GetInt(double_coins_group);
			string name = string.Format("{0} {1}", base_name, group);
			return name;
		}

		private static void GenerateDoubleCoinsGroup()
		{
			int country_id = 4;

			PlayerPrefs.SetInt(double_coins_group, country_id);
		}

		private static MerchandiseData GetInstance()
		{
			if (_instance != null) { return _instance; }
			return _instance = Resources.Load<MerchandiseData>("Data/MerchandiseData");
		}
	}
}
