using System.IO;
using System.Text;
using System.Xml.Serialization;
using PC_Config;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The older configuration library, as the program uses it to open files in the old format.</summary>
    public class PcConfigImportTests
    {
        static Parameters OldParameters()
        {
            var p = new Parameters();
            p.ProjectName = "Warehouse";
            p.Zone1.Name = "North hall";
            p.Groups.Add(new Group(1, "Ground floor"));
            p.Groups.Add(new Group(2, "First floor"));
            p.Net1.Add(new Device { Address = 5, Zone = 1, Group = 1, Name = "Office", Devicetype = new DeviceType(0x1400) });
            p.Net1.Add(new Device { Address = 1030, Zone = 1, Group = 2, Name = "Bell", Devicetype = new DeviceType(0x601) });
            p.Net2.Add(new Device { Address = 7, Zone = 2, Group = 2, Name = "Stairs", Devicetype = new DeviceType(0x1F00) });
            return p;
        }

        /// <summary>Writes the file as PC_Config writes one: its serializer, its Crypt, Unicode text.</summary>
        static string WriteOldFile(Parameters p)
        {
            var xml = new StringWriter();
            new XmlSerializer(typeof(Parameters)).Serialize(xml, p);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Crypt.Encrypt(xml.ToString()), Encoding.Unicode);
            return path;
        }

        [Fact]
        public void OldFormatFileReadsBackWithDevicesZonesAndGroups()
        {
            string path = WriteOldFile(OldParameters());
            Parameters read;
            try
            {
                // The steps of FileUtilities.GetXMLObjectFromFile: Unicode text, Crypt.Decrypt, XmlSerializer.
                using (var reader = new StreamReader(path, Encoding.Unicode))
                    read = (Parameters)new XmlSerializer(typeof(Parameters)).Deserialize(new StringReader(Crypt.Decrypt(reader.ReadToEnd())));
            }
            finally { File.Delete(path); }

            Assert.Equal("Warehouse", read.ProjectName);
            Assert.Equal("North hall", read.Zone1.Name);
            Assert.Equal(new[] { "Ground floor", "First floor" }, read.Groups.ConvertAll(g => g.Name));
            Assert.Equal(2, read.Net1.Count);
            Assert.Equal("Office", read.Net1[5].Name);
            Assert.Equal(1, read.Net1[5].Group);
            Assert.Equal(0x1400, read.Net1[5].Devicetype.CoreID);
            Assert.Equal(2, read.Net1[1030].Group);
            Assert.Equal(Parameters.DeviceCategory.SOUNDER, read.Net1[1030].Devicetype.Category);
            Assert.Equal(Parameters.DeviceCategory.MANUAL_CALL_POINT, read.Net2[7].Devicetype.Category);
            Assert.Equal(2, read.Net2[7].Zone);
        }

        [Fact]
        public void EncryptedTextNeedsTheSameKey()
        {
            string secret = Crypt.Encrypt("<Parameters />", "key1");
            Assert.Equal("<Parameters />", Crypt.Decrypt(secret, "key1"));
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => Crypt.Decrypt(secret, "other"));
        }

        [Fact]
        public void SounderAddressesMapToTheSecondHalfOfTheNet()
        {
            Assert.Equal(6, DeviceNet.DisplayAddress(1030));
            Assert.Equal(1030, DeviceNet.PhysicalAddress(6, true));
            Assert.Equal(256, DeviceNet.GetIndex(1025));
            Assert.Equal(-1, DeviceNet.GetIndex(300));
            Assert.Equal(1280, DeviceNet.GetAddress(511));
        }

        [Fact]
        public void CategoryDecidesWhatIsAnOutput()
        {
            Assert.True(new DeviceType(0x601).IsOutput);
            Assert.True(new DeviceType(0x821).IsOutput);
            Assert.False(new DeviceType(0x1400).IsOutput);
            // The one IO type that stays an input.
            Assert.False(new DeviceType(0x1100, 0, "", Parameters.DeviceProtocol.XP).IsOutput);
        }

        [Fact]
        public void DetectionProfileStatesAndEventKeysAreDistinct()
        {
            // Both tables are keyed by enum names that share values with the panel's own names.
            Assert.Equal(6, DetectionProfile.FireColors.Count);
            Assert.Equal(5, new Device().EventData.Count);
            Assert.Equal(new[] { 10, 20, 30 }, new DetectionProfile("10;20;30").Levels);
        }
    }
}
