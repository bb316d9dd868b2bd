// Stand-in for the Adjust SDK (com.adjust.sdk): tracked events are logged.
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public readonly string eventToken;
		public double? revenue;
		public string currency;

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void setRevenue(double amount, string currency) { revenue = amount; this.currency = currency; }
	}

	public static class Adjust
	{
		/// <summary>
		/// This stub only logs, while the Adjust SDK sends the event to Adjust.
		/// </summary>
		public static void trackEvent(AdjustEvent adjustEvent) =>
			Debug.Log("[Adjust] " + adjustEvent.eventToken + (adjustEvent.revenue == null ? "" : " " + adjustEvent.revenue + " " + adjustEvent.currency));
	}
}
