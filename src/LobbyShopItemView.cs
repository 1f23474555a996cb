/*
 * Renders one shop entry as a clickable tile and sends its product id out through
 * OnRequestPurchaseItem when pressed. SetItem is the entry point: it stores the item first,
 * because the title, icon, amount, price and offer-tag helpers read the Item field rather than
 * their arguments. One of three visuals is shown for an entry: the plain icon, the animated fish
 * for skins, or the bowl image for chests. Daily items that CanBuy rejects are treated as already
 * bought, so they are dimmed, made non-clickable and shown with a localized "already bought"
 * label.
 */
using System;
using Calleza.Enums;
using Calleza.Models.Definitions;
using EatMe.Character;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.Scripts.Util;
using EatMe.Popup;
using SmartLocalization;
using EatMe.Tutorial;
using EatMe.Ads;
using TMPro;
using EatMe.FishBowl;
using EatMe.UI.Bubble;

public class LobbyShopItemView : MonoBehaviour, IShopItemView, IGetLobbyTutorialAction
{
    public event Action<string> OnRequestPurchaseItem;
    public Text titleText;
    public Image icon;
    public Image iconBG;
    public Image itemBG;
    public TextMeshProUGUI priceText;
    public Color priceNormalColor;
    public Color priceNotEnoughColor;
    public Button button;
    public ShopItem Item;
    public TextMeshProUGUI AmountText;
    public FishIcon fishIcon;
    public BubbleMsgViewData bubbleData;
    public Shadow titleShadow;
    public FishBowlImageView fishBowlImageView;
    public RectTransform offerTag;
    public TextMeshProUGUI offerText;
    public TextMeshProUGUI offerExtraText;
    public Transform parent;
    public Color offerYellow;
    public Color offerGreen;

    /// <summary>
    /// Format string read once in Awake; SetOfferTag fills its {0} with the bonus percentage.
    /// </summary>
    private string offerTagString;
    private Color saleColor = Color.yellow;
    private Color dimColor = Color.gray;

    /// <summary>
    /// List of rarities for different fish bowls for special prop in handling it.
    /// </summary>
    private static FishBowlRarity[] raritiess = new FishBowlRarity[7]
    {
        FishBowlRarity.COMMON,
        FishBowlRarity.UNCOMMON,
        FishBowlRarity.RARE,
        FishBowlRarity.EPIC,
        FishBowlRarity.GIANT_TANK,
        FishBowlRarity.MAGICAL_TANK,
        FishBowlRarity.SUPER_MAGICAL_TANK
    };

    /// <summary>
    /// Starts true, so the first SetPrice on an item that is not already bought counts as a status
    /// change and plays the bounce animation.
    /// </summary>
    private bool lastPurchaseStatus = true;

    public bool IsItemAlreadyBought
    {
        get
        {
            // Only daily items can count as bought; regular items always return false here,
            // whatever their price.
            return Item is DailyShopItem && !Item.CanBuy();
        }
    }

    void Awake()
    {
		button.onClick.AddListener (OnButtonClicked);
		fishIcon.PlayAnimation (false);
        titleShadow.enabled = false;
        offerTagString = LanguageManager.Instance.GetTextValue("ShopItem_offer");
        offerExtraText.text = LanguageManager.Instance.GetTextValue("ShopItem_extra");
    }

    public void SetItem(ShopItem item)
    {
        Item = item;
        SetTitle (item.ItemName);
        SetItemIcon (item.itemType, item.ItemId, item.ItemRarity);
        SetAmount(item.ItemExtraValue);
        // Passes true as the on-sale flag whenever NewPrice is below ItemPrice, which turns an
        // affordable game-currency price yellow.
        SetPrice(item.NewPrice < item.ItemPrice);

        if(item.itemType == ProductType.CHIPS || item.itemType == ProductType.PREMIUM_CURRENCY)
            SetOfferTag(item.CountMod);
        
        // Daily items that CanBuy rejects stay visible but can't be clicked, and their title
        // shadow marks them as unavailable.
        if (Item is DailyShopItem)
        {
            button.interactable = Item.CanBuy();
            titleShadow.enabled = !Item.CanBuy();
            
        }
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
    {
        return new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, state);
    }

    /// <summary>
    /// Shows a bonus tag from a multiplier, where 1.0 means no bonus. For example, 1.33 gives per =
    /// 33: the tag is shown with green text. A value of 1.0 or lower hides it. The tag is scaled to
    /// 1.3 on screens at least 1.5 times wider than tall (1920x1080 is about 1.78) and to 0.8
    /// otherwise.
    /// </summary>
    protected void SetOfferTag(float val)
    {
        float per = Mathf.Round((val - 1) * 100);
        offerTag.localScale = ((float)Screen.width / (float)Screen.height) >= 1.5f ? Vector3.one * 1.3f : Vector3.one * 0.8f;
        offerTag.gameObject.SetActive(val > 1.0f);
        offerText.text = string.Format(offerTagString, per);
        offerText.color = (per == 33 || per == 83) ? offerGreen : offerYellow;
    }

    protected void SetAmount(int amount)
    {
        if (AmountText != null)
        {
			// Only currency packs show a count, and a count of zero or less leaves the text empty.
			if (Item.itemType == ProductType.CHIPS|| Item.itemType == ProductType.PREMIUM_CURRENCY)
            {
                 AmountText.text = amount > 0 ? amount.ToString() : string.Empty;                
            }
            else
            {
                AmountText.text = string.Empty;
            }
        }   
    }



    protected void SetTitle(string title)
    {
        titleText.text = title;
    }

    /// <summary>
    /// ItemId is 1-based: 1 gives COMMON and 7 gives SUPER_MAGICAL_TANK. Any value outside 1..7,
    /// such as 0 or 8, logs a warning and falls back to COMMON.
    /// </summary>
    protected FishBowlRarity GetFishBowlRarityByItemId(int ItemId)
    {
        int index = ItemId - 1;
        if (index >= 0 && index < raritiess.Length)
        {
            return raritiess[index];
        }

        UnityEngine.Debug.LogWarningFormat("== Convert ItemId({0}) to FishBowlRarity Failed. Retuen Common insted", ItemId);
        return raritiess[0];
    }

    protected void SetItemIcon(ProductType itemType, int itemId, Calleza.Enums.Rarity rarity)
    {
        // The item background is shown only for ITEM, and iconBG only for other types, so exactly
        // one of the two backgrounds is visible.
        itemBG.gameObject.SetActive(itemType == ProductType.ITEM);
        iconBG.enabled = !(itemType == ProductType.ITEM);

        if (itemType == ProductType.SKIN)
        {
            // Skin ids pair two skins per fish. For example, itemId 5 gives fishId 2 and skinId 1,
            // and itemId 6 gives fishId 2 and skinId 2.
            int fishId = (itemId - 1) / 2;
            int skinId = (itemId - 1) % 2 + 1;
            fishIcon.SetFish((FishType)fishId,0,skinId);            
        }
        else if(itemType == ProductType.CHEST)
        {
            fishBowlImageView.UpdateImage(GetFishBowlRarityByItemId(itemId));
        }
        else
        {
            Sprite iconSprite = GetItemIconSprite(itemType, itemId);

            if(itemType == ProductType.ITEM)
                itemBG.sprite = GetPartsBGSprite(rarity);

            icon.sprite = iconSprite;
        }

        // The plain icon is hidden for skins and chests, because the fish view or the bowl view
        // below is shown in its place.
        icon.enabled = !(itemType == ProductType.SKIN || itemType == ProductType.CHEST);
        fishIcon.gameObject.SetActive(itemType == ProductType.SKIN);
        fishBowlImageView.gameObject.SetActive(itemType == ProductType.CHEST);

        if (Item is DailyShopItem)
        {
            icon.color = Item.CanBuy() ? Color.white : dimColor;
        }
    }

    protected Sprite GetItemIconSprite(ProductType itemType, int itemId)
    {
        return ResourcesService.Instance.GetShopItemIcon (itemType, itemId);
    }

    private Sprite GetPartsBGSprite(Calleza.Enums.Rarity type)
    {
        return ResourcesService.Instance.GetItemBGSprite(type);
    }

    protected void SetPrice(bool isOnSale)
    {      
        if(IsItemAlreadyBought) {
            priceText.text = LanguageManager.Instance.GetTextValue("ALREADY_BOUGHT");
        } else {
            priceText.text = Item.PriceString;
        }

        // The price text pops in from zero scale only when the bought status differs from the
        // previous SetPrice call on this tile.
        if(lastPurchaseStatus != IsItemAlreadyBought) {
            priceText.transform.localScale = Vector3.zero;
            iTween.ScaleTo(priceText.gameObject, iTween.Hash("scale", Vector3.one
                               , "easetype", iTween.EaseType.easeOutBounce
                               , "time", 1f));
        }

        lastPurchaseStatus = IsItemAlreadyBought;
        // Real-money prices are always white. A game-currency price uses the not-enough color when
        // CanBuy or IsEnoughPrice fails, otherwise saleColor if on sale, otherwise the normal
        // color.
        priceText.color = Item.PriceCurrency == CurrencyType.REAL_MONEY ? Color.white : (Item.CanBuy() ? (Item.IsEnoughPrice ? (isOnSale ? saleColor : priceNormalColor) : priceNotEnoughColor) : priceNotEnoughColor);
    }

    private void OnButtonClicked()
    {
        if(OnRequestPurchaseItem != null)
        {
            OnRequestPurchaseItem.Invoke(Item.ProductId);
        }
    }
}
