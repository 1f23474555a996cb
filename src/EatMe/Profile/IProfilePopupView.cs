using System;
using BranoVex.Util;
using Calleza.Packets;

namespace EatMe.Profile
{
	public interface IProfilePopupView : IView
	{
		event Action OnRequestClose;
		void SetProfileData(EMPublicPlayerInfoPD publicProfileInfo, EatMePlayerStatsPD playerStats);
	}
}
