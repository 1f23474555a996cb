using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;

namespace BranoVex.InAppPurchase
{
	public class ControllerPopupIAP : PopupController<ControllerPopupIAP>
	{
		public Sprite HotSticker;
		public Sprite BestValueSticker;
		public Sprite[] ProductIcons;

		public Sprite GetSticker(IAPStickerType type)
		{
			switch (type)
			{
				case IAPStickerType.HOT:
					return HotSticker;
				case IAPStickerType.BEST_VALUE:
					return BestValueSticker;
				default:
					return null;
			}
		}

		public Sprite GetIcon(string productId)
		{
			return ProductIcons.FirstOrDefault(icon => icon.name == productId);
		}
	}
}
