/*
 * Tests the serial link's queue and framing without a port. Requests are queued with Send, reply
 * bytes go in through Receive, and events report accepted packets, CRC errors and corrupt data. A
 * request stays at the head of the queue until an accepted reply arrives, its wait and retries run
 * out, or it awaits no reply; the next request goes out only then. xUnit builds a new instance per
 * test, so both event lists start empty.
 */
using MisaVia;
using MisaVia.Protocol;
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>
    /// Mono's SerialPort cannot open a pseudo-terminal (it sets DTR, an ioctl a pty refuses), so
    /// the link is tested without a port: received bytes go in through SerialProtocol.Receive, and
    /// requests wait as they do on a port.
    /// </summary>
    public class ProtocolTests
    {
        /// <summary>
        /// Packets the link accepted and raised through PacketReceived.
        /// </summary>
        private readonly List<SerialProtocolEventArgs> mReceived = new List<SerialProtocolEventArgs>();
        /// <summary>
        /// CRC and corrupt-data events share this one list, told apart by State.
        /// </summary>
        private readonly List<SerialProtocolEventArgs> mFaults = new List<SerialProtocolEventArgs>();

        /// <summary>
        /// Builds a link whose frame bytes 0xE0 and 0xE1 match those on requests, with all three
        /// events wired to the lists.
        /// </summary>
        private SerialProtocol CreateLink()
        {
            // The check PcConfig and ChironConfig pass: the reply code must be one awaited.
            SerialProtocol link = new SerialProtocol(null, (r, s) => s.ReplyCodes.Contains(new IoPacket(r).Code), 0xE0, 0xE1, false);
            link.PacketReceived += (s, e) => mReceived.Add(e);
            link.CrcError += (s, e) => mFaults.Add(e);
            link.CorruptData += (s, e) => mFaults.Add(e);
            return link;
        }

        private static void Feed(SerialProtocol link, List<byte> bytes)
        {
            // Feeds the whole frame in one call; Receive takes the byte count apart from the
            // array.
            link.Receive(bytes.ToArray(), bytes.Count);
        }

        private static List<byte> Reply(byte code, params byte[] body)
        {
            return Packets.CreateIoPacket(0x55, 0, 0, code, 0, new List<byte>(body));
        }

        [Fact]
        public void RequestFrameParsesBackWithItsCrc()
        {
            SendValue send = PcConfigSA.AskDetectorType(2, 300, 0);
            List<byte> frame = send.Data;

            // XOR of every byte except the CRC byte itself, with the start and end bytes included.
            byte crc = 0;
            for (int i = 0; i < frame.Count; i++)
                if (i != frame.Count - 2)
                    crc ^= frame[i];

            Assert.Equal(0xE0, frame[0]);
            Assert.Equal(0xE1, frame[frame.Count - 1]);
            // The CRC byte keeps only the low 7 bits of that XOR.
            Assert.Equal(crc & 0x7F, frame[frame.Count - 2]);
            IoPacket packet = new IoPacket(frame);
            Assert.Equal(0x55, packet.Group);
            Assert.Equal(0x46, packet.Code);
            // Address 300 = 2 * 128 + 44, low byte first, then the zone.
            Assert.Equal(new List<byte>() { 44, 2, 2 }, packet.Body);
            // A detector-type ask with code 0x46 awaits reply code 0x47.
            Assert.Equal(new List<byte>() { 0x47 }, send.ReplyCodes);
        }

        [Fact]
        public void OnlyAMatchingReplyEndsTheWaitAndSendsTheNext()
        {
            SerialProtocol link = CreateLink();
            List<List<byte>> timedOut = new List<List<byte>>();
            SendValue first = PcConfigSA.AskCentralId(1, 5, 0);
            SendValue second = PcConfigSA.AskTechnicianMode(0);
            // Both requests get a 1-second wait and no retries, and the second one waits in the
            // queue behind the first.
            link.Send(first, 1, 0, d => timedOut.Add(d), null);
            link.Send(second, 1, 0, d => timedOut.Add(d), null);

            // 0x5B answers the second request, not the head, so it is raised as a received packet
            // but both requests stay queued.
            Feed(link, Reply(0x5B, 1));
            Assert.Equal(2, link.PacketCount);

            // 0x31 answers the head, which leaves the queue and lets the second request go out.
            Feed(link, Reply(0x31));
            Assert.Equal(1, link.PacketCount);
            Assert.Equal(2, mReceived.Count);

            // The second request is now on the wire and times out on its own.
            Thread.Sleep(1600);
            Assert.Equal(0, link.PacketCount);
            // Only the second request times out, since the first was answered.
            Assert.Equal(new List<List<byte>>() { second.Data }, timedOut);
        }

        [Fact]
        public void TimeoutRetriesThenCallsBack()
        {
            SerialProtocol link = CreateLink();
            List<List<byte>> retried = new List<List<byte>>();
            List<List<byte>> timedOut = new List<List<byte>>();
            SendValue send = PcConfigSA.AskPeriphery(0);
            // A 1-second wait with one retry; both callbacks receive the request's bytes.
            link.Send(send, 1, 1, d => timedOut.Add(d), d => retried.Add(d));

            // After 1.4 s the first wait has passed and the one retry has gone out.
            Thread.Sleep(1400);
            Assert.Single(retried);
            Assert.Empty(timedOut);

            // By 2.4 s the retry's wait has also passed, so the timeout callback fires once and
            // the queue is empty.
            Thread.Sleep(1000);
            Assert.Single(retried);
            Assert.Equal(new List<List<byte>>() { send.Data }, timedOut);
            Assert.Equal(0, link.PacketCount);
        }

        [Fact]
        public void BadCrcRaisesCrcErrorAndNoPacket()
        {
            SerialProtocol link = CreateLink();
            link.Send(PcConfigSA.AskLanguage(0), 5, 0, null, null);
            List<byte> reply = Reply(0x56, 2);
            // Flips the low bit of the CRC byte, the one just before the end byte.
            reply[reply.Count - 2] ^= 0x01;

            Feed(link, reply);

            Assert.Empty(mReceived);
            Assert.Single(mFaults);
            Assert.Equal(SerialProtocolEventArgs.SerialProtocolState.CrcError, mFaults[0].State);
            // A reply with a bad CRC is not an answer, so the request stays queued.
            Assert.Equal(1, link.PacketCount);
        }

        [Fact]
        public void BytesOutsideAFrameAreCorruptAndTheNextFrameStillArrives()
        {
            SerialProtocol link = CreateLink();
            List<byte> bytes = new List<byte>() { 0x12, 0x34 };
            // A frame cut short by a new start byte.
            bytes.AddRange(Reply(0x56, 2).GetRange(0, 4));
            bytes.AddRange(Reply(0x56, 2));

            Feed(link, bytes);

            // There are two corrupt reports: the stray pair before any start byte, and the cut-off
            // frame.
            Assert.Equal(2, mFaults.Count);
            Assert.All(mFaults, f => Assert.Equal(SerialProtocolEventArgs.SerialProtocolState.Corrupt, f.State));
            Assert.Equal(new List<byte>() { 0x12, 0x34 }, mFaults[0].Packet);
            Assert.Single(mReceived);
            Assert.Equal(Reply(0x56, 2), mReceived[0].Packet);
        }

        [Fact]
        public void RequestWithoutReplyCodesLeavesTheQueueAtOnce()
        {
            SerialProtocol link = CreateLink();

            // An acknowledge awaits no reply, so it leaves the queue as soon as it is sent.
            link.Send(PcConfigSA.Acknowledge(0x23, 0));

            Assert.Equal(0, link.PacketCount);
        }

        [Fact]
        public void BareLogbookFrameAwaitsTheLogbookReport()
        {
            SerialProtocol link = CreateLink();
            // AskLogbook returns bare frame bytes rather than a SendValue, and the link still
            // works out which replies end the wait.
            List<byte> ask = PcConfigSA.AskLogbook(true, new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), 500, 0);
            link.Send(ask, 10, 2, null, null);

            // An acknowledge does not end the logbook ask.
            Feed(link, Reply(0x01, 0x51));
            Assert.Equal(1, link.PacketCount);
            // An ExReport reply does end it.
            Feed(link, Reply((byte)IoCode.ExReport, 0));
            Assert.Equal(0, link.PacketCount);
            // An empty logbook answers with Clear, which ends the ask too.
            link.Send(ask, 10, 2, null, null);
            Feed(link, Reply((byte)IoCode.Clear));
            Assert.Equal(0, link.PacketCount);
        }
    }
}
