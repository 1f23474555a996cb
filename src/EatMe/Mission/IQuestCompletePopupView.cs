using System;
using BranoVex.Util;

namespace EatMe.Mission
{
	public interface IQuestCompletePopupView : IView
	{
		event Action OnRequestClosePopupEvent;
		void ShowPopup(Mission mission);
	}
}
