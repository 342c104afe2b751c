// Prime31 in-app billing stand-in: a purchase the store reports.
public class GooglePurchase
{
	public string productId;
	public string orderId;
}
