// Prime31 in-app billing stand-in: the end of a purchase, with an error unless it was paid.
using System;

public static class IABAndroidEventListener
{
	public static event Action<string> PurchaseEnded;

	internal static void EndPurchase(string error)
	{
		if (PurchaseEnded != null)
			PurchaseEnded(error);
	}
}
