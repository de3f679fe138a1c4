/*
 * Keeps each event name as a const string in one static class, so a caller uses the symbol rather
 * than retyping its literal text.
 */
namespace Ralvelia
{
	/// <summary>
	/// Names of the analytics events the menus send.
	/// </summary>
	public static class AnalyticsHandler
	{
		/// <summary>
		/// Being const, each value is built into every caller that uses it.
		/// </summary>
		public const string AD_START_MAIN = "ad_start_main";
		public const string AD_FINISH_MAIN = "ad_finish_main";
		public const string IAP_INITIATE = "iap_initiate";
		public const string IAP_FAILED = "iap_failed";
		public const string RATE_MORE_INFO = "rate_more_info";
		public const string SHAREMENU_EXPORT = "sharemenu_export";
		public const string SHAREMENU_GIPHY = "sharemenu_giphy";
		public const string SHAREMENU_DIRECT = "sharemenu_direct";
	}
}
