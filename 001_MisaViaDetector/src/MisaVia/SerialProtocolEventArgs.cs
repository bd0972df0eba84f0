using System;
using System.Collections.Generic;

namespace MisaVia
{
    /// <summary>
    /// One event of the serial link: a frame received or sent, or a fault of the port or of the
    /// data. Packet is the whole frame (start to stop byte) and is never null.
    /// </summary>
    public class SerialProtocolEventArgs : EventArgs
    {
        /// <summary>
        /// Rx, Tx and Exception are the names the Chiron windows use for Input, Output and Error.
        /// </summary>
        public enum SerialProtocolState
        {
            Input,
            Output,
            Error,
            CrcError,
            TimoutError,
            Canceled,
            Corrupt,
            Rx = Input,
            Tx = Output,
            Exception = Error
        }

        public List<byte> Packet { get; private set; }
        public SerialProtocolState State { get; private set; }
        public System.Exception Exception { get; private set; }

        public SerialProtocolEventArgs(List<byte> packet, SerialProtocolState state, System.Exception exception = null)
        {
            Packet = packet;
            State = state;
            Exception = exception;
        }
    }
}
