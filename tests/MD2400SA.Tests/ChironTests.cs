using MD2400SA.ProgramChiron;
using MD2400SA.ProgramChiron.Data.Parameters;
using MD2400SA.Utilities;
using MisaVia;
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

            SendValue send = PcConfigV2.SendChiron(3, new ParametersChiron(body).Packet());
            IoPacket sent = new IoPacket(send.Data);

            Assert.Equal(0x55, sent.Group);
            Assert.Equal(0x2A, sent.Code);
            Assert.Equal(body, sent.Body);
            Assert.Contains((byte)0x01, send.ReplyCodes);
        }

        [Fact]
        public void EditsOnTheWindowsCloneLeaveTheSharedParametersAlone()
        {
            ParametersChiron shared = new ParametersChiron(new List<byte>() { 1, 2, 3 });

            ParametersChiron clone = ObjectUtilities.CloneObject(shared);
            clone.Values[1] = 9;

            Assert.Equal(new List<byte>() { 1, 2, 3 }, shared.Packet());
            Assert.Equal(new List<byte>() { 1, 9, 3 }, clone.Packet());
        }

        [Fact]
        public void ModuleConnectedIsRaisedOnlyOnAChange()
        {
            ChironConfig config = Singleton<ChironConfig>.Instance;
            List<bool> raised = new List<bool>();
            config.Connected = false;
            config.ModuleConnected += (s, e) => raised.Add(e);

            config.Connected = true;
            config.Connected = true;
            config.Connected = false;

            Assert.Equal(new List<bool>() { true, false }, raised);
        }
    }
}
