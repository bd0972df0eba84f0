/*
 * Checks that a Chiron parameter body read from a reply goes back unchanged through SendChiron,
 * addressed to the module in a 0x55 group, 0x2A code packet, and that AskChiron waits only for
 * 0x2A.
 */
using MD2400SA.ProgramChiron.Data.Parameters;
using MisaVia.Protocol;
using System.Collections.Generic;
using Xunit;

namespace MD2400SA.Tests
{
    public class ChironTests
    {
        [Fact]
        public void ParametersFromReplyBodyGoBackUnchangedInSendChiron()
        {
            List<byte> body = new List<byte>() { 0x00, 0x05, 0x7F, 0x12, 0x01 };

            // The body passes through ParametersChiron and its Packet before sending, so the round
            // trip covers both.
            SendValue send = PcConfigV2.SendChiron(3, new ParametersChiron(body).Packet());
            IoPacket sent = new IoPacket(send.Data);

            Assert.Equal(0x55, sent.Group);
            Assert.Equal(0x2A, sent.Code);
            Assert.Equal(body, sent.Body);
            Assert.Contains((byte)0x01, send.ReplyCodes);
            // Sent to the module's address; the ask awaits the 0x2A that WindowChironMain decodes.
            Assert.Equal(3, send.Data[2]);
            Assert.Equal(new List<byte>() { 0x2A }, PcConfigV2.AskChiron(3).ReplyCodes);
        }
    }
}
