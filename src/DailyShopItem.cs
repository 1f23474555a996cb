/*
 * Shop item whose CanBuy depends only on AlreadyBought, not on price.
 */
using UnityEngine;

public class DailyShopItem : ShopItem {

	public bool AlreadyBought;

	public DailyShopItem() {
		
	}

	public override bool CanBuy () {
		return !AlreadyBought;
	}
}
