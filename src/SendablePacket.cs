// Every packet the client sends is a Packet (CM_* derive from MSPacket : Packet), so SendablePacket names Packet itself.
global using SendablePacket = BranoVex.Network.Packets.Packet;
