/*
 * Tests shell parts that need no WPF objects. It checks the licence status computed by
 * LicenseData, the fixed-size queue, and whether compiled XAML pages and the pictures they name
 * are in the assembly's g.resources. The page test reads the XAML sources, so it climbs from the
 * test binaries to the source folder.
 */
using MD2400SA.Data;
using MD2400SA.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The built pages, the licence decision and the fixed-size queue, along paths that touch no WPF type.</summary>
    public class ShellTests
    {
        /// <summary>
        /// Builds a LicenseData with fixed first texts and only the inputs the status depends on
        /// varied.
        /// </summary>
        static LicenseData.LicenseStatus Status(bool found, bool clockSetBack, DateTime end, string code, string driverCode)
        {
            return new LicenseData("n", "c", end, code, found, clockSetBack, false, false, false, new List<string>(), driverCode).Status;
        }

        [Fact]
        public void NoLicenceFileIsNoneEvenWhenTheEmptyCodesMatch()
        {
            // Without a file the code stays empty; a machine without a volume serial has an empty driver code too.
            Assert.Equal(LicenseData.LicenseStatus.NONE, Status(false, false, DateTime.Now.AddYears(1), "", ""));
        }

        [Fact]
        public void ClockSetBackIsCheatingEvenWithAValidLicence()
        {
            // Matching codes and a future end date do not outweigh a clock that was set back.
            Assert.Equal(LicenseData.LicenseStatus.CHEATING, Status(true, true, DateTime.Now.AddYears(1), "1a2b", "1a2b"));
        }

        [Fact]
        public void LicenceWithAPassedEndDateIsExpired()
        {
            // The codes match, but an end date one day back gives EXPIRED.
            Assert.Equal(LicenseData.LicenseStatus.EXPIRED, Status(true, false, DateTime.Now.AddDays(-1), "1a2b", "1a2b"));
        }

        [Fact]
        public void QueueDropsTheOldestAndClearKeepsLast()
        {
            FixedSizedQueue<int> queue = new FixedSizedQueue<int>(2);
            queue.Enqueue(1);
            queue.Enqueue(2);
            // With capacity 2, the third item pushes out the oldest, 1.
            queue.Enqueue(3);
            Assert.Equal(new List<int>() { 2, 3 }, queue.List());

            queue.Clear();

            Assert.Equal(0, queue.Count);
            // Last still gives 3 after Clear, so it is kept apart from the queue's items.
            Assert.Equal(3, queue.Last);
        }

        [Fact]
        public void StartPageAndThePicturesPagesNameAreBuiltWhereTheyAreAsked()
        {
            HashSet<string> built = new HashSet<string>();
            // Collects the resource keys of the compiled pages; they are compared below against
            // lower-cased paths ending in .baml.
            using (ResourceReader reader = new ResourceReader(typeof(PcConfig).Assembly.GetManifestResourceStream("MD2400SA.g.resources")))
                foreach (DictionaryEntry entry in reader)
                    built.Add((string)entry.Key);
            string src = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test's base directory until a parent holds the 002_MD2400SA folder.
            while (!Directory.Exists(Path.Combine(src, "002_MD2400SA")))
                src = Path.GetDirectoryName(src.TrimEnd(Path.DirectorySeparatorChar));
            src = Path.Combine(src, "002_MD2400SA", "src");

            // App.xaml's StartupUri names the start page, and the pattern drops its leading slash
            // and .xaml.
            string start = Regex.Match(File.ReadAllText(Path.Combine(src, "App.xaml")), "StartupUri=\"/([^\"]+)\\.xaml\"").Groups[1].Value;
            Assert.Contains(start.ToLowerInvariant() + ".baml", built);
            foreach (string page in Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories))
            {
                // Relative to the page: the folder it is built in.
                string folder = Path.GetDirectoryName(page).Substring(src.Length).Replace('\\', '/').Trim('/').ToLowerInvariant() + "/";
                // Pages not built into the assembly are skipped.
                if (!built.Contains(folder + Path.GetFileNameWithoutExtension(page).ToLowerInvariant() + ".baml"))
                    continue;
                // The pattern takes only plain .png file names, leaving out bindings with braces
                // and paths with ':' or '/'. Each picture must then be built under the page's own
                // folder.
                foreach (Match picture in Regex.Matches(File.ReadAllText(page), "Source=\"([^\"{:/]+\\.png)\""))
                    Assert.Contains(folder + picture.Groups[1].Value.ToLowerInvariant(), built);
            }
        }
    }
}
