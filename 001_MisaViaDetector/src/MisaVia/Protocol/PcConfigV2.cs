using System.Collections.Generic;

namespace MisaVia.Protocol
{
    /// <summary>
    /// Requests to a Chiron module: the frame of PcConfigSA, sent to the module's address.
    /// </summary>
    public static class PcConfigV2
    {
        private const byte ACKNOWLEDGE = 0x01;
        // Asked by the code before the parameter code, as every ask of 003 CODE_PC_CONFIG is.
        private const byte ASK_CHIRON = 0x29;
        private const byte CHIRON = 0x2A;
        private const byte ASK_CENTRAL_ID = 0x30;
        private const byte CENTRAL_ID = 0x31;

        public static SendValue AskCentralId(byte address)
        {
            return Create(address, ASK_CENTRAL_ID, new List<byte>(), CENTRAL_ID);
        }

        public static SendValue AskChiron(byte address)
        {
            return Create(address, ASK_CHIRON, new List<byte>(), CHIRON);
        }

        public static SendValue SendChiron(byte address, List<byte> parameters)
        {
            return Create(address, CHIRON, parameters, ACKNOWLEDGE);
        }

        private static SendValue Create(byte address, byte code, List<byte> body, byte replyCode)
        {
            return new SendValue(Packets.CreateIoPacket((byte)IoGroup.PcConfig, address, 0, code, 0, body), new List<byte>() { replyCode });
        }
    }
}
