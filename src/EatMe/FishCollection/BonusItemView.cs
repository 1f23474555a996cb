/*
 * Fills one bonus row from a FishBonusInfo and hides the row when the type is NONE. Locked bonuses
 * get a gray icon and background and LockedDescColor text. Unlocked ones get white and
 * UnlockedDescColor.
 */
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;

namespace EatMe.FishCollection
{
    public class BonusItemView : MonoBehaviour
    {
        public Color LockedDescColor;
        public Color UnlockedDescColor;

        public Image BonusIcon;
        public Image BonusIconBG;
        public Text BonusName;
        public Text BonusDesc;

        public void UpdateBonusItem(FishBonusInfo info)
        {
            // The fields below are still filled when the row is hidden.
            this.gameObject.SetActive(info.bonusType != BonusType.NONE);
            BonusIcon.sprite = GetIcon(info.bonusType);
            BonusName.text = info.BonusName;
            BonusDesc.text = info.BonusDesc;
            BonusDesc.color = info.IsLocked ? LockedDescColor : UnlockedDescColor;
            BonusIcon.color = info.IsLocked ? Color.gray : Color.white;
            BonusIconBG.color = info.IsLocked ? Color.gray : Color.white;
        }

        private Sprite GetIcon(BonusType type)
        {
            return BranoVex.Util.Singleton<ResourcesService>.Instance.GetBonusIcon(type);
        }
    }
}
