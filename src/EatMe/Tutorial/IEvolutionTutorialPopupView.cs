using System;
using BranoVex.Util;
using Calleza.Packets;

namespace EatMe.Tutorial
{
    public interface IEvolutionTutorialPopupView : IView
    {
        event Action OnRequestClosePopupEvent;
        void Show(SM_FISH_EVOLUTION_INFO evo);
    }
}
