using System.Collections.Generic;

namespace MisaVia.Protocol
{
    /// <summary>
    /// A frame to send and the codes that count as its answer. With no reply codes nothing is
    /// awaited after sending.
    /// </summary>
    public class SendValue
    {
        public List<byte> Data { get; private set; }
        public List<byte> ReplyCodes { get; private set; }

        public SendValue(List<byte> data, List<byte> replyCodes)
        {
            Data = data;
            ReplyCodes = replyCodes;
        }
    }
}
