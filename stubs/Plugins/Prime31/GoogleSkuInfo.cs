// Prime31 in-app billing stand-in: a product the store sells.
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
