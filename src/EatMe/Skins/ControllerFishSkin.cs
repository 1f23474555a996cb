/*
 * Fish skin components that cache a component of type T in Awake and, on SetSkinType, swap its
 * sprite for the matching entry in the sprites array. The Image and SpriteRenderer subclasses
 * differ only in that component type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Skins
{
	public class ControllerFishSkin<T> : MonoBehaviour, IFishSkin
	{
		public Sprite[] sprites;

		protected T _sprite;

		public ControllerFishSkin ()
		{
		}

		private void Awake ()
		{
			_sprite = GetComponent<T> ();
		}

		#region IFishSkin implementation
		public virtual void SetSkinType (sbyte skinId)
		{
		}
		#endregion

		protected sbyte SanitizeSkinId (sbyte skinId)
		{
			// Out-of-range ids fall back to 0: with three sprites, 2 stays 2 while 3 or -1 become
			// 0.
			return sprites.Length > skinId && skinId >= 0 ? skinId : (sbyte)0;
		}
	}

	public class ControllerFishSkinImage : ControllerFishSkin<Image>
	{
		public ControllerFishSkinImage ()
		{
		}

		public override void SetSkinType (sbyte skinId)
		{
			base.SetSkinType (skinId);
			skinId = SanitizeSkinId (skinId);
			_sprite.sprite = sprites [skinId];
		}
	}

	public class ControllerFishSkinRenderer : ControllerFishSkin<SpriteRenderer>
	{
		public ControllerFishSkinRenderer ()
		{
		}

		public override void SetSkinType (sbyte skinId)
		{
			base.SetSkinType (skinId);
			skinId = SanitizeSkinId (skinId);
			_sprite.sprite = sprites [skinId];
		}
	}
}
