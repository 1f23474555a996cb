using Calleza.Enums;
using UnityEngine;

namespace EatMe.UI
{
    public interface ILobbyPageController
    {
        PageType pageType { get; }
        Transform ViewTransform { get; }
        void ShowPage(bool flag);
    }
}
