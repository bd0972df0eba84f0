using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Protocol;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>
    /// The panel data jobs: the upload pages as WindowDownload reads them back (the window itself is
    /// WPF), and the analog, drift and month-of-manufacture asks ended by PcConfig's reply check.
    /// </summary>
    public class JobsPanelDataTests
    {
        static readonly Func<List<byte>, SendValue, bool> Check = TestProgram.CheckPacket;

        static JobsPanelDataTests()
        {
            TestProgram.LoadTexts();
        }

        static int Answer(SendValue ask, byte code, params byte[] body)
        {
            SerialProtocol link = new SerialProtocol(null, Check, 0xE0, 0xE1, false);
            link.Send(ask, 5, 0, null, null);
            List<byte> reply = Packets.CreateIoPacket(0x55, 0, 0, code, 0, body.ToList());
            link.Receive(reply.ToArray(), reply.Count);
            return link.PacketCount;
        }

        /// <summary>Pages 12, 3, 4 and 16 decoded with WindowDownload's own offsets.</summary>
        [Fact]
        public void LevelLineFailSafeAndNvmPagesReadBackAtTheDownloadOffsets()
        {
            ParameterSA p = new ParameterSA();
            p.Levels.Add(new Level(4) { Name = "Kitchen", ThreshHold2 = 0xA7, ThreshHoldMax = 0x1234 });
            DriverLine line = new DriverLine { Control = 9, Flags = 0x01020304, Module = ControlModule.RELAIS_RELAIS, Address = 200, Zone = 2, PositionRelay = 0x0105 };
            line.RelayValues[0] = 6;
            line.RelayValues[8] = 2;
            p.Drivers.Add(line);
            p.Docu.SetModuleValue(2, 200, 3, string.Empty, true);
            Detector det = new Detector(130, 1) { Type = new SoteriaOpticalIsolator() };
            det.Type.NVM.SetValue(2, 5, 0xC8, 0);
            p.Zones[0].Detectors.Add(det);

            List<List<byte>> pages = p.GetSendValues().Select(v => new IoPacket(v.Data).Body).ToList();
            Assert.All(pages, b => Assert.True(b.All(x => x < 0x80)));

            List<byte> lv = pages.Single(b => b[0] == 12);
            Assert.Equal("Kitchen", Utils.GetStringFromByteListSA(lv.GetRange(2, 20)));
            Assert.Equal(0xA7, Utils.MergeNibbles(lv[24], lv[23]));
            Assert.Equal(0x1234, Utils.MergeNibblesToShort(lv[38], lv[37], lv[36], lv[35]));

            List<byte> d = pages.Single(b => b[0] == 3);
            Assert.Equal(0x01020304, Utils.MergeNibblesToInt(d[10], d[9], d[8], d[7], d[6], d[5], d[4], d[3]));
            Assert.Equal(ControlModule.RELAIS_RELAIS, (ControlModule)d[11]);
            Assert.Equal(200, Utils.MergeValue(d[13], d[12]));
            Assert.Equal(0x0105, d[15] | (d[16] << 8));
            Assert.Equal(line.RelayValues, d.GetRange(17, 16));

            List<byte> fs = pages.Single(b => b[0] == 4);
            Assert.Equal(new[] { 2, 200 }, new[] { fs[3], Utils.MergeValue(fs[2], fs[1]) });
            Assert.Equal(1 << 2, fs[6] | (fs[7] << 8));

            List<byte> nvm = pages.Single(b => b[0] == 16);
            Assert.Equal(new[] { 130, 1, 2 }, new[] { Utils.MergeValue(nvm[2], nvm[1]), nvm[3], nvm[4] });
            int mask = Utils.MergeNibblesToShort(nvm[8], nvm[7], nvm[6], nvm[5]);
            Assert.True(mask.CheckBit(5));
            Assert.Equal(0xC8, Utils.MergeNibbles(nvm[10 + 5 * 2], nvm[9 + 5 * 2]));
        }

        /// <summary>
        /// WindowAnalogValues asks the next detector on the reply of the one polled: only that
        /// reply may end the wait.
        /// </summary>
        [Fact]
        public void AnalogAskEndsOnlyOnTheReplyOfItsOwnDetector()
        {
            SendValue ask = PcConfigSA.AskAnalogValue(2, 130);
            // Address 130 goes as 2, 1 (seven bits low first), then zone 2.
            Assert.Equal(1, Answer(ask, 0x45, 2, 1, 1, (byte)'0', (byte)'2', (byte)'5', 3, 1, 0, 1, 0));
            Assert.Equal(1, Answer(ask, 0x45, 2, 0, 2, (byte)'0', (byte)'2', (byte)'5', 3, 1, 0, 1, 0));
            Assert.Equal(0, Answer(ask, 0x45, 2, 1, 2, (byte)'0', (byte)'2', (byte)'5', 3, 1, 0, 1, 0));
        }

        /// <summary>
        /// The drift and month scans ask NVM words; a device that is not there answers with its
        /// type, which ends the wait as the data does, and an answered drift row is kept at stop.
        /// </summary>
        [Fact]
        public void NvmAskEndsOnDataOrTypeReplyAndAnAnsweredDriftRowIsPresent()
        {
            SendValue ask = PcConfigSA.AskDeviceNvmData(12, 2, 0, 7);
            Assert.Equal(new byte[] { 12, 0, 2, 0, 7 }, new IoPacket(ask.Data).Body);
            Assert.Equal(0, Answer(ask, 0x0B, 12, 0, 2, 0, 7, 0x05, 1));
            Assert.Equal(0, Answer(ask, 0x47, 12, 0, 2, 0xF, 0x7, 0xF, 0x7));
            Assert.Equal(1, Answer(ask, 0x01, 0x0A));

            DetectorAnalog row = new DetectorAnalog(2, 12, "Hall", false);
            Assert.Equal(PresentValue.UNKNOWN, row.Present);
            row.SetAnalogValueLevel(0x12, 0);
            Assert.Equal(PresentValue.YES, row.Present);
        }
    }
}
