/*
 * Shows the shell purchase popup with shop items taken from the game-over service and handles
 * purchase requests from it. Premium currency products open the buy-currency popup with the
 * matching shop item. Any other product is bought directly as a consumable.
 */
using System.Linq;
using EatMe.Scripts.Util;
using BranoVex.InAppPurchase;
using Calleza.Enums;
using BranoVex.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using EatMe.GameOver;
public class ShellPurchasePopupController : PopupViewController<ShellPurchasePopupController, ShellPurchasePopupView>
{
	ShopItem[] shopItems;

	protected override void Awake()
	{
		base.Awake();
		View.OnCloseClickedEvent += OnRequestClosePopup;
		View.OnRequestPurchaseItem += OnPurhaseItem;
	}

	private void OnRequestClosePopup()
	{
		Hide();
	}

	private void OnPurhaseItem(string productId)
	{
		// First throws if no store product has this id.
		var product = MonoSingleton<ServiceIAP>.Instance.Products.First(p => p.productId == productId);

		if (product.ProductType == ProductType.PREMIUM_CURRENCY)
		{
			// FirstOrDefault passes null when no shop item from the last ShowShellPurchase
			// matches.
			var shopItem = shopItems.FirstOrDefault(item => item.ProductId == productId);
			PopupController<BuyCurrencyPopupController>.Instance.ShowBuyCurrencyPopup(shopItem);
		}
		else
		{
			MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(productId);
		}
	}

	public void ShowShellPurchase()
	{
		// The list is refreshed on each show, so purchase lookups use the items most recently
		// displayed.
		shopItems = Singleton<ServiceGameOver>.Instance.ShopItems;

		View.UpdateItems(shopItems);

		Show();
	}

}
