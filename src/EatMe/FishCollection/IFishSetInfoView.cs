using System;
using BranoVex.Util;
using EatMe.Tutorial;

namespace EatMe.FishCollection
{
	public interface IFishSetInfoView : IView, IGetLobbyTutorialAction
	{
		event Action OnCustomizeClickedEvent;
		event Action OnRequestClose;
		event Action<sbyte> OnClickSkin;
		event Action<sbyte> OnRequestStartBreedingEvent;
		event Action<sbyte> OnRequestSpeedupBreedingEvent;
		event Action<sbyte> OnRequestCollectEvent;
		event Action<sbyte> OnSelectFishModelEvent;
		event Action OnBonusClickedEvent;
		event Action OnStatiticClickedEvent;
		int SelectedEvolutionId { get; set; }
		void UpdateFishSetInfo(FishSet fishSetSet, int defaultSelectedEvolution);
	}
}
