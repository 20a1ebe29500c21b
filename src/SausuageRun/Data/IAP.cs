/*
 * Store product entry with a name, a store id for each of two stores and a Unity product type. Get
 * returns the id for the running platform.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SausuageRun.Data
{
	[Serializable]
	public class IAP
	{
		public string Name;
		public string GoogleURL;
		public string AppleURL;
		public ProductType Type;

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("IAP Item::{0}\n", Name);
			builder.AppendFormat("\tGoogle::{0}\n", GoogleURL);
			builder.AppendFormat("\tApple::{0}\n", AppleURL);
			builder.AppendFormat("\tCurrent::{0}", Get());
			return builder.ToString();
		}

		/// <summary>
		/// The Windows and macOS editors use GoogleURL as Android does, and iPhone uses AppleURL.
		/// Any other platform throws NotImplementedException, so ToString throws there too.
		/// </summary>
		public string Get()
		{
			RuntimePlatform platform = Application.platform;
			switch (platform)
			{
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.Android:
                case RuntimePlatform.OSXEditor:
                    return GoogleURL;
				case RuntimePlatform.IPhonePlayer: return AppleURL;
				default: throw new NotImplementedException("platform not supported for store item::" + platform);
			}
		}
	}
}
