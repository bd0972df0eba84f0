using System.Collections.Generic;

namespace MisaVia.Protocol
{
    /// <summary>
    /// Frame layout: start, type (group), destination, source, code, user, body..., CRC, stop. Body
    /// bytes stay below 0x80, so the start and stop bytes alone mark a frame.
    /// </summary>
    public static class Packets
    {
        public static List<byte> CreateIoPacket(byte type, byte destination, byte source, byte code, byte user, List<byte> info)
        {
            List<byte> packet = new List<byte>() { ProtocolConstants.START, type, destination, source, code, user };
            packet.AddRange(info);
            // CRC slot, filled once the stop byte is in place, since the stop byte counts too.
            packet.Add(0);
            packet.Add(ProtocolConstants.STOP);
            packet[packet.Count - 2] = GetCrc(packet);
            return packet;
        }

        /// <summary>
        /// As 003 Protocol.GetCRCcheck: XOR of every byte but the CRC slot (start and stop
        /// included), without the parity bit.
        /// </summary>
        internal static byte GetCrc(List<byte> frame)
        {
            byte crc = 0;
            for (int i = 0; i < frame.Count; i++)
            {
                if (i != frame.Count - 2)
                    crc ^= frame[i];
            }
            return (byte)(crc & 0x7F);
        }
    }
}
