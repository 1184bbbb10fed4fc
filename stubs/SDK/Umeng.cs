// Stand-in for the Umeng analytics SDK (Umeng.Analytics and Umeng.GA). Nothing is sent anywhere:
// once logging is switched on, each call is written to the log with what it was given.
using System.Collections;
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		static bool logEnabled = false;
		static string appKey;
		static string channelId;

		protected static void log(string message)
		{
			if (logEnabled)
			{
				Debug.Log("Umeng: " + message);
			}
		}

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Analytics.appKey = appKey;
			Analytics.channelId = channelId;
			log("start app key " + appKey + ", channel " + channelId);
		}

		public static void SetLogEnabled(bool value)
		{
			logEnabled = value;
		}

		/// <summary>
		/// This device as JSON: its id and name.
		/// </summary>
		public static string GetDeviceInfo()
		{
			Hashtable info = new Hashtable();
			info["device_id"] = SystemInfo.deviceUniqueIdentifier;
			info["device_name"] = SystemInfo.deviceName;
			return MiniJSON.jsonEncode(info);
		}

		public static void Event(string eventId)
		{
			log("event " + eventId + " (app key " + appKey + ", channel " + channelId + ")");
		}
	}

	public class GA : Analytics
	{
		/// <summary>
		/// A payment of cash from the given source, buying coin.
		/// </summary>
		public static void Pay(double cash, int source, double coin)
		{
			log("pay cash " + cash + ", source " + source + ", coin " + coin);
		}
	}
}
