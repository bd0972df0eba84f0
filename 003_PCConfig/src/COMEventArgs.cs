/*
 * Event data passed with packet and serial-port events: a status plus whichever of a message,
 * packet bytes, expected and received reply codes, or a caught exception the raising code chose to
 * fill. Each constructor sets its own subset of fields.
 */
using System;
using System.Collections.Generic;

namespace PC_Config
{
    public class COMEventArgs : EventArgs
    {
        public string Message { get; set; }
        public List<byte> ExpectedReplyCodes { get; set; }
        public byte ReceivedReplyCode { get; set; }
        public PacketEventStatus State { get; set; }
        public List<byte> Packet { get; set; }
        public Exception ComException;

        /// <summary>
        /// Only this constructor gives Message, Packet and ExpectedReplyCodes non-null values. The
        /// other constructors leave the fields they don't set at their defaults, so handlers may
        /// see null lists or a null Message.
        /// </summary>
        public COMEventArgs()
        {
            this.Message = string.Empty;
            this.State = PacketEventStatus.IDLE;
            this.Packet = new List<byte>();
            this.ExpectedReplyCodes = new List<byte>();
        }

        public COMEventArgs(string message, PacketEventStatus state, List<byte> packet)
        {
            this.Message = message;
            this.State = state;
            this.Packet = packet;
        }

        public COMEventArgs(PacketEventStatus state, List<byte> packet)
        {
            this.State = state;
            this.Packet = packet;
        }

        /// <summary>
        /// Used for reply-code outcomes; Message and Packet stay null.
        /// </summary>
        public COMEventArgs(PacketEventStatus state, List<byte> expectedcodes, byte receivedcode)
        {
            this.State = state;
            this.ExpectedReplyCodes = expectedcodes;
            this.ReceivedReplyCode = receivedcode;
        }

        /// <summary>
        /// The port name is stored in Message; there is no separate port field.
        /// </summary>
        public COMEventArgs(PacketEventStatus state, string portname, Exception exception)
        {
            this.State = state;
            this.Message = portname;
            this.ComException = exception;
        }

    }
}
