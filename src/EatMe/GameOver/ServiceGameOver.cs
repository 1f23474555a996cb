/*
 * Takes the server's death-match-end packet, files it under its frame in the world service and
 * acknowledges it, then applies it later when ExecuteDeatMatchEnd is called with that packet.
 * Applying it swaps the in-game UI for the game-over screen and updates the local player's
 * trophies. lastDeathMatchEndPacket links the two steps, and HasDeathMatchEndPacket reports
 * whether a stored result is still pending. The class also forwards fish-bowl and profile
 * requests, and it holds shop items and the result game type that other code sets.
 */
using System.Linq;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.GameData;
using EatMe.GameState;
using EatMe.Profile;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using EatMe.World;
using EatMe.GameOver;
using BranoVex.Network;
using Calleza.Enums;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using EatMe.Scripts.GameData;

namespace EatMe.GameOver
{
	public class ServiceGameOver : Singleton<ServiceGameOver>
	{
		WorldFrameUpdate lastDeathMatchEndPacket;

		public ShopItem[] ShopItems;

		public bool HasDeathMatchEndPacket
		{
			// True only while a stored update exists and the world service still holds that frame;
			// it turns false once ExecuteDeatMatchEnd clears the field.
			get { return lastDeathMatchEndPacket != null && MonoSingleton<WorldService>.Instance.HasFrameUpdate(lastDeathMatchEndPacket.frame); }
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
			// Without this registration the PacketListener method below is never invoked.
			Server.INSTANCE.RegisterPacketListeners(this);
		}


		public GameType ResultGameType { get; private set; }

		[PacketListener]
		private void OnGameOverStats(SM_DEATH_MATCH_END packet)
		{
			var frameId = packet.frameId;

			// The packet is attached to the frame's update instead of being shown at once, so it
			// can be handled when that frame is processed.
			var update = MonoSingleton<WorldService>.Instance.getOrCreateWorldFrameUpdate(frameId);
			update.DeathMatchEnd = packet;

			lastDeathMatchEndPacket = update;
			Server.INSTANCE.SendPacket(new CM_LAST_GAME_RESULT_RECEIVED());
		}

		public void ExecuteDeatMatchEnd(SM_DEATH_MATCH_END packet)
		{
			Singleton<EatMe.UI.Game.GameController>.Instance.Disable();
			Singleton<GameOverController>.Instance.Enable();
			Singleton<GameOverController>.Instance.ShowGameOver(packet);
			Singleton<GameStateService>.Instance.ChangeCanvasRenderModeToCamera();

			// FirstOrDefault yields null when the local player has no entry in the results, and
			// trophies are then left unchanged.
			var myResult = packet.result.FirstOrDefault(r => r.ownerId == GameDataContainer.PlayerData.PlayerId);
			if (myResult != null)
				Singleton<PlayerGameDataService>.Instance.UpdateTrophies(myResult.trophies,
					MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.BATTLE_TOURAMENT_MODE));

			lastDeathMatchEndPacket = null;
		}

		public void SwapFishBowl(sbyte slotId)
		{
			BranoVex.Util.Debug.Log("Swapping fishbowls");
			Server.INSTANCE.SendPacket(new CM_SWAP_EXTRA_FISHBOWL() {slotId = slotId});
		}

		public void UnlockFishBowlForceFully(sbyte slotId, bool byVideo = false)
		{
			Singleton<FishBowlService>.Instance.RequestForceOpenFishBowl(slotId, byVideo);
		}

		public void RequestProfile(long id)
		{
			Singleton<EatMe.Profile.ProfileService>.Instance.RequestProfilePopupInfo(id, true);
		}


		public void UpdateShopItemList(ShopItem[] items)
		{
			ShopItems = items;
		}

		public void SetGameType(GameType type)
		{
			ResultGameType = type;
		}
	}
}
