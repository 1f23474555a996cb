/*
 * Shows the item received from a gift collection. Awake fills the localized header and body and
 * turns close clicks into OnCloseRequest, which is raised only if something has subscribed.
 * SetData(itemId) then loads that item's shop icon and display name.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;
using EatMe.FishBowl;
using BranoVex.Util;
using Calleza.Enums;

public class GiftCollectPopupView : MonoBehaviour, IView
{
    public Text Header;
    public Image ItemImage;
    public Text ItemName;
    public Text ContentText;
    public Button CloseButton;
    // Use this for initialization
    private void Awake()
    {
        Header.text = LanguageManager.Instance.GetTextValue("GiftCollectPopup_header");
        ContentText.text = LanguageManager.Instance.GetTextValue("GiftCollectPopup_content");
        CloseButton.onClick.AddListener(() =>
        {
            if (OnCloseRequest != null)
            {
                OnCloseRequest();
            }
        });
    }
    public void SetData(int itemId)
    {
        ItemImage.sprite = ResourcesService.Instance.GetShopItemIcon(ProductType.ITEM, itemId);
        ItemName.text = ItemNameHelper.ToItemNameStr(itemId);
    }
    public event Action OnCloseRequest;
}
