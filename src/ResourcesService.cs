/*
 * Singleton that loads one resource-table component of each kind and forwards lookups to it.
 * OnInitialized loads every table from a Resources path built from its type name. The public
 * getters then delegate to the matching table, so they rely on that load having run and found an
 * asset. Only the two skill icon getters check for a missing table and return null; the others
 * call through directly. GetFishBowlTemplateIcon turns a reward into a product type and an icon id
 * before it does the shop icon lookup.
 */
using EatMe.Character;
using EatMe.GameData;
using EatMe.Tournament;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

public class ResourcesService : Singleton<ResourcesService>
{
    public FishIconResources fishIconResources;
    public LobbySkillIcons skillIcons;
    public ShopItemIcons shopIcons;
    public FishCardResources fishCardResources;
    public FishBowlResources fishBowlResources;
    public SkillAttributesResources skillAttributesResources;
    public ItemBackgroundResources itemBGResources;
    public BonusIconResources bonusIconResources;
    public TournamentTierResources tierResources;
    public CharacterResourcesController characterResources;

    protected override void OnInitialized()
    {
        fishIconResources = InitResources<FishIconResources>();
        skillIcons = InitResources<LobbySkillIcons>();
        shopIcons = InitResources<ShopItemIcons>();
        fishCardResources = InitResources<FishCardResources>();
        fishBowlResources = InitResources<FishBowlResources>();
        skillAttributesResources = InitResources<SkillAttributesResources>();
        itemBGResources = InitResources<ItemBackgroundResources>();
        bonusIconResources = InitResources<BonusIconResources>();
        characterResources = InitResources<CharacterResourcesController>();
        tierResources = InitResources<TournamentTierResources>();
    }

    protected T InitResources<T>() where T : MonoBehaviour
    {
        // Loads the asset at Resources/Util/<type name> as a T; for example, ShopItemIcons comes
        // from "Util/ShopItemIcons". If no asset is found there, the result is null.
        return Resources.Load<T>(string.Format("Util/{0}", typeof(T).Name));
    }

    public GameObject GetLobbyFishPrefab(FishType fish, int evolutionId = 0)
    {
        // The evolution id defaults to 0, so calls without it get the first prefab for that fish.
        return fishIconResources.GetFishIcon(fish, evolutionId);
    }

    public Sprite GetSkillStatSprite(SkillStatType statType)
    {
        if(skillIcons != null) return skillIcons.GetSkillStatSprite(statType);
        return null;
    }

    public Sprite GetSkillIconSprite(SkillType skillType)
    {
        if (skillIcons != null)
        {
            return skillIcons.GetSkillIconSprite(skillType);
        }
        return null;
    }

    public Sprite GetFishBowlTemplateIcon(FishBowlTemplate reward)
    {
        ProductType rewardImageType = reward.GetRewardImageType();

        int id = 0;
        // Currency rewards always use icon 0, items use their template id, and chests use the
        // numeric value of their rarity as the id.
        switch (rewardImageType)
        {
            case ProductType.CHIPS:
            case ProductType.PREMIUM_CURRENCY:
                id = 0;
                break;
            case ProductType.ITEM:
                id = reward.templateId;
                break;
            case ProductType.CHEST:
                id = (int)reward.rarity;
                break;
            default:
                // After the warning, an unsupported type still goes to the shop lookup with id 0.
                Debug.LogWarningFormat("=== GetFishBowlTemplateIcon Failed. ProductType not supported :{0}", rewardImageType);
                break;
        }

        return GetShopItemIcon(rewardImageType, id);
    }

    public Sprite GetShopItemIcon(ProductType productType, int ItemId)
    {
        // ShopItemIcons returns null for any product type its switch does not handle.
        return shopIcons.GetShopIconSprite(productType, ItemId);
    }

    public FishCardResource GetFishCardResource(Rarity rarity)
    {
        return fishCardResources.GetFishCardResource(rarity);
    }

    public GameObject GetFishBowlPrefab(FishBowlRarity fishBowlRarity)
    {
        return fishBowlResources.GetFishBowlPrefab(fishBowlRarity);
    }

    public Sprite GetSkillAttributeIcon(SkillAttributesType type)
    {
        return skillAttributesResources.GetIcon(type);
    }

    public Sprite GetSkillAttributeIcon(SkillStatType type)
    {
        return skillAttributesResources.GetIcon(type);
    }

    public Sprite GetItemBGSprite(Rarity rarity)
    {
        return itemBGResources.GetItemBackgroundSprite(rarity);
    }

    public Sprite GetBonusIcon(BonusType type)
    {
        return bonusIconResources.GetBonusIcon(type);
    }

    public Sprite GetTierIcon(TournamentTier tierType)
    {
        return tierResources.GetTierIconSprite(tierType);
    }

    public CharacterResource GetCharacterResource(FishType fishType)
    {
        return characterResources.GetCharacterResource(fishType);
    }
}
