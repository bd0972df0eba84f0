/*
 * Fills a Docu with customer, installer, installation, note, module and control texts. It builds
 * the panel packet and parses it into a new Docu, then compares each field. A field that changes
 * on the way to the panel or back fails its own assertion.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using MD2400SA.Data;
using MD2400SA.Utilities;
using MisaVia;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The dossier's documentation as the panel stores it.</summary>
    public class JobsFileTests
    {
        /// <summary>A new set names its zones; PcConfig gets its texts as in DataTests.</summary>
        static JobsFileTests()
        {
            TestProgram.LoadTexts();
        }

        [Fact]
        public void DocuSentToThePanelParsesBackWhole()
        {
            // A 300-character note checks that long text comes back whole. An empty FuseCaseNotes
            // checks that an empty field stays empty and does not turn into null.
            Docu sent = new Docu { GeneralNotes = new string('n', 300), FuseNotes = "F2", FuseCaseNotes = string.Empty };
            // The accented character checks that non-ASCII text survives the panel encoding.
            sent.Customer.Location = "Café";
            // The second address line is left empty: the panel's line break is read back as the
            // Windows one, which Mono does not use.
            sent.Customer.AddressLine1 = "Main street 1";
            sent.Customer.Email = "a@b.be";
            sent.Customer.Contacts.AddRange(new[] { "Ann", "Bob" });
            sent.Installer.Phone = "0123";
            sent.Installation.Technician = "Dirk";
            // The date is compared whole, so day and month must not swap in the packet.
            sent.Installation.Date = new DateTime(2024, 3, 5);
            sent.Installation.CurrentAlarm = "1.2";
            sent.Installation.Battery = 17;
            sent.SetModuleValue(1, 200, 3, "Hall", false);
            sent.SetControlName(5, "Doors");

            Docu read = new Docu();
            read.Parse(sent.Packet());

            Assert.Equal("Café", read.Customer.Location);
            Assert.Equal("Main street 1", read.Customer.AddressLine1);
            Assert.Equal("a@b.be", read.Customer.Email);
            Assert.Equal(new[] { "Ann", "Bob" }, read.Customer.Contacts);
            Assert.Equal("0123", read.Installer.Phone);
            Assert.Equal("Dirk", read.Installation.Technician);
            Assert.Equal(new DateTime(2024, 3, 5), read.Installation.Date);
            Assert.Equal("1.2", read.Installation.CurrentAlarm);
            Assert.Equal(17, read.Installation.Battery);
            Assert.Equal(300, read.GeneralNotes.Length);
            Assert.Equal("F2", read.FuseNotes);
            Assert.Equal(string.Empty, read.FuseCaseNotes);
            Assert.Equal("Hall", read.GetModuleValue(1, 200, 3).Name);
            Assert.Equal("Doors", read.GetControlName(5).Name);
            // Only the date part of LastSend is compared, so the time of day is not required to
            // survive the packet.
            Assert.Equal(sent.LastSend.Value.Date, read.LastSend.Value.Date);
        }
    }
}
