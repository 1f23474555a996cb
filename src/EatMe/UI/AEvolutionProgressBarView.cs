using EatMe.Config;
using EatMe.FishCollection;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe.UI
{
	// The in-game evolution bar; the hint beside it shows until the player has seen an evolution (HIDE_EVOLUTION_TOOLTIP).
	public abstract class AEvolutionProgressBarView : MonoBehaviour
	{
		public GameObject tooltip;

		public abstract bool IsActive { get; }

		protected virtual void Awake()
		{
		}

		public abstract void SetActive(bool flag);

		public abstract void SetFishData(FishSet fishSet);

		public abstract void ResetProgressBar();

		public abstract void UpdateProgressBar(int foodCount);

		public void UpdateTooltipVisible()
		{
			tooltip.SetActive(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.HIDE_EVOLUTION_TOOLTIP) == 0);
		}
	}
}
