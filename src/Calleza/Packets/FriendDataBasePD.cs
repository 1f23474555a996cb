/*
 * Serializes one friend entry as a network packet and exposes it through the potential-friend
 * interface. ReadPacketData and WritePacketData handle the same four fields in the same order: a
 * long id, two strings, then a bool. Any field added or moved must change both methods together.
 * Activity reports NONE here, and subclasses may override it.
 */
using System;
using UnityEngine;
using EatMe.FriendList;
using Calleza.Enums;
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class FriendDataBasePD : Packet,IPotentialFriendData
	{
		public Int64 id;
		public string facebookId;
		public string displayName;
		public Boolean online;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.id = protocol.ReadLong(buffer);
			this.facebookId = protocol.ReadString(buffer);
			this.displayName = protocol.ReadString(buffer);
			this.online = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, id);
			protocol.WriteString(buffer, facebookId);
			protocol.WriteString(buffer, displayName);
			protocol.WriteBool(buffer, online);
		}

	    public long Id
	    {
	        get { return id; }
	    }

	    public string DisplayName
	    {
	        get { return displayName; }
	    }

        public virtual FriendActivity Activity
        {
            get { return FriendActivity.NONE; }
        }
	}
}
