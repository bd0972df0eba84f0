/*
 * Checks panel requests and their replies from the side of the windows that send them. A
 * SerialProtocol is fed reply bytes through Receive, which shows which reply ends a wait. The
 * shared reply check decides which codes count, and reply bodies are decoded at the offsets the
 * windows use. Replies are framed with Packets.CreateIoPacket, so each test builds its own reply
 * bytes.
 */
using MisaVia;
using MisaVia.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>
    /// The panel commands of the main window and the Home tiles, matched by PcConfig's own reply
    /// check and read at the body offsets the windows read.
    /// </summary>
    public class JobsPanelTests
    {
        /// <summary>
        /// Held as a delegate so it can go to the SerialProtocol constructor and also be called
        /// directly with a reply and the request it answers.
        /// </summary>
        static readonly Func<List<byte>, SendValue, bool> Check = TestProgram.CheckPacket;

        static List<byte> Reply(byte code, IEnumerable<byte> body)
        {
            // Group 0x55, the group requests carry, and zeros in the other header fields, so only
            // the code and body vary between tests.
            return Packets.CreateIoPacket(0x55, 0, 0, code, 0, new List<byte>(body));
        }

        [Fact]
        public void HeartbeatIdReplyEndsTheWaitAndCarriesPanelProjectAndVersion()
        {
            // No port is opened, and 224 and 225 are the start and end values that requests are
            // framed with, so fed bytes parse as frames.
            SerialProtocol link = new SerialProtocol(null, Check, 224, 225, false);
            List<SerialProtocolEventArgs> received = new List<SerialProtocolEventArgs>();
            link.PacketReceived += (s, e) => received.Add(e);
            // The ask stays queued, and counted by PacketCount, until a reply the check accepts
            // arrives.
            link.Send(PcConfigSA.AskCentralId(1, 5, 0), 1, 3, null, null);

            // An acknowledge (code 0x01) does not end this wait, so PacketCount stays at 1.
            List<byte> ack = Reply(0x01, new byte[] { 0x30 });
            link.Receive(ack.ToArray(), ack.Count);
            Assert.Equal(1, link.PacketCount);

            // The ID body is two 20-byte space-padded texts, then two version bytes, 42 bytes in
            // all.
            List<byte> body = new List<byte>();
            body.AddRange("MD2400SA".PadRight(20).Select(c => (byte)c));
            body.AddRange("Hall".PadRight(20).Select(c => (byte)c));
            body.AddRange(new byte[] { 1, 6 });
            List<byte> id = Reply(0x31, body);
            link.Receive(id.ToArray(), id.Count);

            // The 0x31 reply is accepted, so the queue empties and PacketReceived delivers it.
            Assert.Equal(0, link.PacketCount);
            // WindowMain.PacketReceived, code 49.
            IoPacket packet = new IoPacket(received.Last().Packet);
            // Bytes 0-19 and 20-39 hold the two names, and bytes 40 and 41 hold the major and
            // minor version, so 1 and 6 print as v1.6.
            Assert.Equal("MD2400SA - Hall v1.6", string.Format("{0} - {1} v{2}.{3}", Utils.GetStringFromByteListSA(packet.Body.GetRange(0, 20)), Utils.GetStringFromByteListSA(packet.Body.GetRange(20, 20)), packet.Body[40], packet.Body[41]));
        }

        /// <summary>Each ask of a window is ended by the reply code the window reads, not by an acknowledge.</summary>
        [Theory]
        [InlineData("language", 0x56)]
        [InlineData("time", 0x43)]
        [InlineData("periphery", 0x54)]
        [InlineData("technician", 0x5B)]
        public void AskIsAnsweredByTheCodeItsWindowReads(string ask, byte replyCode)
        {
            // The ask is picked by name, and technician is the fallback branch.
            SendValue send = ask == "language" ? PcConfigSA.AskLanguage(0) : ask == "time" ? PcConfigSA.AskSystemTime(0)
                : ask == "periphery" ? PcConfigSA.AskPeriphery(0) : PcConfigSA.AskTechnicianMode(0);

            // Only the code differs between the two replies checked here, so the outcome rests on
            // the code and not on the 27 zero body bytes.
            Assert.True(Check(Reply(replyCode, new byte[27]), send));
            // An acknowledge that carries the ask's own code is refused, so merely confirming
            // receipt never ends an ask.
            Assert.False(Check(Reply(0x01, new byte[] { new IoPacket(send.Data).Code }), send));
        }

        /// <summary>The acknowledge carries the command's code; Home, WindowSetLanguage and WindowDateTime test it.</summary>
        [Theory]
        [InlineData("silence", 0x40)]
        [InlineData("reset", 0x3F)]
        [InlineData("language", 0x57)]
        [InlineData("time", 0x43)]
        public void CommandIsAcknowledgedWithTheCodeItsWindowChecks(string command, byte acknowledged)
        {
            // SetSystemTime is given the current time, and only its packet code is checked, so the
            // value does not matter.
            SendValue send = command == "silence" ? PcConfigSA.Silence(0) : command == "reset" ? PcConfigSA.Reset(0)
                : command == "language" ? PcConfigSA.SetLanguage(LanguageCentralSA.English, 0) : PcConfigSA.SetSystemTime(DateTime.Now, 0);

            // The request's own code is the byte the acknowledge must echo; for time it equals the
            // code the time ask is answered with.
            Assert.Equal(acknowledged, new IoPacket(send.Data).Code);
            Assert.True(Check(Reply(0x01, new byte[] { acknowledged }), send));
        }

        [Fact]
        public void TimeSentReadsBackAsWindowDateTimeReadsTheTimeReply()
        {
            DateTime time = new DateTime(2031, 12, 24, 23, 59, 0);
            // Takes the body of the set-time request, which is laid out as the time reply is read.
            List<byte> body = new IoPacket(PcConfigSA.SetSystemTime(time, 0).Data).Body;

            // The year is stored as an offset from 2000, then month, day, hour and minute; seconds
            // are not carried, so the sample time has none.
            Assert.Equal(time, new DateTime(body[0] + 2000, body[1], body[2]).AddHours(body[3]).AddMinutes(body[4]));
        }
    }
}
