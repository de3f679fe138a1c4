// Stand-in for EasyMobile's in-app purchasing (the billing store): a catalogue of one product, and a
// store that answers unpaid. Every purchase fails and a restore restores nothing, unless a test has
// called PayNextPurchaseForTest.
using System;

namespace EasyMobile
{
	public class IAPProduct
	{
		public string Name { get; }
		public string Price { get; }

		internal IAPProduct(string name, string price)
		{
			Name = name;
			Price = price;
		}
	}

	public static class InAppPurchasing
	{
		static readonly IAPProduct[] catalogue = { new IAPProduct("ultimate", "$2.99") };
		static bool pay_next;

		public static event Action<IAPProduct> PurchaseCompleted;
		public static event Action<IAPProduct, string> PurchaseFailed;

		public static IAPProduct GetIAPProductByName(string productName) => Array.Find(catalogue, p => p.Name == productName);

		public static void Purchase(string productName)
		{
			IAPProduct product = GetIAPProductByName(productName);
			string reason = product == null ? "unknown product: " + productName : "unpaid: no payment on this machine";
			if (product != null && pay_next)
			{
				pay_next = false;
				Console.WriteLine("Purchase completed: " + product.Name);
				PurchaseCompleted?.Invoke(product);
				return;
			}
			Console.WriteLine("Purchase failed: " + productName + " (" + reason + ")");
			PurchaseFailed?.Invoke(product, reason);
		}

		public static void RestorePurchases()
		{
			Console.WriteLine("Restore completed: nothing to restore");
		}

		// Test-only: the next purchase of a known product is paid. Nothing else turns this on.
		public static void PayNextPurchaseForTest() => pay_next = true;
	}
}
