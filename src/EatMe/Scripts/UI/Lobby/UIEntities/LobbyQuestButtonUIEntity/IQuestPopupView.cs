using System;
using BranoVex.Util;
using EatMe.Tutorial;

namespace EatMe.Scripts.UI.Lobby.UIEntities.LobbyQuestButtonUIEntity
{
	public interface IQuestPopupView : IView, IGetLobbyTutorialAction
	{
		event Action<int> OnRequestClaimQuestEvent;
		event Action OnRequestCloseEvent;
		event Action<LobbyTutorialAction> OnRequestShowTooltipEvent;
		void DisplayQuestPopup(EatMe.Mission.Mission[] quests);
		void StartNewQuestAnimation();
		void StopAllCoroutines();
	}
}
