/*
 * Fills a panel with one fish evolution's food cost, max size, description and skill details.
 * UpdateView is the entry point: it stores the evolution and skill packets in fields, then each
 * Update method reads those fields to fill its own section. The toggle button switches between the
 * skill description group and a grid of attribute rows. The panel hides itself whenever the
 * evolution's state is not UNLOCKED.
 */
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishSetInfoUnlockedView : MonoBehaviour
    {
        /// <summary>
        /// Placeholder shown for cost and max size while the evolution is not unlocked.
        /// </summary>
        private const string QUESTION_MARK = "?";
        public Text CostTitle;
        public TextMeshProUGUI CostValue;
        public Text MaxSizeTitle;
        public TextMeshProUGUI MaxSizeValue;
        public Text DescriptionText;
        public Text SkillTitle;
        public Text SkillName;
        public Text SkillDesc;
        public Image SkillIcon;
        public Image DescBlackMask;
        public Image SkillBlackMask;
        public Button SkillAreaToggleButton;
        public GameObject SkillDescGroup;
        public GameObject SkillAttributesGroup;
        public GameObject SkillAttributesViewGrid;
        public SkillAttributesView SkillAttributesViewPrefab;
        /// <summary>
        /// Pool of attribute rows that grows on demand and is reused by later UpdateView calls.
        /// </summary>
        protected List<SkillAttributesView> SkillAttributesViewList;

        /// <summary>
        /// True while the attribute grid is shown instead of the skill description; each UpdateView
        /// resets it to false.
        /// </summary>
        private bool ShowSkillAttributes;
        private SM_FISH_EVOLUTION_INFO evolutionInfo;
        private SM_SKILL_INFO skillInfo;

        private bool IsEvoUnlocked
        {
            get { return evolutionInfo.fishState == FishEvolutionState.UNLOCKED; }
        }

        private void Awake()
        {
            SkillAreaToggleButton.onClick.AddListener(OnSkillAreaToggleClicked);
            SkillAttributesViewList = new List<SkillAttributesView>();
        }

        private void OnSkillAreaToggleClicked()
        {
            UpdateSkillAreaView(!ShowSkillAttributes);
        }

        protected void UpdateSkillAreaView(bool flag)
        {
            ShowSkillAttributes = flag;
            SkillDescGroup.SetActive(!ShowSkillAttributes);
            SkillAttributesGroup.SetActive(ShowSkillAttributes);
        }

        /// <summary>
        /// Returns the pooled row at index i, creating and appending a new one only when i equals
        /// the pool size. Callers must ask for indices in order (0, 1, 2, ...); a skipped index
        /// would get a row stored at a different position.
        /// </summary>
        protected SkillAttributesView GetSkillAttributesView(int i)
        {
            if (i < SkillAttributesViewList.Count)
            {
                return SkillAttributesViewList[i];
            }
            SkillAttributesView attributesView =
                GameObjectUtil.InstantiatePrefabInChildren(SkillAttributesViewGrid, SkillAttributesViewPrefab);
            SkillAttributesViewList.Add(attributesView);
            return attributesView;
        }

        /// <summary>
        /// Uses four fixed slots. Cooldown is turned from milliseconds into seconds (1500 becomes
        /// 1.5), and the food cost modifier is scaled to a percentage (0.25 becomes 25). The last
        /// two rows take whatever stat types the skill packet carries.
        /// </summary>
        protected void UpdateSkillAttributesView()
        {
            var cooldown = GetSkillAttributesView(0);
            var foodcost = GetSkillAttributesView(1);
            var score = GetSkillAttributesView(2);
            var exp = GetSkillAttributesView(3);
            cooldown.SetAttributes(SkillAttributesType.COOLDOWN, skillInfo.cooldownMs / 1000f);
            foodcost.SetAttributes(SkillAttributesType.FOODCOST, skillInfo.foodCostMod * 100);
            score.SetAttributes(skillInfo.statType, skillInfo.statValue);
            exp.SetAttributes(skillInfo.statType2, skillInfo.statValue2);
        }

        protected void UpdateSkillInfoView()
        {
            SkillName.text = skillInfo.name;
            SkillDesc.text = skillInfo.description;
            SkillIcon.sprite = GetSkillIconSprite(skillInfo.skillType);
        }

        protected Sprite GetSkillIconSprite(SkillType type)
        {
            return BranoVex.Util.Singleton<ResourcesService>.Instance.GetSkillIconSprite(type);
        }

        protected void UpdateEvolutionInfo()
        {
            CostValue.text = IsEvoUnlocked ? evolutionInfo.data.evolutionFoodCost.ToString() : QUESTION_MARK;
            MaxSizeValue.text = IsEvoUnlocked ? evolutionInfo.data.maxFoodCount.ToString() : QUESTION_MARK;
            DescriptionText.text = evolutionInfo.Description;
        }

        protected void UpdateUnlockViewVisible()
        {
            DescBlackMask.gameObject.SetActive(!IsEvoUnlocked);
            SkillBlackMask.gameObject.SetActive(!IsEvoUnlocked);
            SetViewVisible(IsEvoUnlocked);
        }

        public void SetViewVisible(bool flag)
        {
            gameObject.SetActive(flag);
        }

        /// <summary>
        /// The fields must be assigned before the Update calls because each of them reads
        /// evolutionInfo or skillInfo. UpdateUnlockViewVisible runs last, so a locked evolution is
        /// still filled in before the panel is hidden.
        /// </summary>
        public void UpdateView(SM_FISH_EVOLUTION_INFO info)
        {
            evolutionInfo = info;
            skillInfo = evolutionInfo.data.skill;
            UpdateEvolutionInfo();
            UpdateSkillInfoView();
            UpdateSkillAttributesView();
            UpdateSkillAreaView(false);
            UpdateUnlockViewVisible();
        }
    }
}
