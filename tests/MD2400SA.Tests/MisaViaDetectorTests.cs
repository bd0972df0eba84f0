/*
 * Checks the detector model the program builds on. The registered types must be told apart by
 * their code pair, and NVM objects must keep flag bits and defaults when a value is set. A
 * binary-formatter clone must give an independent object of the same runtime type. Type names must
 * be looked up anew from the thread culture on each read.
 */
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

        /// <summary>
        /// Serialising and reading back through memory gives a result that shares no references
        /// with the input; every type in the graph must be serialisable for this to work.
        /// </summary>
        static T Clone<T>(T value)
        {
            // The round trip ObjectUtilities.CloneObject makes.
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                // Rewinds before reading; without it Deserialize would start at the end of the
                // written data.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void RegisteredTypesCanBeToldApartByCodeAndSubType()
        {
            // Keys each type by ApolloFullCode with WeldenixCode as sub-type, so a duplicate pair
            // would make the distinct count smaller than the full count.
            var keys = Registered().Select(t => Tuple.Create(t.ApolloFullCode, t.WeldenixCode)).ToList();
            Assert.Equal(keys.Count, keys.Distinct().Count());
            // Soteria types are not Reach: their sub-type is 0, and the code carries the 0x6000 prefix.
            Assert.All(Registered().Where(t => t.Soteria), t =>
            {
                Assert.Equal(0, t.WeldenixCode);
                Assert.Equal(0x6000, t.ApolloFullCode & 0x6000);
            });
        }

        [Fact]
        public void SettingModeKeepsTheFlagsOfItsWord()
        {
            var nvm = new IoNVM();
            // Mode 5 reads back as word 0x45 at page 0, offset 0x0a: the mode sits in the low
            // bits, and the 0x40 bit already in the word is kept.
            nvm.Mode = 5;
            Assert.Equal(0x45, nvm.GetValue(0, 0x0a).Value);
            // The default is left as built; setting the value does not move it.
            Assert.Equal(1, nvm.ModeDefault);
        }

        [Fact]
        public void DownloadedValueLandsOnItsPage()
        {
            var nvm = new Io2NVM();
            // Value 7 goes to page 4, index 1 and reads back there, not at (1, 4), and the default
            // of 20 for that place is untouched.
            nvm.SetValue(4, 1, 7, 0);
            Assert.Equal(7, nvm.GetValue(4, 1).Value);
            Assert.Equal(20, nvm.GetValue(4, 1).Default);
            Assert.Equal(0, nvm.GetValue(1, 4).Value);
            // A plain IoNVM holds 20 at (4, 0) and 0 at (4, 1), so the two NVM types lay out page
            // 4 differently.
            Assert.Equal(20, new IoNVM().GetValue(4, 0).Value);
            Assert.Equal(0, new IoNVM().GetValue(4, 1).Value);
        }

        [Fact]
        public void CloneKeepsTypeAndOwnNvm()
        {
            var type = new SoteriaOpticalIsolator();
            // Mode 2 differs from this type's default of 3, so the clone shows that the set value,
            // not just the default, is carried over.
            type.NVM.Mode = 2;
            DetectorType copy = Clone<DetectorType>(type);

            Assert.IsType<SoteriaOpticalIsolator>(copy);
            Assert.Equal(2, copy.NVM.Mode);
            Assert.Equal(3, copy.NVM.ModeDefault);
            // Changing the copy leaves the source at 2, so the NVM is a separate object in each.
            copy.NVM.Mode = 4;
            Assert.Equal(2, type.NVM.Mode);
            // Other is built straight from a code, and the clone keeps that code.
            Assert.Equal(0x1234, Clone<DetectorType>(new Other(0x1234)).ApolloFullCode);
        }

        [Fact]
        public void NameFollowsTheThreadCultureOnEveryRead()
        {
            // The culture belongs to the whole thread, so it is restored in finally to keep later
            // tests on this thread unaffected.
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            DetectorType type = new XpMcp(), soteria = new SoteriaMcpIsolator();
            try
            {
                // LCIDs 1033, 1043 and 1031 select US English, Dutch and German; after each switch
                // the same object returns the name in the new language.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(1033);
                Assert.Equal("Manual call point", type.Name);
                string english = soteria.Name;
                Thread.CurrentThread.CurrentCulture = new CultureInfo(1043);
                Assert.Equal("Handbrandmelder", type.Name);
                Assert.NotEqual(english, soteria.Name);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(1031);
                // For German this type throws NotImplementedException instead of returning a name.
                Assert.Throws<NotImplementedException>(() => soteria.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
