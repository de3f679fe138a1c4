// Stand-in for Unity Analytics (UnityEngine.Analytics): each custom event prints one line with its values.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var line = new StringBuilder("Analytics: ").Append(customEventName);
			if (eventData != null)
				foreach (KeyValuePair<string, object> kv in eventData)
					line.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
			Console.WriteLine(line);
			// Always Ok, unlike Unity, which can return errors such as NotInitialized.
			return AnalyticsResult.Ok;
		}
	}
}
