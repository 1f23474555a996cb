/*
 * Reads and writes a flat profile record: ten single strings in a fixed order, then six string
 * lists, each sent as a short count followed by that many strings. ReadPacketData and
 * WritePacketData walk the fields in the same order, so the wire layout is only that sequence with
 * no field tags. Adding, removing or reordering a field on one side alone shifts every later
 * value.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class PlayerPortrait : Packet
	{
		/// <summary>
		/// Sent one after another in declaration order; nothing here checks or parses them, so any
		/// value, including an empty string, passes through unchanged.
		/// </summary>
		public string gender;
		public string mcc;
		public string mnc;
		public string carrier;
		public string age;
		public string locale;
		public string device;
		public string googleAdId;
		public string country;
		public string city;
		/// <summary>
		/// On write each array must be non-null, since its Length becomes the count; an empty array
		/// goes out as a zero count with no items.
		/// </summary>
		public string[] lifeStages;
		public string[] categories;
		public string[] interests;
		public string[] brands_strong;
		public string[] brands_medium;
		public string[] brands_weak;
		public PlayerPortrait () : base()
		{
		}
		/// <summary>
		/// Each list's count is taken straight from buffer.getShort rather than through protocol,
		/// and a negative count makes the array allocation throw OverflowException before any item
		/// is read.
		/// </summary>
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.gender = protocol.ReadString (buffer);
			this.mcc = protocol.ReadString (buffer);
			this.mnc = protocol.ReadString (buffer);
			this.carrier = protocol.ReadString (buffer);
			this.age = protocol.ReadString (buffer);
			this.locale = protocol.ReadString (buffer);
			this.device = protocol.ReadString (buffer);
			this.googleAdId = protocol.ReadString (buffer);
			this.country = protocol.ReadString (buffer);
			this.city = protocol.ReadString (buffer);
			// Example: a count of 2 followed by two strings yields a two-element lifeStages array,
			// and reading resumes at the categories count right after the second string.
			this.lifeStages = new string[buffer.getShort ()];
			for (int i = 0; i < this.lifeStages.Length; i++) {
				this.lifeStages [i] = protocol.ReadString (buffer);
			}
			this.categories = new string[buffer.getShort ()];
			for (int i = 0; i < this.categories.Length; i++) {
				this.categories [i] = protocol.ReadString (buffer);
			}
			this.interests = new string[buffer.getShort ()];
			for (int i = 0; i < this.interests.Length; i++) {
				this.interests [i] = protocol.ReadString (buffer);
			}
			this.brands_strong = new string[buffer.getShort ()];
			for (int i = 0; i < this.brands_strong.Length; i++) {
				this.brands_strong [i] = protocol.ReadString (buffer);
			}
			this.brands_medium = new string[buffer.getShort ()];
			for (int i = 0; i < this.brands_medium.Length; i++) {
				this.brands_medium [i] = protocol.ReadString (buffer);
			}
			this.brands_weak = new string[buffer.getShort ()];
			for (int i = 0; i < this.brands_weak.Length; i++) {
				this.brands_weak [i] = protocol.ReadString (buffer);
			}
		}
		/// <summary>
		/// Each count is written through protocol.WriteShort from the array's Length, in the same
		/// order ReadPacketData expects.
		/// </summary>
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString (buffer, this.gender);
			protocol.WriteString (buffer, this.mcc);
			protocol.WriteString (buffer, this.mnc);
			protocol.WriteString (buffer, this.carrier);
			protocol.WriteString (buffer, this.age);
			protocol.WriteString (buffer, this.locale);
			protocol.WriteString (buffer, this.device);
			protocol.WriteString (buffer, this.googleAdId);
			protocol.WriteString (buffer, this.country);
			protocol.WriteString (buffer, this.city);
			protocol.WriteShort (buffer, this.lifeStages.Length);
			for (int i = 0; i < this.lifeStages.Length; i++) {
				protocol.WriteString (buffer, this.lifeStages [i]);
			}
			protocol.WriteShort (buffer, this.categories.Length);
			for (int i = 0; i < this.categories.Length; i++) {
				protocol.WriteString (buffer, this.categories [i]);
			}
			protocol.WriteShort (buffer, this.interests.Length);
			for (int i = 0; i < this.interests.Length; i++) {
				protocol.WriteString (buffer, this.interests [i]);
			}
			protocol.WriteShort (buffer, this.brands_strong.Length);
			for (int i = 0; i < this.brands_strong.Length; i++) {
				protocol.WriteString (buffer, this.brands_strong [i]);
			}
			protocol.WriteShort (buffer, this.brands_medium.Length);
			for (int i = 0; i < this.brands_medium.Length; i++) {
				protocol.WriteString (buffer, this.brands_medium [i]);
			}
			protocol.WriteShort (buffer, this.brands_weak.Length);
			for (int i = 0; i < this.brands_weak.Length; i++) {
				protocol.WriteString (buffer, this.brands_weak [i]);
			}
		}
	}
}
