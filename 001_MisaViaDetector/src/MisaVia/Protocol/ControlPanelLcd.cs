/*
 * Builds the outgoing messages of the control-panel LCD exchange as SendValue objects. Each static
 * method packs its arguments into an ordered byte list and passes it to Packets.CreateIoPacket,
 * along with the fixed type code CpLcdCodeV3, the destination and source bytes, one
 * CentralPanelLcdCode command byte and a user byte. Each SendValue also gets a second byte list.
 * Requests put the code of their matching reply there; AskVersion lists Version and AskUserName
 * lists UserName. Commands list SendValueAns.Erase, and several status messages list Erase only
 * when the destination is non-zero. The class holds no fields, and the order of Add calls in each
 * method is the payload layout, so moving one changes the bytes on the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MisaVia.Protocol
{
    public static class ControlPanelLcd
    {
        /// <summary>
        /// Answers a received message with the AckNak command. The single payload byte is the
        /// caller's code, the user byte is 0 and the second list is empty.
        /// </summary>
        public static SendValue Ack(byte destination, byte source, byte code)
        {
            List<byte> info = new List<byte>();
            info.Add(code);
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AckNak, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Absent notice with no payload, user 0 and an empty second list.
        /// </summary>
        public static SendValue Absent(byte destination, byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Absent, (byte)0, new List<byte>()), new List<byte>());
        }

        /// <summary>
        /// Ok with no payload. Its second list is the only one in this class that combines a reply
        /// code, Restarted, with SendValueAns.Erase.
        /// </summary>
        public static SendValue Ok(byte destination, byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Ok, (byte)0, new List<byte>()), new List<byte>() { (byte)CentralPanelLcdCode.Restarted, (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Restarted carries the user in the header's user byte rather than in the payload, and it
        /// has no body.
        /// </summary>
        public static SendValue Restarted(byte destination, byte source, byte user)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Restarted, user, new List<byte>()), new List<byte>());
        }

        /// <summary>
        /// The asking user goes in the header user byte and the user being asked about is the one
        /// payload byte. UserName is listed as the paired reply, and the UserName method below
        /// builds it.
        /// </summary>
        public static SendValue AskUserName(byte destination, byte source, byte user, byte askuser)
        {
            List<byte> info = new List<byte>();
            info.Add(askuser);
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskUserName, user, info), new List<byte>() { (byte)CentralPanelLcdCode.UserName });
        }

        /// <summary>
        /// Reply to AskUserName. The user number moves into the payload ahead of the name, which is
        /// converted with a length argument of 20, and the header user byte is 0.
        /// </summary>
        public static SendValue UserName(byte destination, byte source, byte user, string name)
        {
            List<byte> info = new List<byte>();
            info.Add(user);
            info.AddRange(Utils.GetByteListFromString(name, 20, 0));
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.UserName, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// The header carries the acting user and the payload carries the user whose code changes.
        /// The code string follows, converted with a length argument of 6, and Erase is always
        /// listed.
        /// </summary>
        public static SendValue ChangeUserCode(byte destination, byte source, byte user, byte changeuser, string code)
        {
            List<byte> info = new List<byte>();
            info.Add(changeuser);
            info.AddRange(Utils.GetByteListFromString(code, 6, 0));
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ChangeUserCode, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// The payload is a count byte followed by each user's Packet bytes in list order. An empty
        /// list sends only a 0 count, and Convert.ToByte throws OverflowException when the list
        /// holds more than 255 users, before any packet is built.
        /// </summary>
        public static SendValue Users(byte destination, byte source, List<CpUser> users)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(Convert.ToByte(users.Count));
            foreach (var user in users)
            {
                info.AddRange(user.Packet());
            }

            // Erase is listed only for a non-zero destination: LedState sent to destination 5
            // lists Erase, while the same call to destination 0 leaves the second list empty.
            // LedState, GeneralInfo, Message, StartUp, SetLanguage and MessageStartup follow the
            // same rule.
            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Users, (byte)0, info), ans);
        }

        /// <summary>
        /// Two raw status bytes, general then other, passed through unchanged; Erase is listed only
        /// when the destination is non-zero.
        /// </summary>
        public static SendValue LedState(byte destination, byte source, byte general, byte other)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(general);
            info.Add(other);

            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.LedState, (byte)0, info), ans);
        }

        /// <summary>
        /// The bool becomes one byte, 1 for true and 0 for false, as Convert.ToByte does for every
        /// bool field in this class. Erase is always listed.
        /// </summary>
        public static SendValue SetSilenceControl(byte destination, byte source, byte user, bool control)
        {
            List<byte> info = new List<byte>();
            info.Add(Convert.ToByte(control));
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetSilenceControl, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Echoes the AskPeriphery selector as the first byte, then writes a count byte and each
        /// item's Packet bytes. More than 255 items makes Convert.ToByte throw, and an empty list
        /// sends the selector and a 0 count.
        /// </summary>
        public static SendValue Periphery(byte destination, byte source, AskPeripheryValue value, List<CpPeriphery> periphery)
        {
            List<byte> info = new List<byte>();
            info.Add(Convert.ToByte(value));
            info.Add(Convert.ToByte(periphery.Count));
            foreach (var item in periphery)
                info.AddRange(item.Packet());

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Periphery, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Writes source again as the first payload byte, although it is already passed as the
        /// header source. Both name strings use a length argument of 20, and the two bools become
        /// 0/1 bytes.
        /// </summary>
        public static SendValue GeneralInfo(byte destination, byte source, string name, GeneralInfoCentralType type, byte mainVersion, byte subVersion, bool silenceInControl, bool backbeep, string panelName)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(source);
            info.AddRange(Utils.GetByteListFromString(name, 20, 0));
            // type is an enum. Convert.ToByte converts its numeric value and throws
            // OverflowException if that value lies outside 0 to 255, as for every enum field in
            // this class.
            info.Add(Convert.ToByte(type));
            info.Add(mainVersion);
            info.Add(subVersion);
            info.Add(Convert.ToByte(silenceInControl));
            info.Add(Convert.ToByte(backbeep));
            info.AddRange(Utils.GetByteListFromString(panelName, 20, 0));

            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.GeneralInfo, (byte)0, info), ans);
        }

        /// <summary>
        /// Layout: the action enum, the raw type byte, who and what through Utils.SplitValue, then
        /// the text with a length argument of 80. That is the largest string field in this class.
        /// </summary>
        public static SendValue Message(byte destination, byte source, MessageAction action, byte type, int who, int what, string message)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(Convert.ToByte(action));
            info.Add(type);
            info.AddRange(Utils.SplitValue(who));
            info.AddRange(Utils.SplitValue(what));
            info.AddRange(Utils.GetByteListFromString(message, 80, 0));


            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Message, (byte)0, info), ans);
        }

        /// <summary>
        /// Empty request that names Version as its paired reply. The Version method below fills in
        /// the main and sub version bytes.
        /// </summary>
        public static SendValue AskVersion(byte destination, byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskVersion, (byte)0, new List<byte>()), new List<byte>() { (byte)CentralPanelLcdCode.Version });
        }

        /// <summary>
        /// StartUp and SetLanguage build identical payloads, a single language enum byte, and
        /// differ only in the command code.
        /// </summary>
        public static SendValue StartUp(byte destination, byte source, LanguageV3 language)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(Convert.ToByte(language));

            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.StartUp, (byte)0, info), ans);
        }

        public static SendValue SetLanguage(byte destination, byte source, LanguageV3 language)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(Convert.ToByte(language));

            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetLanguage, (byte)0, info), ans);
        }

        /// <summary>
        /// The message is converted with 32 as the third argument of GetByteListFromString, where
        /// every other string field in this class passes 0. The length argument here is 40.
        /// </summary>
        public static SendValue MessageStartup(byte destination, byte source, MessageStartupCode type, string message)
        {
            List<byte> info = new List<byte>();
            List<byte> ans = new List<byte>();

            info.Add(Convert.ToByte(type));
            info.AddRange(Utils.GetByteListFromString(message, 40, 32));

            if (destination != 0) ans.Add((byte)SendValueAns.Erase);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.MessageStartup, (byte)0, info), ans);
        }

        /// <summary>
        /// Has no paired reply code and no Erase entry, so its second list is empty even though the
        /// method is named as a request. The acting user goes in the header.
        /// </summary>
        public static SendValue AskTime(byte destination, byte source, byte user)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskTime, user, new List<byte>()), new List<byte>());
        }

        /// <summary>
        /// Payload is six bytes in order: year, month, day, hour, minute, second. The year is
        /// stored as its offset from 2000, and Erase is always listed.
        /// </summary>
        public static SendValue SetTime(byte destination, byte source, byte user, DateTime datetime)
        {
            List<byte> info = new List<byte>();

            // A year 24 past 2000 is sent as 24. The cast keeps only the low 8 bits in the default
            // unchecked context, so a year 256 past 2000 is sent as 0 and a year before 2000 wraps
            // to a high value instead of throwing.
            info.Add((byte)(datetime.Year - 2000));
            info.Add((byte)datetime.Month);
            info.Add((byte)datetime.Day);
            info.Add((byte)datetime.Hour);
            info.Add((byte)datetime.Minute);
            info.Add((byte)datetime.Second);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetTime, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Reply to AskVersion: main version, then sub version, with the caller's user in the
        /// header.
        /// </summary>
        public static SendValue Version(byte destination, byte source, byte user, byte mainVersion, byte subVersion)
        {
            List<byte> info = new List<byte>();

            info.Add(mainVersion);
            info.Add(subVersion);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Version, user, info), new List<byte>());
        }

        /// <summary>
        /// Request addressed by zone byte and detector number, with the direction enum last. Its
        /// paired reply is NextPreviousDetectorState, which the NextPreviousDetectorStState method
        /// builds.
        /// </summary>
        public static SendValue AskNextPreviousDetectorState(byte destination, byte source, byte user, byte zone, int detectorNumber, DetectorNextPreviousState state)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));
            info.Add(Convert.ToByte(state));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskNextPreviousDetectorState, user, info), new List<byte>() { (byte)CentralPanelLcdCode.NextPreviousDetectorState });
        }

        /// <summary>
        /// Reply that carries only the zone and the detector number, in the same order as the
        /// request's first two fields.
        /// </summary>
        public static SendValue NextPreviousDetectorStState(byte destination, byte source, byte zone, int detector)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detector));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.NextPreviousDetectorState, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Nine fields in fixed order: central, its name (length 20), status, message (32),
        /// detector, detector name (50), zone, group and group name (32). The length arguments for
        /// detector and group names match those in DetectorStState, ReportDetectorTest and
        /// GroupName.
        /// </summary>
        public static SendValue ReportDetector(byte destination, byte source, byte central, string centralName, byte status, string message, int detector, string detectorName, byte zone, int group, string groupName)
        {
            List<byte> info = new List<byte>();

            info.Add(central);
            info.AddRange(Utils.GetByteListFromString(centralName, 20, 0));
            info.Add(status);
            info.AddRange(Utils.GetByteListFromString(message, 32, 0));
            info.AddRange(Utils.SplitValue(detector));
            info.AddRange(Utils.GetByteListFromString(detectorName, 50, 0));
            info.Add(zone);
            info.AddRange(Utils.SplitValue(group));
            info.AddRange(Utils.GetByteListFromString(groupName, 32, 0));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ReportDetector, (byte)0, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Paging request: the pointer through SplitValue, then the test and next flags as 0/1
        /// bytes. TestServiceState is the paired reply.
        /// </summary>
        public static SendValue AskTestServiceState(byte destination, byte source, byte user, int pointer, bool test, bool next)
        {
            List<byte> info = new List<byte>();

            info.AddRange(Utils.SplitValue(pointer));
            info.Add(Convert.ToByte(test));
            info.Add(Convert.ToByte(next));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskTestServiceState, user, info), new List<byte>() { (byte)CentralPanelLcdCode.TestServiceState });
        }

        /// <summary>
        /// Repeats the request's pointer, test and next fields, then writes a group count byte and
        /// each group's Packet bytes. More than 255 groups makes Convert.ToByte throw, and an empty
        /// list ends with a 0 count.
        /// </summary>
        public static SendValue TestServiceState(byte destination, byte source, int pointer, bool test, bool next, List<CpGroupState> groups)
        {
            List<byte> info = new List<byte>();

            info.AddRange(Utils.SplitValue(pointer));
            info.Add(Convert.ToByte(test));
            info.Add(Convert.ToByte(next));
            info.Add(Convert.ToByte(groups.Count));
            foreach (var group in groups)
            {
                info.AddRange(group.Packet());
            }

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.TestServiceState, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Writes the central, its name (20), the test flag as 0/1, then three text fields, each
        /// converted with a length argument of 32. Erase is always listed.
        /// </summary>
        public static SendValue ReportTestService(byte destination, byte source, byte central, string centralName, bool test, string message, string info1, string info2)
        {
            List<byte> info = new List<byte>();

            info.Add(central);
            info.AddRange(Utils.GetByteListFromString(centralName, 20, 0));
            info.Add(Convert.ToByte(test));
            info.AddRange(Utils.GetByteListFromString(message, 32, 0));
            info.AddRange(Utils.GetByteListFromString(info1, 32, 0));
            info.AddRange(Utils.GetByteListFromString(info2, 32, 0));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ReportTestService, (byte)0, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Asks about one relay card, named by the single payload byte. RelayState is the paired
        /// reply.
        /// </summary>
        public static SendValue AskRelayState(byte destination, byte source, byte user, byte relaycard)
        {
            List<byte> info = new List<byte>();

            info.Add(relaycard);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskRelayState, user, info), new List<byte>() { (byte)CentralPanelLcdCode.RelayState });
        }

        /// <summary>
        /// Payload: the removal type enum, central, a raw stateFault byte, detectorInfo1 through
        /// SplitValue, then zoneInfo2 as one byte. Because zoneInfo2 is a byte, it can only range
        /// from 0 to 255.
        /// </summary>
        public static SendValue RemoveReport(byte destination, byte source, RemoveReportType type, byte central, byte stateFault, int detectorInfo1, byte zoneInfo2)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(type));
            info.Add(central);
            info.Add(stateFault);
            info.AddRange(Utils.SplitValue(detectorInfo1));
            info.Add(zoneInfo2);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.RemoveReport, (byte)0, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// faultName uses a length argument of 19, not the 20 used for centralName. info1 goes
        /// through SplitValue and info2 is one raw byte.
        /// </summary>
        public static SendValue ReportGeneral(byte destination, byte source, byte central, string centralName, byte fault, string faultName, string faultMessage, int info1, byte info2)
        {
            List<byte> info = new List<byte>();

            info.Add(central);
            info.AddRange(Utils.GetByteListFromString(centralName, 20, 0));
            info.Add(fault);
            info.AddRange(Utils.GetByteListFromString(faultName, 19, 0));
            info.AddRange(Utils.GetByteListFromString(faultMessage, 32, 0));
            info.AddRange(Utils.SplitValue(info1));
            info.Add(info2);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ReportGeneral, (byte)0, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Uses the same detector, zone, name and group fields as ReportDetector, but leads with
        /// the detector number rather than the zone. It ends with the raw analog and level bytes.
        /// </summary>
        public static SendValue ReportDetectorTest(byte destination, byte source, int detector, byte zone, string detectorName, int group, string groupName, byte analog, byte level)
        {
            List<byte> info = new List<byte>();

            info.AddRange(Utils.SplitValue(detector));
            info.Add(zone);
            info.AddRange(Utils.GetByteListFromString(detectorName, 50, 0));
            info.AddRange(Utils.SplitValue(group));
            info.AddRange(Utils.GetByteListFromString(groupName, 32, 0));
            info.Add(analog);
            info.Add(level);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ReportDetectorTest, (byte)0, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// The int status goes through SplitShortToNibbles rather than SplitValue. The detector
        /// type fields in DetectorName, DetectorType and SetDetectorType are encoded the same way.
        /// </summary>
        public static SendValue RelayState(byte destination, byte source, byte relaycard, int status)
        {
            List<byte> info = new List<byte>();

            info.Add(relaycard);
            info.AddRange(Utils.SplitShortToNibbles(status));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.RelayState, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// The paired reply is DetectorStState alone. AskDetectorFromGroup pairs with the same code
        /// but adds TypeCode.SocketV3.
        /// </summary>
        public static SendValue AskDetectorState(byte destination, byte source, byte user, byte zone, int detectorNumber)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskDetectorState, user, info), new List<byte>() { (byte)CentralPanelLcdCode.DetectorStState });
        }

        /// <summary>
        /// Order: zone, detector, name (50), group, group name (32), the out-of-service and in-test
        /// flags as separate 0/1 bytes, then the raw analog byte. GroupName and ZoneName instead
        /// pack their flags into one status byte.
        /// </summary>
        public static SendValue DetectorStState(byte destination, byte source, byte zone, int detector, string detectorName, int group, string groupName, bool outService, bool inTest, byte analog)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detector));
            info.AddRange(Utils.GetByteListFromString(detectorName, 50, 0));
            info.AddRange(Utils.SplitValue(group));
            info.AddRange(Utils.GetByteListFromString(groupName, 32, 0));
            info.Add(Convert.ToByte(outService));
            info.Add(Convert.ToByte(inTest));
            info.Add(analog);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.DetectorStState, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Key press sent as one enum byte, with the acting user in the header and Erase always
        /// listed.
        /// </summary>
        public static SendValue Key(byte destination, byte source, byte user, CpKeyValue key)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(key));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.Key, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// on becomes 1 or 0 in the payload. EvacuationSirenes instead encodes its on/off choice in
        /// the command code.
        /// </summary>
        public static SendValue EvacuationState(byte destination, byte source, byte user, bool on)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(on));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.EvacuationState, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Writes a new name for the detector at the given zone and number. The name uses the
        /// length argument of 50 used for every detector name in this class.
        /// </summary>
        public static SendValue ProgramDetectorName(byte destination, byte source, byte user, byte zone, int detectorNumber, string name)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));
            info.AddRange(Utils.GetByteListFromString(name, 50, 0));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ProgramDetectorName, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Range request over detectorNumberStart to detectorNumberStop in one zone.
        /// AnalogValueZone is the paired reply.
        /// </summary>
        public static SendValue AskZoneAnalogValue(byte destination, byte source, byte user, byte zone, int detectorNumberStart, int detectorNumberStop)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumberStart));
            info.AddRange(Utils.SplitValue(detectorNumberStop));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskZoneAnalogValue, user, info), new List<byte>() { (byte)CentralPanelLcdCode.AnalogValueZone });
        }
        /// <summary>
        /// Repeats zone, start and stop, then appends each detector's Packet bytes with no count
        /// byte, unlike Users, Periphery and TestServiceState. An empty list sends only the zone,
        /// start and stop.
        /// </summary>
        public static SendValue AnalogValueZone(byte destination, byte source, byte zone, int detectorStart, int detectorStop, List<ZoneAnalogValue> detectors)
        {
            List<byte> info = new List<byte>();
            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorStart));
            info.AddRange(Utils.SplitValue(detectorStop));
            foreach (var detector in detectors)
            {
                info.AddRange(detector.Packet());
            }

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AnalogValueZone, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Its paired-reply list holds two entries: the DetectorName command code and the
        /// TypeCode.SocketV3 type code. AskGroupName, AskDetectorFromGroup, AskCentralName and
        /// AskZoneName use the same two-entry pattern.
        /// </summary>
        public static SendValue AskDetetectorName(byte destination, byte source, byte user, byte zone, int detectorNumber)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskDetectorName, user, info), new List<byte>() { (byte)CentralPanelLcdCode.DetectorName, (byte)TypeCode.SocketV3 });
        }

        /// <summary>
        /// Reply to AskDetetectorName: zone, detector, name (50), then the detector type through
        /// SplitShortToNibbles.
        /// </summary>
        public static SendValue DetectorName(byte destination, byte source, byte zone, int detector, string detectorName, int detectorType)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detector));
            info.AddRange(Utils.GetByteListFromString(detectorName, 50, 0));
            info.AddRange(Utils.SplitShortToNibbles(detectorType));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.DetectorName, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Sends the group number alone, through SplitValue. It pairs with GroupName and
        /// TypeCode.SocketV3.
        /// </summary>
        public static SendValue AskGroupName(byte destination, byte source, byte user, int group)
        {
            List<byte> info = new List<byte>();

            info.AddRange(Utils.SplitValue(group));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskGroupName, user, info), new List<byte>() { (byte)CentralPanelLcdCode.GroupName, (byte)TypeCode.SocketV3 });
        }

        /// <summary>
        /// Reply to AskGroupName: group, group name (32), the packed status byte, then the total,
        /// out-of-service and in-test detector counts, each through SplitValue.
        /// </summary>
        public static SendValue GroupName(byte destination, byte source, int group, string groupName, bool outService, bool inTest, int totalDetector, int outServiceDetector, int inTestDetector)
        {
            List<byte> info = new List<byte>();
            byte status = 0;

            // status starts at 0, and Utils.SetBit is given position 0 for outService and position
            // 1 for inTest. Each result passes through Convert.ToByte, which throws if SetBit
            // returns a value above 255.
            status = Convert.ToByte(Utils.SetBit(status, 0, outService));
            status = Convert.ToByte(Utils.SetBit(status, 1, inTest));

            info.AddRange(Utils.SplitValue(group));
            info.AddRange(Utils.GetByteListFromString(groupName, 32, 0));
            info.Add(status);
            info.AddRange(Utils.SplitValue(totalDetector));
            info.AddRange(Utils.SplitValue(outServiceDetector));
            info.AddRange(Utils.SplitValue(inTestDetector));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.GroupName, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Writes the selection enum, the service and on flags as 0/1 bytes, then number and
        /// detectorNumber through SplitValue. Erase is always listed.
        /// </summary>
        public static SendValue SetState(byte destination, byte source, byte user, SetStateSelectionV3 selection, bool service, bool on, int number, int detectorNumber)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(selection))
;
            info.Add(Convert.ToByte(service));
            info.Add(Convert.ToByte(on));
            info.AddRange(Utils.SplitValue(number));
            info.AddRange(Utils.SplitValue(detectorNumber));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetState, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Silence and Reset take no destination argument. Both are always built with destination
        /// 0, user 0, an empty payload and an empty second list.
        /// </summary>
        public static SendValue Silence(byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, (byte)0, source, (byte)CentralPanelLcdCode.Silence, (byte)0, new List<byte>()), new List<byte>());
        }

        public static SendValue Reset(byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, (byte)0, source, (byte)CentralPanelLcdCode.Reset, (byte)0, new List<byte>()), new List<byte>());
        }

        /// <summary>
        /// Chooses EvacuationOn or EvacuationOff as the command code from on, so the payload stays
        /// empty. Erase is listed whatever the destination.
        /// </summary>
        public static SendValue EvacuationSirenes(byte destination, byte source, bool on)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, on ? (byte)CentralPanelLcdCode.EvacuationOn : (byte)CentralPanelLcdCode.EvacuationOff , (byte)0, new List<byte>()), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Writes the value and selection enums, then the pointer through SplitValue. LogItem is
        /// the paired reply.
        /// </summary>
        public static SendValue AskLogbookItem(byte destination, byte source, byte user, AskLogValue value, AskLogSelection selection, int pointer)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(value));
            info.Add(Convert.ToByte(selection));
            info.AddRange(Utils.SplitValue(pointer));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskLogbookItem, user, info), new List<byte>() { (byte)CentralPanelLcdCode.LogItem });
        }

        /// <summary>
        /// Writes position first, then the LogbookItem's own Packet bytes, then number and
        /// totalNumber. item must not be null, because its Packet method is called directly and
        /// would raise NullReferenceException.
        /// </summary>
        public static SendValue LogItem(byte destination, byte source, int position, LogbookItem item, int number, int totalNumber)
        {
            List<byte> info = new List<byte>();

            info.AddRange(Utils.SplitValue(position));
            info.AddRange(item.Packet());
            info.AddRange(Utils.SplitValue(number));
            info.AddRange(Utils.SplitValue(totalNumber));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.LogItem, (byte)0, info), new List<byte>());
        }
        /// <summary>
        /// Asks for one detector within a group: selector enum, group, zone, then detector number.
        /// The paired reply is DetectorStState with TypeCode.SocketV3.
        /// </summary>
        public static SendValue AskDetectorFromGroup(byte destination, byte source, byte user, AskGroupItemValue value, int group, byte zone, int detectorNumber)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(value));
            info.AddRange(Utils.SplitValue(group));
            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskDetectorFromGroup, user, info), new List<byte>() { (byte)CentralPanelLcdCode.DetectorStState, (byte)TypeCode.SocketV3 });
        }

        /// <summary>
        /// Sends the mode enum as one byte, with the acting user in the header and Erase always
        /// listed.
        /// </summary>
        public static SendValue SetTechnicianMode(byte destination, byte source, byte user, TechnicianModeV3 mode)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(mode));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetTechnicianMode, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// Empty request with the user in the header. It pairs with CentralName and
        /// TypeCode.SocketV3.
        /// </summary>
        public static SendValue AskCentralName(byte destination, byte source, byte user)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskCentralName, user, new List<byte>()), new List<byte>() { (byte)CentralPanelLcdCode.CentralName, (byte)TypeCode.SocketV3 });
        }

        /// <summary>
        /// Writes the central and its name (20), then a constant trailing byte of 2 that no
        /// argument controls.
        /// </summary>
        public static SendValue CentralName(byte destination, byte source, byte central, string centralName)
        {
            List<byte> info = new List<byte>();

            info.Add(central);
            info.AddRange(Utils.GetByteListFromString(centralName, 20, 0));
            info.Add((byte)2);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.CentralName, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Sends the zone as the only payload byte. It pairs with ZoneName and TypeCode.SocketV3.
        /// </summary>
        public static SendValue AskZoneName(byte destination, byte source, byte user, byte zone)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskZoneName, user, info), new List<byte>() { (byte)CentralPanelLcdCode.ZoneName, (byte)TypeCode.SocketV3 });
        }

        /// <summary>
        /// Same shape as GroupName, but led by a single zone byte and with a third status bit at
        /// position 2 for soteria. The three counts follow through SplitValue.
        /// </summary>
        public static SendValue ZoneName(byte destination, byte source, byte zone, string zoneName, bool outService, bool inTest, bool soteria, int totalDetector, int outServiceDetector, int inTestDetector)
        {
            List<byte> info = new List<byte>();
            byte status = 0;

            status = Convert.ToByte(Utils.SetBit(status, 0, outService));
            status = Convert.ToByte(Utils.SetBit(status, 1, inTest));
            status = Convert.ToByte(Utils.SetBit(status, 2, soteria));

            info.Add(zone);
            info.AddRange(Utils.GetByteListFromString(zoneName, 32, 0));
            info.Add(status);
            info.AddRange(Utils.SplitValue(totalDetector));
            info.AddRange(Utils.SplitValue(outServiceDetector));
            info.AddRange(Utils.SplitValue(inTestDetector));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.ZoneName, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Empty request that pairs with EvacuationDirect, whose reply carries hour, then minute.
        /// </summary>
        public static SendValue AskEvacuationDirect(byte destination, byte source, byte user)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskEvacuationDirect, user, new List<byte>()), new List<byte>() { (byte)CentralPanelLcdCode.EvacuationDirect });
        }

        public static SendValue EvacuationDirect(byte destination, byte source, byte hour, byte minute)
        {
            List<byte> info = new List<byte>();

            info.Add(hour);
            info.Add(minute);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.EvacuationDirect, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Same two-byte hour and minute payload as EvacuationDirect, but sent as a set command
        /// with the user in the header and Erase listed. The bytes pass through without range
        /// checks.
        /// </summary>
        public static SendValue SetEvacuationDirect(byte destination, byte source, byte user, byte hour, byte minute)
        {
            List<byte> info = new List<byte>();

            info.Add(hour);
            info.Add(minute);

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetEvacuationDirect, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }
        /// <summary>
        /// Sends the selector byte that Periphery echoes back as its first payload byte. Periphery
        /// is the paired reply.
        /// </summary>
        public static SendValue AskPeriphery(byte destination, byte source, byte user, AskPeripheryValue value)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(value));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskPeriphery, user, info), new List<byte>() { (byte)CentralPanelLcdCode.Periphery });
        }
        /// <summary>
        /// Empty request that pairs with CentralVersion.
        /// </summary>
        public static SendValue AskCentralVersion(byte destination, byte source, byte user)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskCentralVersion, user, new List<byte>()), new List<byte>() { (byte)CentralPanelLcdCode.CentralVersion });
        }

        /// <summary>
        /// The version is text, converted with a length argument of 5. Version, by contrast, sends
        /// two numeric bytes.
        /// </summary>
        public static SendValue CentralVersion(byte destination, byte source, string version)
        {
            List<byte> info = new List<byte>();

            info.AddRange(Utils.GetByteListFromString(version, 5, 0));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.CentralVersion, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Addresses a detector by zone and number. DetectorType is the paired reply.
        /// </summary>
        public static SendValue AskDetectorType(byte destination, byte source, byte user, byte zone, int detectorNumber)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.AskDetectorType, user, info), new List<byte>() { (byte)CentralPanelLcdCode.DetectorType });
        }

        /// <summary>
        /// Two type fields, programmed then scanned, each through SplitShortToNibbles, followed by
        /// the modify flag as 0/1.
        /// </summary>
        public static SendValue DetectorType(byte destination, byte source, byte zone, int detector, int detectorTypeProgram, int detectorTypeScan, bool modify)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detector));
            info.AddRange(Utils.SplitShortToNibbles(detectorTypeProgram));
            info.AddRange(Utils.SplitShortToNibbles(detectorTypeScan));
            info.Add(Convert.ToByte(modify));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.DetectorType, (byte)0, info), new List<byte>());
        }

        /// <summary>
        /// Sets one detector type, encoded like the programmed type in DetectorType. Erase is
        /// always listed.
        /// </summary>
        public static SendValue SetDetectorType(byte destination, byte source, byte user, byte zone, int detectorNumber, int detectorType)
        {
            List<byte> info = new List<byte>();

            info.Add(zone);
            info.AddRange(Utils.SplitValue(detectorNumber));
            info.AddRange(Utils.SplitShortToNibbles(detectorType));

            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetDetectorType, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// The start flag comes before the zone here, the reverse of the zone-first order most
        /// detector messages use.
        /// </summary>
        public static SendValue SetDetectorTest(byte destination, byte source, byte user, bool start, byte zone)
        {
            List<byte> info = new List<byte>();

            info.Add(Convert.ToByte(start));
            info.Add(zone);

           return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.SetDetectorTest, user, info), new List<byte>() { (byte)SendValueAns.Erase });
        }

        /// <summary>
        /// StartUploadBackup and StopUploadBackup differ only in command code. Both have an empty
        /// payload and user 0, and both always list Erase.
        /// </summary>
        public static SendValue StartUploadBackup(byte destination, byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.StartUploadBackup, (byte)0, new List<byte>()), new List<byte> { (byte)SendValueAns.Erase });
        }

        public static SendValue StopUploadBackup(byte destination, byte source)
        {
            return new SendValue(Packets.CreateIoPacket((byte)TypeCode.CpLcdCodeV3, destination, source, (byte)CentralPanelLcdCode.StopUploadBackup, (byte)0, new List<byte>()), new List<byte> { (byte)SendValueAns.Erase });
        }
    }
}
