/*
 * Sets up a reward icon from a fish bowl template. Depending on the reward product type, at most
 * one of the gold, shell or fish bowl images is shown. CHIPS and PREMIUM_CURRENCY also show a "+N"
 * amount, while CHEST and ITEM update the bowl image from the template rarity. Any other product
 * type hides all three. RewardAmount is optional and is skipped when unassigned.
 */
using System.Linq;
using EatMe.FishBowl;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;

namespace EatMe.Util
{
    public class RewardImageView : MonoBehaviour
    {
        private const string REWARD_AMOUNT_FORMAT = "+{0}";
        public GameObject GoldReward;
        public GameObject ShellReward;
        public FishBowlImageView FishBowl;
        public TMPro.TextMeshProUGUI RewardAmount;

        ProductType rewardType;
        public void SetRewardData(FishBowlTemplate template)
        {
            rewardType = template.GetRewardImageType();
            bool isCurrency = rewardType == ProductType.CHIPS || rewardType == ProductType.PREMIUM_CURRENCY;
            bool isFish = rewardType == ProductType.CHEST || rewardType == ProductType.ITEM;

            GoldReward.SetActive(rewardType == ProductType.CHIPS);
            ShellReward.SetActive(rewardType == ProductType.PREMIUM_CURRENCY);
            FishBowl.gameObject.SetActive(isFish);
            if (RewardAmount != null)
            {
                RewardAmount.gameObject.SetActive(isCurrency);
            }

            if (isCurrency)
            {
                // The amount is the max of the first CHIPS or PREMIUM_CURRENCY reward in the
                // template; for example, a max of 250 shows "+250".
                FishBowlReward reward = template.rewards.FirstOrDefault(x => x.type == FishBowlRewardType.CHIPS || x.type == FishBowlRewardType.PREMIUM_CURRENCY);
                SetRewardAmount(reward.max);
            }
            if (isFish)
            {
                FishBowl.UpdateImage(template.rarity);
                if (rewardType == ProductType.ITEM)
                {
                    // ITEM rewards only log the type of the template's first reward.
                    Debug.LogFormat("==== This is {0} of ITEM reward ====", template.rewards[0].type);
                }
            }
        }

        private void SetRewardAmount(short amt)
        {
            if (RewardAmount != null)
            {
                RewardAmount.text = string.Format(REWARD_AMOUNT_FORMAT, amt);
            }
        }
    }
}
