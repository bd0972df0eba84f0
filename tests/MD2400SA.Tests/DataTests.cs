/*
 * Tests the data classes without windows. They cover CSV validity on lines parsed by Read, a CSV
 * export and import round trip through ParameterSA, and month-of-manufacture and drift decoding on
 * DetectorAnalog. They also cover Personalia address splitting. The static constructor loads the
 * program texts before any test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;
using MisaVia;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The data classes behind CSV import, the drift and month-of-manufacture scans and the saved file.</summary>
    public class DataTests
    {
        static DataTests()
        {
            TestProgram.LoadTexts();
        }

        /// <summary>Fills CsvData from lines the way the Home import does.</summary>
        static CsvData Read(params string[] lines)
        {
            CsvData data = new CsvData();
            foreach (string[] c in lines.Select(l => l.Split(';')))
            {
                // Only C, G and D lines are read and other kinds are skipped; a short line or a
                // non-numeric field throws.
                switch (c[0])
                {
                    case "C": data.CentralName = c[1]; break;
                    case "G": data.Groups.Add(new CsvNumberName(int.Parse(c[1]), c[2])); break;
                    case "D": data.Detectors.Add(new CsvDetector(int.Parse(c[1]), int.Parse(c[2]), c[3], int.Parse(c[4]))); break;
                }
            }
            return data;
        }

        [Fact]
        public void CsvWithOneBadGroupNumberGivesOneErrorNamingIt()
        {
            // The valid set first, so the single error below is down to group 70 alone.
            Assert.Empty(Read("C;Central", "G;5;Hall", "D;1;12;Door;5").CheckValid());

            List<CsvErrorWarning> messages = Read("C;Central", "G;5;Hall", "G;70;Attic").CheckValid();
            CsvErrorWarning error = Assert.Single(messages);
            Assert.True(error.Error);
            Assert.Contains("70", error.Value);
        }

        [Fact]
        public void CsvNameTooLongOnlyWarnsBecauseTheImportCutsIt()
        {
            CsvErrorWarning warning = Assert.Single(Read("G;5;" + new string('a', 21)).CheckValid());
            Assert.False(warning.Error);
        }

        [Fact]
        public void CsvExportOfAnUnnamedUngroupedDetectorImportsBackToTheSameSet()
        {
            ParameterSA p = new ParameterSA();
            // Detector at address 7 in zone 2, which is Zones[1], with no name and group 0.
            p.AddDetectors(2, new List<Detector> { new Detector(7, 2) }, false, false, false);
            // Each detector line as the Home export writes it: "D;2;7;;0".
            CsvData data = Read(p.Zones.SelectMany(z => z.Detectors.Select(d => $"D;{z.Number};{d.Address};{d.Name};{d.Group}")).ToArray());
            Assert.Empty(data.CheckValid());

            // The import's apply step for a detector the set holds.
            CsvDetector read = data.Detectors.Single();
            p.AddGroups(new List<int> { read.Group });
            // Group 0 means no group: AddGroups adds none for it, and ChangeGroup to the group the
            // detector already has returns false.
            Assert.False(p.ChangeGroup(new List<Tuple<Detector, int>> { Tuple.Create(p.Zones[1].Detectors.Single(), read.Group) }, false));
            Assert.Empty(p.Groups);
            Assert.Equal(0, p.Zones[1].Detectors.Single().Group);
        }

        [Fact]
        public void MonthOfManufactureWaitsForBothWordsAndTakesBit8FromWord7()
        {
            DetectorAnalog da = new DetectorAnalog(1, 12, "Door", false);
            da.MonthOfManufactureData1 = 0x05;
            Assert.Equal(string.Empty, da.MonthOfManufacture);

            // Bit 7 of the second word, 0x80, becomes bit 8 of the count, so 0x05 becomes 0x105.
            da.MonthOfManufactureData2 = 0x80;
            // 0x105 = 261 months after January 1998.
            Assert.Equal(new DateTime(2019, 10, 1).ToString("MM/yyyy"), da.MonthOfManufacture);
        }

        [Fact]
        public void DriftLevelCountsFivePercentAStepUpTo100()
        {
            DetectorAnalog da = new DetectorAnalog(1, 3, "Hall", false);
            // -1 until an analog value has been set.
            Assert.Equal(-1, da.DriftPercentage);

            // Level 14 at five percent a step gives 70; level 31 would give 155 and is capped at
            // 100.
            da.SetAnalogValueLevel(14, 0);
            Assert.Equal(70, da.DriftPercentage);
            da.SetAnalogValueLevel(31, 0);
            Assert.Equal(100, da.DriftPercentage);
        }

        [Fact]
        public void AddressAlwaysHasTwoLinesAndSplitsAtTheFirstBreak()
        {
            // The personalia screen reads the second line as Address.Split(NewLine)[1].
            Personalia p = new Personalia { Address = "Main street 1" };
            Assert.Equal(string.Empty, p.Address.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[1]);

            // Only the first break splits, so AddressLine2 keeps the rest with its inner break.
            p.Address = "Main street 1" + Environment.NewLine + "1000 City" + Environment.NewLine + "Belgium";
            Assert.Equal("Main street 1", p.AddressLine1);
            Assert.Equal("1000 City" + Environment.NewLine + "Belgium", p.AddressLine2);
        }
    }
}
