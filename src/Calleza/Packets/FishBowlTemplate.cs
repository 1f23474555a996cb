/*
 * Holds one fish bowl's template (id, unlock duration, rarity and rewards) and reads or writes it
 * through the packet protocol. Each reward travels as a nested packet body with a short byte
 * length in front. The reader uses that length to jump to the next reward, and the writer
 * back-patches it. The helper methods work only from the rewards array to pick a product image,
 * count tournament tickets and decide whether a popup is needed.
 */
using System;
using System.Linq;

using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;

using Calleza.Enums;

using EatMe.FishBowl;


namespace Calleza.Packets
{
	public class FishBowlTemplate : Packet
	{
		public short templateId;
		public int totalUnlockTimeSec;
		public FishBowlRarity rarity;
		public FishBowlReward[] rewards;

		public FishBowlTemplate()
		{
		}

		public ProductType GetRewardImageType()
		{
			// More than one reward shows as PACK. Otherwise the single-reward mapping decides,
			// which also covers an empty array.
			return rewards.Length > 1 ? ProductType.PACK : GetSingleProductType();
		}

		ProductType GetSingleProductType()
		{
			if (rewards.Length > 0)
			{
				FishBowlRewardType reward = rewards[0].type;
				switch (reward)
				{
					case FishBowlRewardType.GOLD:
						return ProductType.CHIPS;
					case FishBowlRewardType.PREMIUM_CURRENCY:
						return ProductType.PREMIUM_CURRENCY;
					case FishBowlRewardType.TOURNAMENT_TICKET:
						return ProductType.ITEM;
					case FishBowlRewardType.TUTORIAL_FISH_1:
					case FishBowlRewardType.TUTORIAL_FISH_2:
					case FishBowlRewardType.TUTORIAL_FISH_3:
						return ProductType.CHEST;
					default:
						if (Singleton<FishBowlService>.Instance.IsItem(reward))
						{
							return ProductType.ITEM;
						}
						break;
				}
			}

			// Reached when rewards is empty, or when the single reward's type matches no case and
			// is not an item.
			UnityEngine.Debug.LogError("==== rewards length is zero, returning NO_ADS instead ====");
			return ProductType.NO_ADS;
		}
		
		public int TournamentTicketCount()
		{
			return rewards.Count(r => r.type == FishBowlRewardType.TOURNAMENT_TICKET);
		}

		public bool NeedToShowPopup()
		{
			return rewards.Length > 1;
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			templateId = protocol.ReadShort(buffer);
			totalUnlockTimeSec = protocol.ReadInt(buffer);
			// Read as an enum here but written back as a single byte, so the two encodings must
			// stay in step.
			rarity = (FishBowlRarity)protocol.ReadEnum(buffer, typeof(FishBowlRarity));

			// read rewards
			rewards = new FishBowlReward[ buffer.getShort() ];
			for (int i = 0; i < rewards.Length; i++)
			{
				// Each reward is preceded by its body length in bytes, and the position just after
				// that length marks where the body starts.
				int dataLength = protocol.ReadShort(buffer);
				int dataLengthPosition = buffer.Position;

				rewards[i] = (FishBowlReward)pf.CreatePacket(buffer, null);

				// Seeks to start plus length, so the next reward begins at the right offset
				// however many bytes CreatePacket consumed.
				buffer.position(dataLengthPosition + dataLength);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, templateId);
			protocol.WriteInt(buffer, totalUnlockTimeSec);
			protocol.WriteByte(buffer, (byte) rarity);

			// write rewards
			protocol.WriteShort(buffer, rewards.Length);
			for (int i = 0; i < rewards.Length; i++)
			{
				int lengthPosition = buffer.Position;
				// Writes a placeholder length of 0, which is overwritten once the body size is
				// known.
				protocol.WriteShort(buffer, 0);
				int dataStartPosition = buffer.Position;
				// Stamps each reward with the factory's packet id before its body is written.
				rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
				rewards[i].WritePacketBody(protocol, buffer, pf);
				int dataEndPosition = buffer.Position;
				// Back-patches the length: a 12-byte body that ends at start+12 gets 12 written at
				// lengthPosition, and writing then resumes at the body's end.
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, dataEndPosition - dataStartPosition);
				buffer.position(dataEndPosition);
			}
		}
	}
}
