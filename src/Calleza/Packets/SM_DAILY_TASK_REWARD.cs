/*
 * Carries the outcome of a daily task reward claim as a task id, a period and a result, which are
 * decoded and encoded in the same order.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets {
public class SM_DAILY_TASK_REWARD : Packet {
		
		
        public int taskId; 
        public DailyTaskPeriod period; 
        public DailyTaskClaimResult result; 
		
				/// <summary>
				/// Reading in any other order would misalign every value that follows.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            taskId = protocol.ReadInt(buffer);
            period = (DailyTaskPeriod)protocol.ReadEnum(buffer, typeof(DailyTaskPeriod));
            result = (DailyTaskClaimResult)protocol.ReadEnum(buffer, typeof(DailyTaskClaimResult));
        }
		
		/// <summary>
		/// Each enum is written as one byte, so its value must stay within 0 to 255 to survive the
		/// cast.
		/// </summary>
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteInt( buffer , taskId); 
            protocol.WriteByte( buffer , (byte) period); 
            protocol.WriteByte( buffer , (byte) result); 
        }
	}
	

}
