using EasyMobile;

namespace Ralvelia
{
	/// <summary>
	/// Talks to the app store through EasyMobile's in-app purchasing and puts its answer into
	/// game.iap_status: NONE once a purchase went through (the menus treat NONE as success),
	/// FAILED when the store refused it. Buying ULTIMATE turns ultimate_mode on.
	/// </summary>
	public class IAPManager
	{
		public string[] product_names = { "ultimate" };
		RGame game;

		public IAPManager(RGame g)
		{
			game = g;
			InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
			InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
		}

		public void InitiatePurchase(int item)
		{
			InAppPurchasing.Purchase(product_names[item]);
		}

		public void RestorePurchases()
		{
			InAppPurchasing.RestorePurchases();
		}

		public string GetIAPCost(IAPName item)
		{
			return InAppPurchasing.GetIAPProductByName(product_names[(int)item]).Price;
		}

		void OnPurchaseCompleted(IAPProduct product)
		{
			if (product.Name == product_names[(int)IAPName.ULTIMATE]) {
				game.ultimate_mode = true;
			}
			game.iap_status = IAPStatus.NONE;
		}

		void OnPurchaseFailed(IAPProduct product, string reason)
		{
			game.iap_status = IAPStatus.FAILED;
		}
	}
}
