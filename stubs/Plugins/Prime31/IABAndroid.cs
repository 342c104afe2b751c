// Prime31 in-app billing stand-in. The store lists the products asked for, with no price it
// could know, and every purchase ends unpaid, unless a test has called PayNextPurchase.
using System.Collections.Generic;

public static class IABAndroid
{
	public static int oldUnConsumedProducts;
	public static bool initialConsumePending;
	private static bool payNext;

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			found.Add(new GoogleSkuInfo { productId = sku, price = "-" });
		PluginDispatcher.Later(() => GoogleIABManager.InventoryQueried(new List<GooglePurchase>(), found));
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = payNext;
		payNext = false;
		PluginDispatcher.Later(() => IABAndroidEventListener.EndPurchase(paid ? null : "Purchase not paid"));
	}

	/// <summary>
	/// For tests only: the next purchase is paid.
	/// </summary>
	public static void PayNextPurchase()
	{
		payNext = true;
	}
}
