/*
 * Holds installation documentation (customer and installer details, installation facts, notes,
 * per-module names and fail-safe flags, control names, last send time) and converts it to and from
 * a flat byte stream. The stream is a run of records. Each record starts with a DocuMarker byte,
 * and most then carry one length byte and that many payload bytes; an empty payload is written as
 * length 0 plus one 0x00 byte. For each record, Parse first stores the payload and then advances
 * the index by the record's size. Packet writes the records back in a fixed order. SetModuleValue
 * and SetControlName keep both lists free of duplicate keys and serve Parse as well as outside
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using MisaVia;
using MisaVia.Protocol;

namespace MD2400SA.Data
{
    [Serializable]
    public class Docu
    {
        /// <summary>
        /// Record type codes used as the first byte of every record; the numeric values are the
        /// wire format, so renumbering them breaks existing streams. CUSTOMER_FAX, INSTALLER_FAX
        /// and the RELAIS and SC codes are only skipped by Parse and are never written by Packet.
        /// </summary>
        private enum DocuMarker
        {
            NONE = 0x00,
            CUSTOMER_LOCATION = 0x01,
            CUSTOMER_ADDRESS = 0x02,
            CUSTOMER_PHONE = 0x03,
            CUSTOMER_FAX = 0x04,
            CUSTOMER_MAIL = 0x05,
            CUSTOMER_CONTACT = 0x06,
            INSTALLER_LOCATION = 0x07,
            INSTALLER_ADDRESS = 0x08,
            INSTALLER_PHONE = 0x09,
            INSTALLER_FAX = 0x0A,
            INSTALLER_MAIL = 0x0B,
            INSTALLER_CONTACT = 0x0C,
            INSTALLATION_TECHNICIAN = 0x0D,
            INSTALLATION_DATE = 0x0E,
            INSTALLATION_PRODUCT = 0x0F,
            INSTALLATION_REST = 0x10,
            INSTALLATION_ALARM = 0x11,
            INSTALLATION_BATTERY = 0x12,
            NOTES = 0x13,
            SC_BASE_ZONE_1 = 0x14,
            SC_INTER_ZONE_1 = 0x15,
            SC_BASE_ZONE_2 = 0x16,
            SC_INTER_ZONE_2 = 0x17,
            RELAIS_NAME = 0x18,
            RELAIS_OPEN = 0x19,
            RELAIS_CLOSED = 0x1A,
            RELAIS_REMARK = 0x1B,
            NOTES_FUSEBOX = 0x1C,
            NOTES_FUSE = 0x1D,
            MODULE_VALUE_NAME = 0x1E,
            CONTROL_NAME = 0x1F,
            SEND_DATE = 0x20,
            SEND_TIME = 0x21,
        }

        public string         GeneralNotes { get; set; }
        public string         FuseCaseNotes { get; set; }
        public string         FuseNotes { get; set; }

        /// <summary>
        /// Created in the constructor and not replaceable from outside, so Parse fills these same
        /// instances in place.
        /// </summary>
        public Personalia     Customer { get; private set; }
        public Personalia     Installer { get; private set; }
        public Installation   Installation { get; private set; }
        /// <summary>
        /// Null until a SEND_DATE record is parsed or Packet runs; Packet sets it to the current
        /// time.
        /// </summary>
        public DateTime?      LastSend { get; set; }
        /// <summary>
        /// SetControlName keeps this sorted by Control with at most one entry per control number.
        /// </summary>
        public List<ControlName>     ControlNames { get; private set; }
        /// <summary>
        /// Keyed by zone, address and module pointer; SetModuleValue removes any entry left with an
        /// empty name and no fail-safe flag.
        /// </summary>
        public List<ModuleValue>     ModuleValues { get; private set; }

        /// <summary>
        /// Every string starts empty rather than null because Packet reads Length on each of them.
        /// </summary>
        public Docu()
        {
            Customer = new Personalia();
            Installer = new Personalia();
            Installation = new Installation();
            ControlNames = new List<ControlName>();
            ModuleValues = new List<ModuleValue>();

            this.GeneralNotes = string.Empty;
            this.FuseCaseNotes = string.Empty;
            this.FuseNotes = string.Empty;
        }

        /// <summary>
        /// Reads the records from data into this object, starting at index 0 and stopping once the
        /// index reaches the end. The list must hold every record in full, otherwise GetRange or
        /// the indexer throws. Contacts are appended, so parsing into an object that already has
        /// contacts keeps the old ones; module and control names are merged through the setter
        /// methods.
        /// </summary>
        public void Parse(List<byte> data)
        {
            int index = 0;
            // Holds the decoded NOTES length; the second switch reads it only for a NOTES record,
            // in the same pass that set it.
            int value = 0;

            while (index < data.Count)
            {
                // Set by the first switch for an INSTALLER_FAX record; the second switch uses it
                // to choose how far to advance.
                bool isInstallerFax = false;

                // First switch: decode the payload. Most cases take data[index + 1] as the length
                // and read the payload from index + 2.
                switch ((DocuMarker)data[index])
                {
                    case DocuMarker.CUSTOMER_LOCATION:
                        Customer.Location = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.CUSTOMER_ADDRESS:
                        Customer.Address = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        // Character code 236 is dropped and 243 becomes a platform line break,
                        // turning the stored address into multi-line text.
                        Customer.Address = Customer.Address.Replace(char.ConvertFromUtf32(236), "");
                        Customer.Address = Customer.Address.Replace(char.ConvertFromUtf32(243), Environment.NewLine);
                        break;
                    case DocuMarker.CUSTOMER_PHONE:
                        Customer.Phone = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.CUSTOMER_MAIL:
                        Customer.Email = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.CUSTOMER_CONTACT:
                        Customer.Contacts.Add(Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1])));
                        break;
                    case DocuMarker.INSTALLER_LOCATION:
                        Installer.Location = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLER_ADDRESS:
                        Installer.Address = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        Installer.Address = Installer.Address.Replace(char.ConvertFromUtf32(236), "");
                        Installer.Address = Installer.Address.Replace(char.ConvertFromUtf32(243), Environment.NewLine);
                        break;
                    case DocuMarker.INSTALLER_PHONE:
                        Installer.Phone = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLER_FAX:
                        isInstallerFax = true;
                        break;
                    case DocuMarker.INSTALLER_MAIL:
                        Installer.Email = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLER_CONTACT:
                        Installer.Contacts.Add(Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1])));
                        break;
                    case DocuMarker.INSTALLATION_TECHNICIAN:
                        Installation.Technician = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLATION_DATE:
                        // Fixed eight ASCII digits after the length byte: day at +2, month at +4,
                        // four-digit year at +6, matching what Packet writes; the length byte
                        // itself is not read, and int.Parse throws on non-digits.
                        Installation.Date = new DateTime(int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 6, 4).ToArray())), 
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 4, 2).ToArray())),
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 2, 2).ToArray())));
                        break;
                    case DocuMarker.INSTALLATION_PRODUCT:
                        Installation.ProductNumber = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLATION_REST:
                        Installation.CurrentRest = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLATION_ALARM:
                        Installation.CurrentAlarm = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.INSTALLATION_BATTERY:
                        // Battery is stored as text; characters in ProtocolConstants.TRIMCHARS are
                        // trimmed before int.Parse, which throws on anything non-numeric.
                        Installation.Battery = int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 2, data[index + 1]).ToArray()).Trim(ProtocolConstants.TRIMCHARS));
                        break;
                    case DocuMarker.NOTES:
                        // The NOTES length spans five bytes of 7 bits each, lowest group first, so
                        // notes can exceed 255 characters. Example: bytes 44, 2, 0, 0, 0 give 44 |
                        // 2 << 7 = 300, and the text is the 300 bytes from index + 6.
                        value = (data[index + 1] & 0x7F);
                        value |= (data[index + 2]) << 7;
                        value |= (data[index + 3]) << 14;
                        value |= (data[index + 4]) << 21;
                        value |= (data[index + 5]) << 28;
                        GeneralNotes = Utils.GetStringFromByteListSA(data.GetRange(index + 6, value));
                        break;
                    case DocuMarker.NOTES_FUSEBOX:
                        FuseCaseNotes = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.NOTES_FUSE:
                        FuseNotes = Utils.GetStringFromByteListSA(data.GetRange(index + 2, data[index + 1]));
                        break;
                    case DocuMarker.MODULE_VALUE_NAME:
                        // Payload: zone at +2, address in two bytes at +3 and +4 (passed to
                        // MergeValue as +4 then +3), module pointer at +5, then the name; the
                        // length byte counts those four header bytes, hence the - 4 below.
                        int zone = data[index + 2], address = Utils.MergeValue(data[index + 4], data[index + 3]), modulePointer = data[index + 5];
                        // The record carries no fail-safe flag, so the flag already stored for
                        // this key is kept rather than cleared.
                        bool failsafe = false;
                        ModuleValue moduleValueFailSafe = this.GetModuleValue(zone, address, modulePointer);

                        if (moduleValueFailSafe != null)
                        {
                            failsafe = moduleValueFailSafe.FailSafe;
                        }
                        this.SetModuleValue(zone, address, modulePointer, Utils.GetStringFromByteListSA(data.GetRange(index + 6, data[index + 1] - 4)), failsafe);
                        break;
                    case DocuMarker.CONTROL_NAME:
                        // Payload is one control-number byte followed by the name, so the name
                        // length is the length byte minus 1; an empty name removes that control's
                        // entry.
                        this.SetControlName(data[index + 2], Utils.GetStringFromByteListSA(data.GetRange(index + 3, data[index + 1] - 1)));
                        break;
                    case DocuMarker.SEND_DATE:
                        // Same eight-digit day, month, year layout as INSTALLATION_DATE; LastSend
                        // holds midnight of that day until SEND_TIME adds the hour and minute.
                        LastSend = new DateTime(
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 6, 4).ToArray())),
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 4, 2).ToArray())),
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 2, 2).ToArray())));
                        break;
                    case DocuMarker.SEND_TIME:
                        // Reads LastSend.Value, so a SEND_DATE record must come earlier in the
                        // stream, as Packet writes it; hour is at +2, minute at +4 and seconds are
                        // zero.
                        LastSend = new DateTime(
                            LastSend.Value.Year,
                            LastSend.Value.Month,
                            LastSend.Value.Day,
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 2, 2).ToArray())),
                            int.Parse(Encoding.ASCII.GetString(data.GetRange(index + 4, 2).ToArray())),
                            0);
                        break;
                }
                // Second switch: advance the index past the record. An empty field is written as
                // length 0 plus one 0x00 byte, so a zero length still skips three bytes rather
                // than two.
                switch ((DocuMarker)data[index])
                {
                    case DocuMarker.NOTES:
                        // An empty note is the marker, five zero length bytes and one 0x00 filler,
                        // 7 bytes in all; otherwise it is the marker, five length bytes and the
                        // text, so 300 characters advance by 306.
                        if (value == 0)
                        {
                            index += 7;
                        }
                        else
                        {
                            index += value + 6;
                        }
                        break;
                    // These records take up only the marker byte.
                    case DocuMarker.RELAIS_OPEN:
                    case DocuMarker.RELAIS_CLOSED:
                        index++;
                        break;
                    case DocuMarker.SC_BASE_ZONE_1:
                    case DocuMarker.SC_INTER_ZONE_1:
                    case DocuMarker.SC_BASE_ZONE_2:
                    case DocuMarker.SC_INTER_ZONE_2:
                        // The second byte counts two-byte entries: a count of 3 advances 3 * 2 + 2
                        // = 8 bytes, and a count of 0 advances 4.
                        if (data[index + 1] == 0)
                        {
                            index += 4;
                        }
                        else
                        {
                            index += data[index + 1] * 2 + 2;
                        }
                        break;
                    // When the flag is set, this is skipped like a generic length-prefixed record.
                    case DocuMarker.INSTALLER_FAX:
                        if (isInstallerFax)
                        {
                            if (data[index + 1] == 0)
                            {
                                index += 3;
                            }
                            else
                            {
                                index += data[index + 1] + 2;
                            }
                        }
                        else
                        {
                            index++;
                        }
                        break;
                    // A zero byte is stepped over as one byte of padding.
                    case DocuMarker.NONE:
                        index++;
                        break;
                    // Every other marker, including the ones decoded above and codes not in the
                    // enum, is length-prefixed: length 5 advances 5 + 2 = 7 bytes.
                    default:
                        if (data[index + 1] == 0)
                        {
                            index += 3;
                        }
                        else
                        {
                            index += data[index + 1] + 2;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds, renames or removes the name of one control number. A null or empty name removes an
        /// existing entry and is otherwise ignored. A new entry causes a re-sort by Control, so
        /// Packet writes controls in ascending order. Returns true whenever an entry was found or
        /// added, even if the new name equals the old one.
        /// </summary>
        public bool SetControlName(int control, string name)
        {
            bool result = false;
            ControlName cn= ControlNames.FirstOrDefault(n => n.Control == control); ;

            if (cn!=null)
            {
                if (string.IsNullOrEmpty(name))
                {
                    ControlNames.Remove(cn);
                    result = true;
                }
                else
                {
                    cn.Name = name;
                    result = true;
                }
            }
            else if (!string.IsNullOrEmpty(name))
            {
                result = true;
                ControlNames.Add(new ControlName(control, name));
                ControlNames.Sort((x, y) => x.Control.CompareTo(y.Control));
            }

            return result;
        }

        /// <summary>
        /// Creates, updates or removes the entry for (zone, address, modulePointer) and returns
        /// true only if something changed, was added or was removed. An empty name with no
        /// fail-safe flag never creates an entry, so every stored entry has a name or the flag. New
        /// entries are appended unsorted, and the ModuleValue constructor takes address before
        /// zone.
        /// </summary>
        public bool SetModuleValue(int zone, int address, int modulePointer, string name, bool failsafe)
        {
            bool result = false;
            ModuleValue mv = this.GetModuleValue(zone, address, modulePointer);

            if (mv != null)
            {
                if (mv.Name != name)
                {
                    mv.Name = name;
                    result = true;
                }
                if (mv.FailSafe != failsafe)
                {
                    mv.FailSafe = failsafe;
                    result = true;
                }
                // Checked after the updates, so clearing both name and flag in one call deletes
                // the entry.
                if (string.IsNullOrEmpty(name) && !failsafe)
                {
                    ModuleValues.Remove(mv);
                    result = true;
                }
            }
            else if ((failsafe) || (!string.IsNullOrEmpty(name)))
            {
                ModuleValues.Add(new ModuleValue(address, zone, modulePointer, name, failsafe));
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns null when the control has no name.
        /// </summary>
        public ControlName GetControlName(int control)
        {
            return ControlNames.FirstOrDefault(cn => cn.Control == control);
        }

        /// <summary>
        /// First entry matching all three key parts, or null.
        /// </summary>
        public ModuleValue GetModuleValue(int zone, int address, int modulePointer)
        {
            return ModuleValues.FirstOrDefault(mn => (mn.Zone == zone) && (mn.Address == address) && (mn.ModulePointer == modulePointer));
        }

        /// <summary>
        /// Collapses the fail-safe entries into one bit mask per (zone, address) pair. Each flagged
        /// module pointer sets bit ModulePointer - 1 through SetBit, so pointer 1 is bit 0, and
        /// several pointers on one address share a mask. Pairs with no flagged pointer are absent
        /// from the result.
        /// </summary>
        public Dictionary<Tuple<int, int>, int> GetFailSafes()
        {
            Dictionary<Tuple<int, int>, int> result = new Dictionary<Tuple<int, int>, int>();
            List<ModuleValue> failsafeValues = ModuleValues.FindAll(mv => mv.FailSafe);

            foreach (ModuleValue moduleValue in failsafeValues)
            {
                // Tuple keys compare by value, so a newly created tuple finds the existing
                // dictionary entry.
                if (!result.ContainsKey(Tuple.Create(moduleValue.Zone, moduleValue.Address)))
                {
                    result.Add(Tuple.Create(moduleValue.Zone, moduleValue.Address), 0);
                }
                result[Tuple.Create(moduleValue.Zone, moduleValue.Address)] = result[Tuple.Create(moduleValue.Zone, moduleValue.Address)].SetBit(moduleValue.ModulePointer - 1, true);
            }

            return result;
        }

        /// <summary>
        /// Serialises the document in a fixed order: customer, installer, installation, notes,
        /// module names, control names, then send date and time. Calling it also sets LastSend to
        /// the current time. Module values with an empty name are left out even when flagged
        /// fail-safe, so fail-safe flags are not carried in this stream.
        /// </summary>
        public List<byte> Packet()
        {
            List<byte> result = new List<byte>();

            result.AddRange(PacketString((byte)DocuMarker.CUSTOMER_LOCATION, Customer.Location));
            result.AddRange(PacketString((byte)DocuMarker.CUSTOMER_ADDRESS, Customer.Address));
            result.AddRange(PacketString((byte)DocuMarker.CUSTOMER_PHONE, Customer.Phone));
            result.AddRange(PacketString((byte)DocuMarker.CUSTOMER_MAIL, Customer.Email));
            foreach (string contact in Customer.Contacts)
            {
                result.AddRange(PacketString((byte)DocuMarker.CUSTOMER_CONTACT, contact));
            }
            result.AddRange(PacketString((byte)DocuMarker.INSTALLER_LOCATION, Installer.Location));
            result.AddRange(PacketString((byte)DocuMarker.INSTALLER_ADDRESS, Installer.Address));
            result.AddRange(PacketString((byte)DocuMarker.INSTALLER_PHONE, Installer.Phone));
            result.AddRange(PacketString((byte)DocuMarker.INSTALLER_MAIL, Installer.Email));
            foreach (string contact in Installer.Contacts)
            {
                result.AddRange(PacketString((byte)DocuMarker.INSTALLER_CONTACT, contact));
            }
            result.AddRange(PacketString((byte)DocuMarker.INSTALLATION_TECHNICIAN, Installation.Technician));
            // Always 8 ASCII digits: day and month padded to two digits (day 5 becomes "05"), then
            // the year, which D2 leaves at four digits for any four-digit year.
            result.Add((byte)DocuMarker.INSTALLATION_DATE);
            result.Add(0x08);
            result.AddRange(Encoding.ASCII.GetBytes(Installation.Date.Day.ToString("D2")));
            result.AddRange(Encoding.ASCII.GetBytes(Installation.Date.Month.ToString("D2")));
            result.AddRange(Encoding.ASCII.GetBytes(Installation.Date.Year.ToString("D2")));
            result.AddRange(PacketString((byte)DocuMarker.INSTALLATION_PRODUCT, Installation.ProductNumber));
            result.AddRange(PacketString((byte)DocuMarker.INSTALLATION_REST, Installation.CurrentRest));
            result.AddRange(PacketString((byte)DocuMarker.INSTALLATION_ALARM, Installation.CurrentAlarm));
            // Battery is written as its decimal text, which Parse reads back with int.Parse.
            result.AddRange(PacketString((byte)DocuMarker.INSTALLATION_BATTERY, Installation.Battery.ToString()));

            // The notes length is split into five 7-bit groups, lowest first, mirroring the NOTES
            // decoding in Parse; a length of 300 writes 44, 2, 0, 0, 0.
            result.Add((byte)DocuMarker.NOTES);
            result.Add((byte)(GeneralNotes.Length & 0x7F));
            result.Add((byte)((GeneralNotes.Length >> 7) & 0x7F));
            result.Add((byte)((GeneralNotes.Length >> 14) & 0x7F));
            result.Add((byte)((GeneralNotes.Length >> 21) & 0x7F));
            result.Add((byte)((GeneralNotes.Length >> 28) & 0x7F));

            // Empty notes get one 0x00 filler byte, which the 7-byte skip in Parse expects.
            if (GeneralNotes.Length == 0)
            {
                result.Add(0x00);
            }
            else
            {
                result.AddRange(Utils.GetByteListFromStringSA(GeneralNotes, GeneralNotes.Length, 0));
            }

            result.AddRange(PacketString((byte)DocuMarker.NOTES_FUSEBOX, FuseCaseNotes));
            result.AddRange(PacketString((byte)DocuMarker.NOTES_FUSE, FuseNotes));

            // Only named entries are written; 4 + name length counts the zone, the two address
            // bytes and the module pointer ahead of the name.
            foreach (ModuleValue mv in ModuleValues.FindAll(mv2 => !string.IsNullOrEmpty(mv2.Name)))
            {
                result.Add((byte)DocuMarker.MODULE_VALUE_NAME);
                result.Add((byte)(4 + mv.Name.Length));
                result.Add((byte)mv.Zone);
                // Paired with MergeValue in Parse, which reads the byte at +4 before the one at
                // +3.
                result.AddRange(mv.Address.SplitValueInverse());
                result.Add((byte)mv.ModulePointer);
                result.AddRange(Utils.GetByteListFromStringSA(mv.Name, mv.Name.Length, 0));
            }

            // The length byte counts the control number byte plus the name.
            foreach (ControlName cn in ControlNames)
            {
                result.Add((byte)DocuMarker.CONTROL_NAME);
                result.Add((byte)(1 + cn.Name.Length));
                result.Add((byte)cn.Control);
                result.AddRange(Utils.GetByteListFromStringSA(cn.Name, cn.Name.Length, 0));
            }
            // Date and time are taken at packing time; SEND_DATE must precede SEND_TIME because
            // Parse builds the time onto the parsed date.
            result.Add((byte)DocuMarker.SEND_DATE);
            result.Add(0x08);
            result.AddRange(Encoding.ASCII.GetBytes(DateTime.Now.Day.ToString("D2")));
            result.AddRange(Encoding.ASCII.GetBytes(DateTime.Now.Month.ToString("D2")));
            result.AddRange(Encoding.ASCII.GetBytes(DateTime.Now.Year.ToString("D2")));
            result.Add((byte)DocuMarker.SEND_TIME);
            result.Add(0x04);
            result.AddRange(Encoding.ASCII.GetBytes(DateTime.Now.Hour.ToString("D2")));
            result.AddRange(Encoding.ASCII.GetBytes(DateTime.Now.Minute.ToString("D2")));
            LastSend = DateTime.Now;

            return result;
        }

        /// <summary>
        /// Builds one generic record: the marker, one length byte, then the text, or a single 0x00
        /// for an empty string, which is the layout the default branch of Parse skips. value must
        /// not be null.
        /// </summary>
        private List<byte> PacketString(byte marker, string value)
        {
            List<byte> result = new List<byte>();
            result.Add(marker);
            result.Add((byte)value.Length);
            if (value.Length == 0)
            {
                result.Add(0x00);
            }
            else
            {
                result.AddRange(Utils.GetByteListFromStringSA(value, value.Length, 0));
            }
            return result;
        }
    }
}
