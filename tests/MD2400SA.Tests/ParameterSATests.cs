/*
 * Exercises the parameter set the panel is configured with. The set is saved and reopened,
 * converted from the older encrypted XML format, turned into upload packets, and edited through
 * the rules that guard addresses, groups and zones. A static constructor prepares the shared
 * PcConfig singleton once, because conversion, types and behaviours are looked up through it. Most
 * tests start from SetWithDetectors: two zones, groups 3 and 1, and three detectors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml.Serialization;
using MD2400SA.Data;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Protocol;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The parameter set: file, old format, upload pages and the editing rules.</summary>
    public class ParameterSATests
    {
        /// <summary>PcConfig as Initialise leaves it for these paths: its texts, types and behaviours.</summary>
        static ParameterSATests()
        {
            // Texts are loaded whenever the class is set up. InitData runs only while the
            // singleton has no detectors, so data already filled by an earlier test class is not
            // rebuilt.
            TestProgram.LoadTexts();
            if (Singleton<PcConfig>.Instance.Detectors == null)
            {
                TestProgram.InitData();
            }
        }

        static ParameterSA SetWithDetectors()
        {
            ParameterSA p = new ParameterSA();
            // Groups are given out of order; after a save they read back as 1, 3.
            p.AddGroups(new List<int> { 3, 1 });
            // Zone 1 gets addresses 12 and 4 in that order and reads back as 4, 12, so Door ends
            // up at index 1.
            p.AddDetectors(1, new List<Detector> { new Detector(12, 1) { Name = "Door", Group = 3 }, new Detector(4, 1) { Group = 1 } }, false, false, false);
            p.AddDetectors(2, new List<Detector> { new Detector(200, 2) { Name = "Roof", Group = 1 } }, false, false, false);
            return p;
        }

        [Fact]
        public void SavedSetOpensWithZonesDetectorsGroupsAndOptions()
        {
            ParameterSA p = SetWithDetectors();
            p.CentralName = "Hall";
            p.RepeatPanel2 = 2;
            p.EvacDirectTime = new DateTime(1, 1, 1, 7, 45, 0);
            // A real temporary file, deleted in finally whether the asserts pass or not.
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(FileUtilities.SaveObjectToFile(path, p));
                // The order of the Home open: the old format first, then the current one.
                Assert.False(FileUtilities.GetXMLObjectFromFile(path, out PC_Config.Parameters old));
                // The old-format reader refuses a current file by returning false rather than
                // throwing, and then the current reader opens it.
                Assert.True(FileUtilities.GetObjectFromFile(path, out ParameterSA read));

                Assert.Equal(new[] { 4, 12 }, read.Zones[0].Detectors.Select(d => d.Address));
                Assert.Equal("Door", read.Zones[0].Detectors[1].Name);
                Assert.Equal(3, read.Zones[0].Detectors[1].Group);
                // The one detector of the second zone keeps zone number 2 after the round trip.
                Assert.Equal(2, read.Zones[1].Detectors.Single().Zone);
                Assert.Equal(new[] { 1, 3 }, read.Groups.Select(g => g.Number));
                Assert.Equal("Hall", read.CentralName);
                Assert.Equal(2, read.RepeatPanel2);
                // Only the time part of EvacDirectTime is set, and its minute survives the save.
                Assert.Equal(45, read.EvacDirectTime.Minute);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void OldFormatFileConvertsWithDevicesInTheirZonesAndGroups()
        {
            var old = new PC_Config.Parameters();
            old.Zone2.Name = "Cellar";
            old.Groups.Add(new PC_Config.Group(2, "Stairs"));
            // An optical as a new Device types it, a siren group sounder and a call point of 003's catalogue.
            old.Net1.Add(new PC_Config.Device { Address = 5, Zone = 1, Group = 2, Name = "Office" });
            // The sounder has address 1030, a type taken from the old catalogue by code 0x601, and
            // a siren-group behaviour with group 112.
            old.Net1.Add(new PC_Config.Device { Address = 1030, Zone = 1, Group = 2, Name = "Bell", Devicetype = old.DeviceTypes[0x601, 0],
                Behaviour = PC_Config.Parameters.DeviceBehaviour.SireneGroep, SirenGroupNumber = 112 });
            old.Net2.Add(new PC_Config.Device { Address = 7, Zone = 2, Group = 2, Name = "Cellar door", Devicetype = old.DeviceTypes[0x1F00, 0] });
            // The old format is written in layers: XmlSerializer text, then Crypt.Encrypt, then a
            // UTF-16 file (Encoding.Unicode); the old reader undoes them.
            var xml = new StringWriter();
            new XmlSerializer(typeof(PC_Config.Parameters)).Serialize(xml, old);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, PC_Config.Crypt.Encrypt(xml.ToString()), Encoding.Unicode);
            try
            {
                // The old reader decrypts and deserialises, and ConvertOldParameters then maps its
                // zones, devices and groups into a new set.
                Assert.True(FileUtilities.GetXMLObjectFromFile(path, out PC_Config.Parameters read));
                ParameterSA p = new ParameterSA();
                p.ConvertOldParameters(read);

                // The sounder at 1030 is panel address 6.
                Assert.Equal(new[] { 5, 6 }, p.Zones[0].Detectors.Select(d => d.Address));
                Assert.Equal("Office", p.Zones[0].Detectors[0].Name);
                // A device from Net2 lands in the second zone.
                Assert.Equal(7, p.Zones[1].Detectors.Single().Address);
                // Every converted detector keeps group 2, and its zone follows its net: only
                // address 7 came from Net2.
                Assert.True(p.Zones.SelectMany(z => z.Detectors).All(d => d.Group == 2 && d.Zone == (d.Address == 7 ? 2 : 1)));
                // Types as the program knows them, LevelProfile 0 as level 1, and behaviours the print finds in the program's list.
                Assert.IsType<XpOptical>(p.Zones[0].Detectors[0].Type);
                // The Net2 device, typed by old code 0x1F00, becomes an XpMcp.
                Assert.IsType<XpMcp>(p.Zones[1].Detectors[0].Type);
                Assert.All(p.Zones.SelectMany(z => z.Detectors), d => Assert.Equal(1, d.Level));
                // Every behaviour must appear as a Value in PcConfig.Behaviour, so none is left
                // without an entry in the program's list.
                Assert.All(p.Zones.SelectMany(z => z.Detectors), d => Assert.Contains(Singleton<PcConfig>.Instance.Behaviour, b => b.Value == d.Behaviour));
                Assert.Equal("Cellar", p.Zones[1].Name);
                Assert.Equal("Stairs", p.Groups.Single().Name);
                // No evacuation time was set on the old object, yet the converted set has 2
                // minutes.
                Assert.Equal(2, p.EvacReactionTimeMinutes);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void OldFormatFileWithAnEntryOfAnotherNameInItsSirenGroupsStillOpens()
        {
            var old = new PC_Config.Parameters();
            // Marks one siren-group entry used, so the read can show that entries after the
            // unknown element are kept.
            old.SirenGroups[2, 113].Used = true;
            var xml = new StringWriter();
            new XmlSerializer(typeof(PC_Config.Parameters)).Serialize(xml, old);
            string path = Path.GetTempFileName();
            // Inserts a Remark element, which SirenGroups does not declare, at the start of that
            // element before encrypting.
            File.WriteAllText(path, PC_Config.Crypt.Encrypt(xml.ToString().Replace("<SirenGroups>", "<SirenGroups><Remark>spare</Remark>")), Encoding.Unicode);
            try
            {
                PC_Config.Parameters read = null;
                // The open runs on a task with a 10-second limit, so a read that never returns
                // fails the test instead of hanging it.
                var open = System.Threading.Tasks.Task.Run(() => FileUtilities.GetXMLObjectFromFile(path, out read));

                Assert.True(open.Wait(10000) && open.Result);
                Assert.True(read.SirenGroups[2, 113].Used);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void SendPagesCarryTheDetectorAsTheDownloadReadsItAndEndWithTheServiceQuestion()
        {
            ParameterSA p = SetWithDetectors();
            // Parses each send value back into an IoPacket to inspect its code and body.
            List<IoPacket> pages = p.GetSendValues().Select(v => new IoPacket(v.Data)).ToList();

            // Every page goes out with code 0x23, and every body byte is below 0x80.
            Assert.All(pages, page => Assert.Equal(0x23, page.Code));
            Assert.All(pages, page => Assert.True(page.Body.All(b => b < 0x80)));
            // WindowDownload page 13: address = MergeValue(Body[2], Body[1]), zone Body[3],
            // group Body[9] + 1, name 28 bytes from 22, control Body[50].
            List<byte> roof = pages.Single(page => page.Body[0] == 13 && page.Body[3] == 2).Body;
            // 52 bytes, so the 28-byte name at 22..49 and the control at 50 both fit.
            Assert.Equal(52, roof.Count);
            // Address 200 is split into 7-bit halves: 200 = 1 * 128 + 72, so Body[1] is 72 and
            // Body[2] is 1.
            Assert.Equal(200, Utils.MergeValue(roof[2], roof[1]));
            // The group is stored one below its number, so group 1 is sent as 0.
            Assert.Equal(1, roof[9] + 1);
            Assert.Equal("Roof", Utils.GetStringFromByteListSA(roof.GetRange(22, 28)));
            // WindowUpload: after the answer to page 17 it sends k+1 and/or k+2 or jumps to k+3.
            int ask = pages.FindIndex(page => page.Body[0] == 17);
            Assert.Equal(new byte[] { 19, 19, 2 }, pages.Skip(ask + 1).Select(page => page.Body[0]));
            // The sequence opens with page 1.
            Assert.Equal(1, pages[0].Body[0]);
        }

        [Fact]
        public void AddDetectorsRefusesTakenAndOutOfRangeAddressesAndAFullZone()
        {
            ParameterSA p = new ParameterSA();
            // An empty list adds nothing and returns false.
            Assert.False(p.AddDetectors(1, new List<Detector>(), false, false, false));
            // Returns true even though 255 and 0 are out of range and dropped, which leaves only
            // address 9.
            Assert.True(p.AddDetectors(1, new List<Detector> { new Detector(9, 1), new Detector(255, 1), new Detector(0, 1) }, false, false, false));
            Assert.Equal(new[] { 9 }, p.Zones[0].Detectors.Select(d => d.Address));

            // A taken address is skipped, or updates the detector on a new scan.
            Detector rescan = new Detector(9, 1) { Type = new Other(0x2400), Name = "other" };
            // With the update flag off, the taken address 9 is skipped and false is returned.
            Assert.False(p.AddDetectors(1, new List<Detector> { rescan }, false, false, false));
            // With the update flag on, the stored detector takes the scan's type.
            Assert.True(p.AddDetectors(1, new List<Detector> { rescan }, true, false, false));
            Assert.Equal(0x2400, p.Zones[0].Detectors.Single().Type.TypeCode);
            // The name is cleared rather than taken from the scan, which said "other".
            Assert.Equal(string.Empty, p.Zones[0].Detectors.Single().Name);

            // 126 places hold the detectors and the siren groups together.
            p.AddDetectors(2, Enumerable.Range(1, 126).Select(a => new Detector(a, 2) { SireneGroupNumber = a == 1 ? 120 : 0 }).ToList(), false, false, false);
            // Address 1 carries siren group 120, which takes one of the 126 places, so only 125 of
            // the 126 detectors are added.
            Assert.Equal(125, p.Zones[1].Detectors.Count);
            // The zone is then full, and any further address is refused.
            Assert.False(p.AddDetectors(2, new List<Detector> { new Detector(130, 2) }, false, false, false));
        }

        [Fact]
        public void FreeValidAddressKeepsTheRangeOfTheTypeAndTheSirenGroups()
        {
            ParameterSA p = new ParameterSA();
            p.AddDetectors(1, new List<Detector> { new Detector(3, 1) { SireneGroupNumber = 115 } }, false, false, false);

            // The third argument widens the address range: 200 passes only with it true, while 126
            // passes with it false.
            Assert.True(p.FreeValidAddress(1, 200, true, true));
            Assert.False(p.FreeValidAddress(1, 200, false, true));
            Assert.True(p.FreeValidAddress(1, 126, false, true));
            // Address 3 is held by a detector, so it is refused whatever the last flag.
            Assert.False(p.FreeValidAddress(1, 3, true, false));
            // 115 is the detector's siren group; with the last flag set it counts as taken, and
            // with it clear it is free.
            Assert.False(p.FreeValidAddress(1, 115, true, true));
            Assert.True(p.FreeValidAddress(1, 115, true, false));
            // Zone 3 is refused.
            Assert.False(p.FreeValidAddress(3, 10, true, true));
        }

        [Fact]
        public void ChangeGroupRefusesAMissingGroupAndTheDependantGroup()
        {
            ParameterSA p = SetWithDetectors();
            Detector door = p.Zones[0].Detectors[1];
            door.Behaviour = DetectorBehaviour.DEPENDANT;
            door.GroupDependant = 1;
            Detector other = p.Zones[0].Detectors[0];

            // The call returns true, yet both detectors keep the groups they had, 3 and 1.
            Assert.True(p.ChangeGroup(new List<Tuple<Detector, int>> { Tuple.Create(door, 1), Tuple.Create(other, 3) }, false));
            Assert.Equal(3, door.Group);
            Assert.Equal(1, other.Group);
            Assert.True(p.ChangeGroup(new List<Tuple<Detector, int>> { Tuple.Create(other, 9) }, false));
            // This call returns false, yet other ends with group 0.
            Assert.False(p.ChangeGroup(new List<Tuple<Detector, int>> { Tuple.Create(other, 0), Tuple.Create(door, 3) }, false));
            Assert.Equal(0, other.Group);
            // ValidGroups accepts the pair while door depends on group 1, which exists, and
            // refuses it once door depends on 5, for which the set has no group.
            Assert.True(p.ValidGroups(new List<Detector> { other, door }, false));
            door.GroupDependant = 5;
            Assert.False(p.ValidGroups(new List<Detector> { other, door }, false));
        }

        [Fact]
        public void CheckObjectsRepairsAnOlderFile()
        {
            ParameterSA p = SetWithDetectors();
            p.Zones.RemoveAt(1);
            p.Zones[0].Detectors[0].Zone = 5;
            // Reflection sets Drivers to null, a state that CheckObjects must fill.
            typeof(ParameterSA).GetProperty("Drivers").SetValue(p, null);

            // With false, Dirty stays clear, while zone 2 is restored, the stray zone 5 on the
            // detector becomes 1, and Drivers is recreated.
            p.CheckObjects(false);
            Assert.False(p.Dirty);
            Assert.Equal(new[] { 1, 2 }, p.Zones.Select(z => z.Number));
            Assert.Equal(1, p.Zones[0].Detectors[0].Zone);
            Assert.NotNull(p.Drivers);

            p.Zones.RemoveAt(0);
            // With true, the repair marks the set Dirty, and Zones[0] is numbered 1 again although
            // only zone 2 was left.
            p.CheckObjects(true);
            Assert.True(p.Dirty);
            Assert.Equal(1, p.Zones[0].Number);
        }
    }
}
