using System.Collections.Generic;

namespace MisaVia.Protocol
{
    /// <summary>
    /// Reads a frame built as Packets.CreateIoPacket lays it out. A frame too short for the header,
    /// CRC and stop byte leaves Group and Code at 0 and the body empty.
    /// </summary>
    public class IoPacket
    {
        // Start, group, destination, source, code, user.
        private const int HEADER = 6;

        public byte Group { get; private set; }
        public byte Code { get; private set; }
        public List<byte> Body { get; private set; }

        public IoPacket(List<byte> packet)
        {
            Body = new List<byte>();
            if (packet.Count >= HEADER + 2)
            {
                Group = packet[1];
                Code = packet[4];
                Body = packet.GetRange(HEADER, packet.Count - HEADER - 2);
            }
        }
    }
}
