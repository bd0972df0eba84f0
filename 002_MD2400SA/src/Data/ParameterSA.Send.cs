/*
 * Turns the parameter set into the ordered list of packets for the upload. GetSendValues builds
 * each page body as a byte list starting with its page number, with DetectorPage and NvmPages
 * building pages 13 and 16. PageValue then wraps every body in a 0x23 IO packet, paired with the
 * reply codes to wait for. Strings go into fixed-length fields, and numbers go as nibbles or
 * inverse address bytes, in the layouts the download reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MisaVia;
using MisaVia.Detector.NVM;
using MisaVia.Protocol;

namespace MD2400SA.Data
{
    /// <summary>
    /// The upload: one 0x23 packet per page, with Body[0] the page number (003 PARAM_CODE) and the
    /// layouts WindowDownload reads, so that downloading the pages gives the set back.
    /// </summary>
    public partial class ParameterSA
    {
        private const byte CODE_PARAMETER_DATA = 0x23;
        /// <summary>
        /// Every page's reply list holds its expected code with CODE_ABORT beside it.
        /// </summary>
        private const byte CODE_ACKNOWLEDGE = 0x01;
        private const byte CODE_ABORT = 0x6A;

        /// <summary>
        /// Page order: start (1), options (5-9), zones (10), groups (11), levels (12), detectors
        /// (13, an empty zone as 003 ToByteArrayEmptyZone), NVM (16), lines (3), fail-safes (4),
        /// documentation (14), the service status question (17), the two answers WindowUpload
        /// chooses between (19) and stop (2). The panel answers 17 with page 18; Yes sends both
        /// page-19 packets, No only the second. Their bodies cannot be derived: 1 puts the
        /// detectors back in service, 0 leaves them.
        /// </summary>
        public List<SendValue> GetSendValues()
        {
            List<List<byte>> pages = new List<List<byte>>();

            pages.Add(new List<byte>() { 1 });

            List<byte> names = new List<byte>() { 5 };
            // Each name fills a field of its maximum length, so the option bytes after it sit at
            // fixed offsets.
            names.AddRange(Utils.GetByteListFromStringSA(CentralName, Constants.CENTRAL_MAX_LENGTH, 0));
            names.AddRange(Utils.GetByteListFromStringSA(ProjectName, Constants.PROJECT_MAX_LENGTH, 0));
            // The nine option bytes follow the two names in exactly this order; Bit turns each
            // boolean into 0 or 1.
            names.AddRange(new byte[] { Bit(Buzzer), Bit(SummerWinter), (byte)CentralType, Bit(AutomaticResetFault), Bit(SilenceAlwaysService),
                (byte)SireneControl, Bit(ResetAlwaysPossible), Bit(LevelTwoAlwaysControllable), Bit(BuzzerAndGeneralAlarmRelay) });
            pages.Add(names);

            pages.Add(new List<byte>() { 6, (byte)GeneralControl, (byte)SilenceControl });
            pages.Add(new List<byte>() { 7, (byte)RepeatPanel1, (byte)RepeatPanel2, (byte)RelayCard1, (byte)RelayCard2, (byte)ZoneCard1,
                (byte)ZoneCard2, (byte)SupplyCheck, (byte)EAM, (byte)SIA });

            List<byte> security = new List<byte>() { 8 };
            // Access codes take 4 bytes each and the Bluetooth field 16.
            security.AddRange(Utils.GetByteListFromStringSA(AccesCode1, 4, 0));
            security.AddRange(Utils.GetByteListFromStringSA(AccesCode2, 4, 0));
            security.AddRange(Utils.GetByteListFromStringSA(BlueTooth, 16, 0));
            pages.Add(security);

            // The reaction time goes as one byte, so only 0 to 255 arrive unchanged; 300 would
            // arrive as 44.
            pages.Add(new List<byte>() { 9, Bit(EvacDirectSwitch), (byte)EvacDirectTime.Hour, (byte)EvacDirectTime.Minute, (byte)EvacReactionTimeMinutes });

            foreach (Zone zone in Zones)
            {
                List<byte> page = new List<byte>() { 10, (byte)zone.Number };
                page.AddRange(Utils.GetByteListFromStringSA(zone.Name, Constants.ZONE_MAX_LENGTH, 0));
                page.AddRange(new byte[] { Bit(zone.Sprinkler), Bit(zone.ZoneFault), (byte)zone.Resistance });
                pages.Add(page);
            }

            foreach (Group group in Groups)
            {
                List<byte> page = new List<byte>() { 11, (byte)group.Number };
                page.AddRange(Utils.GetByteListFromStringSA(group.Name, Constants.GROUP_MAX_LENGTH, 0));
                page.AddRange(new byte[] { (byte)group.Control, Bit(group.EvacDelayed) });
                pages.Add(page);
            }

            foreach (Level level in Levels)
            {
                List<byte> page = new List<byte>() { 12, (byte)level.Number };
                page.AddRange(Utils.GetByteListFromStringSA(level.Name, Constants.LEVEL_MAX_LENGTH, 0));
                page.Add((byte)level.Type);
                // Thresholds 2 to 7 each send only the first two nibbles, low first, which is
                // their low byte. For example, 0x1A3 sends 3 and A and loses the 1. ThreshHoldMax
                // sends all its nibbles.
                foreach (int value in new int[] { level.ThreshHold2, level.ThreshHold3, level.ThreshHold4, level.ThreshHold5, level.ThreshHold6, level.ThreshHold7 })
                {
                    page.AddRange(Utils.SplitShortToNibbles(value).Take(2));
                }
                page.AddRange(Utils.SplitShortToNibbles(level.ThreshHoldMax));
                pages.Add(page);
            }

            foreach (Zone zone in Zones)
            {
                // An empty zone still gets one page 13: address bytes 0, 0, its zone number and 48
                // zero bytes. Every zone therefore has at least one detector page.
                if (zone.Detectors.Count == 0)
                {
                    List<byte> empty = new List<byte>() { 13, 0, 0, (byte)zone.Number };
                    empty.AddRange(new byte[48]);
                    pages.Add(empty);
                }
                zone.Detectors.ForEach(d => pages.Add(DetectorPage(d)));
            }

            // Only detectors whose type has an NVM are visited, and NvmPages adds nothing for one
            // whose values all equal their defaults.
            foreach (Detector detector in Zones.SelectMany(z => z.Detectors).Where(d => d.Type.NVM != null))
            {
                pages.AddRange(NvmPages(detector));
            }

            for (int index = 0; index < Drivers.Count; index++)
            {
                DriverLine line = Drivers[index];
                List<byte> page = new List<byte>() { 3, (byte)index, (byte)line.Control };
                // Flags go as nibbles in two steps, the second shifted down 16 bits, so
                // AlarmSilence's 0x20000 arrives as 0 in the first group and 2 in the second.
                page.AddRange(Utils.SplitShortToNibbles(line.Flags));
                page.AddRange(Utils.SplitShortToNibbles(line.Flags >> 16));
                page.Add((byte)line.Module);
                page.AddRange(line.Address.SplitValueInverse());
                page.Add((byte)line.Zone);
                // PositionRelay travels as two plain bytes (WindowDownload); 16 relay bits.
                page.Add((byte)(line.PositionRelay & 0xFF));
                page.Add((byte)((line.PositionRelay >> 8) & 0xFF));
                page.AddRange(line.RelayValues);
                pages.Add(page);
            }

            // Item2 of the key goes as the address bytes and Item1 as one byte after them. Two
            // zero bytes follow, then the value low byte first: 0x0102 goes as 2, 1.
            foreach (KeyValuePair<Tuple<int, int>, int> failSafe in Docu.GetFailSafes())
            {
                List<byte> page = new List<byte>() { 4 };
                page.AddRange(failSafe.Key.Item2.SplitValueInverse());
                page.AddRange(new byte[] { (byte)failSafe.Key.Item1, 0, 0, (byte)(failSafe.Value & 0xFF), (byte)((failSafe.Value >> 8) & 0xFF) });
                pages.Add(page);
            }

            // Documentation in 100-byte packets [14, number, total, data] (003 Parameters.Dossier).
            // 003 padded with 10; Docu.Parse reads 10 as a record, so 0 (its padding) is used.
            List<byte> docu = Docu.Packet();
            // Ceiling division: 250 bytes give 3 packets of 100, 100 and 50, the last padded with
            // zeros to 103 bytes. Empty documentation gives no page 14.
            int total = (docu.Count + 99) / 100;
            for (int packet = 0; packet < total; packet++)
            {
                List<byte> page = new List<byte>() { 14, (byte)(packet + 1), (byte)total };
                page.AddRange(docu.Skip(packet * 100).Take(100));
                while (page.Count < 103) page.Add(0);
                pages.Add(page);
            }

            List<SendValue> result = pages.Select(p => PageValue(p, CODE_ACKNOWLEDGE)).ToList();
            // Page 17 alone waits for CODE_PARAMETER_DATA, because the panel answers it with its
            // page 18 rather than an acknowledge.
            result.Add(PageValue(new List<byte>() { 17 }, CODE_PARAMETER_DATA));
            result.Add(PageValue(new List<byte>() { 19, 1 }, CODE_ACKNOWLEDGE));
            result.Add(PageValue(new List<byte>() { 19, 0 }, CODE_ACKNOWLEDGE));
            result.Add(PageValue(new List<byte>() { 2 }, CODE_ACKNOWLEDGE));
            return result;
        }

        /// <summary>
        /// Every page travels in a PcConfig group, Normal code IO packet with code 0x23, waiting
        /// for the given reply or CODE_ABORT.
        /// </summary>
        private static SendValue PageValue(List<byte> body, byte reply)
        {
            return new SendValue(Packets.CreateIoPacket((byte)IoGroup.PcConfig, (byte)IoCode.Normal, 0, CODE_PARAMETER_DATA, 0, body),
                new List<byte>() { reply, CODE_ABORT });
        }

        private static byte Bit(bool value)
        {
            return value ? (byte)1 : (byte)0;
        }

        /// <summary>Page 13; group and level go 0-based, as WindowDownload adds 1 back.</summary>
        private static List<byte> DetectorPage(Detector d)
        {
            List<byte> page = new List<byte>() { 13 };
            page.AddRange(d.Address.SplitValueInverse());
            page.Add((byte)d.Zone);
            page.AddRange(Utils.SplitShortToNibbles(d.Type.ApolloFullCode));
            // Math.Max keeps group and level 0 from going to -1, so group 0 (no group) and group 1
            // both send 0.
            page.AddRange(new byte[] { (byte)d.Behaviour, (byte)Math.Max(d.Group - 1, 0), (byte)d.Scans, (byte)d.EvacIntervention,
                (byte)Math.Max(d.Level - 1, 0), Bit(d.Active), Bit(d.LED),
                (byte)(Bit(d.Wireless) | (Bit(d.IS) << 1) | (Bit(d.CustomerCodeDetection) << 2)) });
            page.AddRange(d.DetectorDependancyDetector.SplitValueInverse());
            page.AddRange(new byte[] { (byte)d.DetectorDependancyZone, (byte)d.GroupDependant, (byte)d.SireneGroupNumber, (byte)d.TimeOutService });
            page.AddRange(Utils.GetByteListFromStringSA(d.Name, Constants.DETECTOR_MAX_LENGTH, 0));
            page.Add((byte)d.Control);
            page.Add((byte)d.Type.WeldenixCode);
            return page;
        }

        /// <summary>
        /// Page 16 per NVM page with changed words (003 Device.GetNVMTransferPages): address,
        /// zone, page, the change mask as 4 nibbles, then every word as two nibbles, low first.
        /// </summary>
        private static List<List<byte>> NvmPages(Detector d)
        {
            List<List<byte>> result = new List<List<byte>>();
            for (int p = 0; p < SoteriaNVM.PAGES; p++)
            {
                int mask = 0;
                for (int i = 0; i < SoteriaNVM.PAGE_SIZE; i++)
                {
                    SoteriaNVMValue cell = d.Type.NVM.GetValue(p, i);
                    // Bit i marks word i as differing from its default; words 0 and 3 changed give
                    // mask 0x9.
                    mask = mask.SetBit(i, cell.Value != cell.Default);
                }
                // A page with no changed word is not sent at all.
                if (mask != 0)
                {
                    List<byte> page = new List<byte>() { 16 };
                    page.AddRange(d.Address.SplitValueInverse());
                    page.AddRange(new byte[] { (byte)d.Zone, (byte)p });
                    page.AddRange(Utils.SplitShortToNibbles(mask));
                    for (int i = 0; i < SoteriaNVM.PAGE_SIZE; i++)
                    {
                        // Every word of the page goes out, changed or not, each as its low byte in
                        // two nibbles.
                        page.AddRange(Utils.SplitShortToNibbles(d.Type.NVM.GetValue(p, i).Value).Take(2));
                    }
                    result.Add(page);
                }
            }
            return result;
        }
    }
}
