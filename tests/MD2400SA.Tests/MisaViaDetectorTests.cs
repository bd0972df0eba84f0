using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Detector.NVM;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The MisaVia detector types, NVM images and helpers the program rests on.</summary>
    public class MisaViaDetectorTests
    {
        /// <summary>The types PcConfig.InitData registers.</summary>
        static List<DetectorType> Registered() => new List<DetectorType>
        {
            new SoteriaFlushIsolator(), new SoteriaIntelIoUnit(), new SoteriaIntelIoUnitMains(), new SoteriaIntelSmu(),
            new SoteriaMcpIsolator(), new SoteriaMultiIsolator(), new SoteriaOpticalIsolator(), new SoteriaTvcIsolator(),
            new XpMultiToneSounderBeacon(), new XpMcp(), new XpMiniSwitch(), new XpMiniSwitchBeam(), new XpMulti(),
            new XpOptical(), new XpThermal90(), new XpTvc(), new XpZoneMonitor(), new XpOpticalReach(), new XpTvcReach(),
            new XpMultiReach(), new XpMcpReach(), new XpRemoteIndicatorReach(), new XpOpenAreaSounderReach(),
            new XpLoopInterfaceReach(), new S90Sounder()
        };

        static T Clone<T>(T value)
        {
            // The round trip ObjectUtilities.CloneObject makes.
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void ReachTypeSharesTheScannedCodeAndDiffersOnlyInSubType()
        {
            // GetDetectorType finds both by the 16-bit code; CheckReach and the download's sub-type
            // byte tell them apart.
            DetectorType plain = new XpOptical(), reach = new XpOpticalReach();
            Assert.Equal(0x3400, plain.ApolloFullCode);
            Assert.Equal(plain.ApolloFullCode, reach.ApolloFullCode);
            Assert.Equal(0, plain.WeldenixCode);
            Assert.Equal(1, reach.WeldenixCode);
        }

        [Fact]
        public void RegisteredTypesCanBeToldApartByCodeAndSubType()
        {
            var keys = Registered().Select(t => Tuple.Create(t.ApolloFullCode, t.WeldenixCode)).ToList();
            Assert.Equal(keys.Count, keys.Distinct().Count());
            // Soteria types are not Reach: their sub-type is 0, and the code carries the 0x6000 prefix.
            Assert.All(Registered().Where(t => t.Soteria), t =>
            {
                Assert.Equal(0, t.WeldenixCode);
                Assert.Equal(0x6000, t.ApolloFullCode & 0x6000);
            });
        }

        [Theory]
        [InlineData(typeof(DeviceNVM), 3)]
        [InlineData(typeof(IoNVM), 1)]
        [InlineData(typeof(Io2NVM), 1)]
        [InlineData(typeof(McpNVM), 15)]
        [InlineData(typeof(OtherNVM), 0)]
        public void ModeIsTheLowNibbleOfTheModeWordDefault(Type type, int mode)
        {
            var nvm = (SoteriaNVM)Activator.CreateInstance(type);
            Assert.Equal(mode, nvm.ModeDefault);
            Assert.Equal(mode, nvm.Mode);
        }

        [Fact]
        public void SettingModeKeepsTheFlagsOfItsWord()
        {
            var nvm = new IoNVM();
            nvm.Mode = 5;
            Assert.Equal(0x45, nvm.GetValue(0, 0x0a).Value);
            Assert.Equal(1, nvm.ModeDefault);
        }

        [Fact]
        public void DownloadedValueLandsOnItsPageAndAPageOutsideTheImageIsIgnored()
        {
            var nvm = new Io2NVM();
            nvm.SetValue(4, 1, 7, 0);
            nvm.SetValue(SoteriaNVM.PAGES, 1, 9, 0);
            Assert.Equal(7, nvm.GetValue(4, 1).Value);
            Assert.Equal(20, nvm.GetValue(4, 1).Default);
            Assert.Equal(0, nvm.GetValue(1, 4).Value);
            Assert.Equal(20, new IoNVM().GetValue(4, 0).Value);
            Assert.Equal(0, new IoNVM().GetValue(4, 1).Value);
        }

        [Fact]
        public void CloneKeepsTypeAndOwnNvm()
        {
            var type = new SoteriaOpticalIsolator();
            type.NVM.Mode = 2;
            DetectorType copy = Clone<DetectorType>(type);

            Assert.IsType<SoteriaOpticalIsolator>(copy);
            Assert.Equal(2, copy.NVM.Mode);
            Assert.Equal(3, copy.NVM.ModeDefault);
            copy.NVM.Mode = 4;
            Assert.Equal(2, type.NVM.Mode);
            Assert.Equal(0x1234, Clone<DetectorType>(new Other(0x1234)).ApolloFullCode);
        }

        [Fact]
        public void NameFollowsTheThreadCultureOnEveryRead()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            DetectorType type = new XpMcp(), soteria = new SoteriaMcpIsolator();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(1033);
                Assert.Equal("Manual call point", type.Name);
                string english = soteria.Name;
                Thread.CurrentThread.CurrentCulture = new CultureInfo(1043);
                Assert.Equal("Handbrandmelder", type.Name);
                Assert.NotEqual(english, soteria.Name);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(1031);
                Assert.Throws<NotImplementedException>(() => soteria.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void AddressBytesCarrySevenBitsLowByteFirst()
        {
            List<byte> bytes = 300.SplitValueInverse();
            Assert.Equal(new List<byte> { 44, 2 }, bytes);
            Assert.Equal(300, Utils.MergeValue(bytes[1], bytes[0]));
            Assert.Equal(0x1234, Utils.MergeNibblesToShort(1, 2, 3, 4));
            Assert.Equal(new List<byte> { 4, 3, 2, 1 }, Utils.SplitShortToNibbles(0x1234));
        }

        [Fact]
        public void PanelTextMapsAccentsToLowerCaseAndTrimsPadding()
        {
            List<byte> bytes = Utils.GetByteListFromStringSA("Élan", 6, 0);
            Assert.Equal(new List<byte> { 0x05, (byte)'l', (byte)'a', (byte)'n', 0, 0 }, bytes);
            Assert.Equal("élan", Utils.GetStringFromByteListSA(bytes));
            Assert.Equal(new List<byte> { (byte)'A', (byte)'B' }, Utils.GetByteListFromString("ABC", 2, 32));
        }
    }
}
