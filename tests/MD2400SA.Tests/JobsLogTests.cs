/*
 * Tests the jobs behind the logbook, detector test and test control windows. Every logbook type
 * from 0 to 130 has a text, and an alarm entry's info names detector, zone and group in that
 * order. The zone test request carries the codes and offsets the window relies on. GetTestControl
 * merges selected lines into one test per module and sets Fault when two lines give the same siren
 * different values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Protocol;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The logbook, detector test and test control jobs behind their windows.</summary>
    public class JobsLogTests
    {
        static JobsLogTests()
        {
            TestProgram.LoadTexts();
        }

        [Fact]
        public void EveryLogbookTypeHasATextAndAnAlarmNamesItsPlace()
        {
            // Arguments in WindowLogbook's order: type, analog, central, then peripheral, group, detector.
            for (int type = 0; type <= 130; type++)
                Assert.False(string.IsNullOrEmpty(new LogbookValue(DateTime.Now, 1, type, 0, 0, "", 0, "", 0, "", 0, "").TypeGUI), type.ToString());

            // Type 4 expects the text logentrytype_alarm1, and detector 12 Door comes first in
            // InfoGUI although it is the last argument.
            LogbookValue alarm = new LogbookValue(new DateTime(2024, 3, 1, 10, 0, 0), 38, 4, 120, 1, "Central", 2, "Hall", 3, "Floor", 12, "Door");

            PcConfig config = Singleton<PcConfig>.Instance;
            Assert.Equal(config.GetStringLog("logentrytype_alarm1"), alarm.TypeGUI);
            Assert.Equal($"{config.GetString("detector")} 12 > Door {config.GetString("zone")} 2 > Hall {config.GetString("group")} 3 > Floor", alarm.InfoGUI);
        }

        [Fact]
        public void ZoneTestRequestMeetsTheCodesAndOffsetsTheDetectorTestReads()
        {
            SendValue start = PcConfigSA.DetectorTest(2, true);
            IoPacket sent = new IoPacket(start.Data);

            // The window stops on the acknowledge of 'H' and starts polling on that of 'I'.
            Assert.Equal((byte)'H', sent.Code);
            Assert.Equal((byte)'I', new IoPacket(PcConfigSA.AnalogValueStartStop(true).Data).Code);
            Assert.Equal(2, sent.Body[0]);
            // The byte at OFFSET_ON_OFF_TEST is 1 because the test is switched on.
            Assert.Equal(1, sent.Body[(int)BucketBrigadeGroup50_58.OFFSET_ON_OFF_TEST]);
            Assert.Equal(new List<byte>() { (byte)BucketBrigade.RX_CONFIGURATION_DEVICE_VERSION_PANEL_SW, (byte)BucketBrigade.READ_DC75_ZONE_DETECTORS_FOR_LEDS_CHANGED,
                (byte)BucketBrigade.READ_DC50_GROUPS_ZONE_3_ENABLE_SMOKE_CONTROL, (byte)BucketBrigade.READ_DC70_GROUPS_TIME_GENERAL_3_DAY_IN_WEEK }, start.ReplyCodes);
        }

        [Fact]
        public void SelectedLinesBecomeOneDriverTestPerModuleAndClashingSirensFault()
        {
            DriverLine relay = new DriverLine() { Module = ControlModule.LocalRelay, Zone = 1, Address = 200 };
            relay.RelayValues[0] = 1;
            relay.RelayValues[2] = 1;
            DriverLine siren = new DriverLine() { Module = ControlModule.LocalDriver, Zone = 2, Address = 5 };
            siren.RelayValues[0] = 6;

            // The two lines differ in zone and address, so each gets its own entry keyed by (zone,
            // address).
            TestControl on = GeneralUtilities.GetTestControl(new List<DriverLine>() { relay, siren }, true);

            Assert.False(on.Fault);
            IoPacket relayTest = new IoPacket(PcConfigSA.DriverTest(1, 200, on.Data[Tuple.Create(1, 200)].Flags).Data);
            Assert.Equal(0x5D, relayTest.Code);
            // Address 200 = 1 * 128 + 72, low byte first, the zone, then relays 1 and 3 on.
            Assert.Equal(new List<byte>() { 72, 1, 1, 5, 0, 0, 0 }, relayTest.Body);
            // The siren's value 6 sits in the first of its four flag slots.
            Assert.Equal(new List<int>() { 6, 0, 0, 0 }, on.Data[Tuple.Create(2, 5)].Flags);
            // Switched off, the same relay line sends all zeros.
            Assert.Equal(new List<int>() { 0, 0, 0, 0 }, GeneralUtilities.GetTestControl(new List<DriverLine>() { relay }, false).Data[Tuple.Create(1, 200)].Flags);

            DriverLine other = new DriverLine() { Module = ControlModule.LocalDriver, Zone = 2, Address = 5 };
            other.RelayValues[0] = 5;
            // Two lines for the siren at zone 2, address 5 with values 6 and 5 clash, so Fault is
            // set.
            Assert.True(GeneralUtilities.GetTestControl(new List<DriverLine>() { siren, other }, true).Fault);
        }
    }
}
