/*
 * Shows the active shop product's price or count on a sprite text label, chosen by the content
 * setting. It refreshes when BecomingVisible runs or the card-count handler fires, reading fresh
 * values from Shop.Instance each time.
 */
#region using...

using UnityEngine;

#endregion

public class ShopPriceCountLabel : MonoBehaviour
{
	public Shop shop;
	
	public enum Content
	{
		PRICE,
		COUNT
	}
	
	public Content content;
	
	SpriteText sprite;
		
	#region eventhandler
	
	#region lifecycle
	
	void Awake()
	{
		// BecomingVisible assumes this cached SpriteText exists on the same object.
		sprite = GetComponent<SpriteText>();
	}
		
	void BecomingVisible()
	{
		shop = Shop.Instance;
		switch(content) 
		{
			case Content.PRICE:
			if(!shop.CanBuy) 
			{
				sprite.Hide(true);
				return;
			}
			
			string price = string.Empty;
			int active = shop.ActiveProductPrice;
			int influence = shop.InfluenceCounter.GetInfluence();
			// For example, influence 3 against price 5 prefixes the can't-afford color code.
			if(influence < active)
				price += GarbeRio.GameEngine.GameConstants.SHOP_CANT_AFFORD_COLOR;
			
			if(active >= 0)
			{
				sprite.Text = price + active.ToString() + Color.white + " ~";
				sprite.Hide(false);
			} else
				sprite.Hide(true);
			break;
			case Content.COUNT:
			int count = shop.ActiveProductCount;
			// Negative counts are shown as zero.
			if(count < 0)
				count = 0;
			sprite.Text = string.Format(Translations.GetString(1118), count.ToString());
			break;
		}	
	}
	
	#endregion
	
	#region Callbacks
	
	void CardCountChangedHandler()
	{
		// Reruns the whole refresh, so both price and count labels stay current.
		BecomingVisible();
	}
	
	#endregion
	
	#endregion
}
