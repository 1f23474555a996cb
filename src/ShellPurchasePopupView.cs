using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.GameOver;
using BranoVex.InAppPurchase;
using Calleza.Enums;
using BranoVex.Util;
using Calleza.Packets;
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// A popup that shows only premium-currency shop items and sets its header from localized text. The
/// close button raises OnCloseClickedEvent.
/// </summary>
public class ShellPurchasePopupView : MonoBehaviour, IView
{
	public Text Header;

	public LobbyShopItemGrid SeaShellsGrid;

	public Button CloseButton;

	public event Action<string> OnRequestPurchaseItem;

	public event Action OnCloseClickedEvent;

	private void Awake()
	{
		Header.text = LanguageManager.Instance.GetTextValue("ShellPurchase_Header");
		CloseButton.onClick.AddListener(() => { if (OnCloseClickedEvent != null) OnCloseClickedEvent(); });
	}

	public void UpdateItems(ShopItem[] items)
	{
		var seaShells = items.Where(item => item.itemType == ProductType.PREMIUM_CURRENCY).ToList();

		// The event's current delegate is passed by value, so handlers added after this call do
		// not reach the grid.
		SeaShellsGrid.UpdateItems(seaShells.ToArray(), OnRequestPurchaseItem);
	}
}
