/*
 * Holds one shop entry's data and answers price questions about it: how the price is displayed and
 * whether the player's coin or premium balance covers it. The answer comes from
 * PlayerGameDataService. It also derives fish and skin numbers from ItemId and checks fish
 * ownership for skins through FishCollectionService.
 */
using Calleza.Enums;
using Calleza.Models.Definitions;
using EatMe.Character;
using UnityEngine;
using EatMe.Scripts.Util;
using BranoVex.Util;
using EatMe.GameData;
using SmartLocalization;
using EatMe.FishCollection;

public class ShopItem
{
    /// <summary>
    /// Amount followed by a TextMeshPro sprite tag whose index is the currency's enum value.
    /// </summary>
    private const string GAME_CURRENCY_FORMAT = "{0}<sprite={1}>";
    private const string REAL_MONEY_FORMAT = "${0:F2}";

    public string ProductId;
    public ProductType itemType;
    public int ItemId;
    public int ItemExtraValue; // Amount of extraItem TO BE PURCHASED
    public Rarity ItemRarity; // For PART BG Icons

    public string ItemName;
    public float ItemPrice; //Real Money price / Multiple Item price
    public CurrencyType PriceCurrency;

    public float NewPrice; //if the atlbum of Item in Product{NewPrice}, to set off price, check it's not 0
	public float CountMod;


    /*
     * FV methods
    */
    private int MAX_SKIN_CAN_BUY
    {
        get
        { return 4; }
    }
    public int FishId
    {
        // Four skins per fish. For example, ItemId 6 gives FishId 1 and SkinId 2, so SkinTypeId is
        // 1*5+2 = 7.
        get { return (ItemId - 1) / MAX_SKIN_CAN_BUY ; }
    }
    public int SkinId
    {
        get { return ((ItemId - 1) % MAX_SKIN_CAN_BUY) + 1; }
    }
    public int SkinTypeId
    {
        get { return ((FishId * 5) + SkinId); }
    }
    public string FishName
    {
        get { return FishCollectionService.Instance.GetCollectedFish(FishId).Name; }
    }
    private float FinalPrice
    {
        // A NewPrice of zero or less means no discount, so ItemPrice is used instead.
        get { return NewPrice > 0f ? NewPrice : ItemPrice; }
    }

    /*
     * Execution methods
    */
    public string PriceString
    {
        get
        {
            // Game-currency prices are floored, so 99.9 shows as 99. Real money shows two
            // decimals, so 4.99 shows as "$4.99".
            if (PriceCurrency != CurrencyType.REAL_MONEY)
                return string.Format(GAME_CURRENCY_FORMAT, Mathf.FloorToInt(FinalPrice), (int)PriceCurrency);
            else
                return string.Format(REAL_MONEY_FORMAT, FinalPrice);
        }        
    }

    public virtual bool IsEnoughPrice
    {
        get { return HasEnoughPrice(FinalPrice); }
    }

    public virtual bool CanBuy()
    {
        return (PriceCurrency == CurrencyType.REAL_MONEY || IsEnoughPrice);
    }

    public virtual bool HasEnoughPrice(float price)
    {
        switch (PriceCurrency)
        {
            // Each price is cast to the type its balance check takes, so fractional prices are
            // truncated before the comparison.
            case CurrencyType.COIN:
                return PlayerGameDataService.Instance.EnoughCoin((int)price);
            case CurrencyType.DIAMOND:
                return PlayerGameDataService.Instance.EnoughPremiumCurrency((long)price);
            case CurrencyType.REAL_MONEY:
                return true;
            default:
                // Any other currency is never affordable.
                return false;
        }
    }

    private bool CanBuySkin()
    {
        return ((itemType != ProductType.SKIN) || (IsFishUnlocked() && !IsSkinAlreadyPurchased()));
    }

    public bool IsFishUnlocked()
    {
        // Non-skin items always count as unlocked.
        return itemType != ProductType.SKIN || FishCollectionService.Instance.GetCollectedFish(FishId).OwnsFish;
    }

    public bool IsSkinAlreadyPurchased()
    {
        return itemType == ProductType.SKIN && FishCollectionService.Instance.GetCollectedFish(FishId).IsOwnedSkin((sbyte)SkinId);
    }
}
