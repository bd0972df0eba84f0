/*
 * Holds one central's whole configuration as a public-field object that XmlSerializer writes and
 * reads, and converts its dossier part to and from a packet stream. The Dossier getter writes
 * tag-prefixed records for customer, installer, commissioning, notes, isolator lists, relays and
 * fuse remarks into one byte list and cuts it into 103-byte packets. Its setter joins the packets,
 * walks the records by tag and writes the values back into Client, Installer, Commissioning,
 * Notes, the four isolator lists and RelaisProperties. Both directions rely on the constructor
 * having created those objects and four relays first. Clone copies through a full XML round trip,
 * so XmlIgnore members that no other serialized property mirrors come back with constructor
 * values.
 */
namespace PC_Config
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.IO.Compression;
  using System.Linq;
  using System.Threading;
  using System.Text;
  using System.Xml;
  using System.Xml.Serialization;

  public class Parameters
  {
    public enum DriverOutputType : byte
    {
      RelaisCard_4 = 0,
      RelaisCard_8,
      RelaisCard_10,
      RelaisCard_16,
      OutputUnit,
      IOUnit,
      TripleChannelIOUnit,
      QuadChannelIOUnit,
      LoopPoweredBeacon,
      SirenFlashlight,
      SirenGroup
    }

    public enum DriverEventType : byte
    {
      ALARM1 = 0,
      ALARM2,
      ALARM3,
      ALARM4_PREALARM,
      FAULT,
      DETECTOR_DEPENDANT,
      GROUP_DEPENDANT,
      GENERAL_ALARM,
      GENERAL_FAULTS,
      POWER_SUPPLY_FAULT,
      RESET_PULS,
      SERVICE_TEST,
      WARNING,
      EVAC_RESET,
      EVAC_SILENCE,
      EVAC_SIRENES,
      DETECTOR_TEST,
      SILENCE,
    }

    /// <summary>
    /// Flag values can be combined; S90 | XP is 3, and None (0) means no protocol bit is set.
    /// </summary>
    [Flags]
    public enum DeviceProtocol : int
    {
      None = 0,
      S90 = 1,
      XP = 2,
      Discovery = 4,
      Soteria = 8
    }

    public enum DeviceCategory : int
    {
      DETECTOR,
      MANUAL_CALL_POINT,
      SOUNDER,
      FLASH,
      IO,
      UNKNOWN,
      SIRENGROUP,
      SIREN,
      SOUNDER_VISUAL
    }

    public enum DeviceAddressRange : int
    {
      Unknown,
      Detectors1,
      Detectors2,
      Sounders1,
      Sounders2,
    }

    public enum DeviceBehaviour : byte
    {
      Standard = 0x00,
      Evac = 0x02,
      TechnicalNotification = 0x04,
      AlarmGroupDepOutService = 0x06,
      GroupTempOutService = 0x07,
      EvacDelayed = 0x08,
      PushButtonSilence = 0x09,
      SireneGroep = 0x0E,
    }

    /// <summary>
    /// Each state is one byte. The values jump from 0x07 to 0x0A, from 0x0B to 0x29 and from 0x2C
    /// to 0x7F. The last six members reuse earlier values, so converting a shared value back to
    /// text may give either name.
    /// </summary>
    public enum DetectorState : byte
    {
      Open = 0x0_0,
      Rust = 0x0_1,
      VoorAlarm = 0x0_2,
      AlarmNiveau1 = 0x0_3,
      AlarmNiveau2 = 0x0_4,
      Kortsluiting = 0x0_5,
      AlarmNiveau3 = 0x0_6,
      AlarmNiveau4 = 0x0_7,

      DetectorTypeFout = 0x0A,
      DubbelAdres = 0x0B,

      DetectorInDienst = 0x29,
      DetectorUitDienst = 0x2A,
      DetectorInTest = 0x2B,
      DetectorUitTest = 0x2C,

      NietOndersteund = 0x7F,

      // The names DetectionProfile gives the same states.
      disabled = DetectorUitDienst,
      normal = Rust,
      Warning = VoorAlarm,
      Fire = AlarmNiveau1,
      FireTest = AlarmNiveau2,
      FireTest2 = AlarmNiveau3,
    }

    /// <summary>
    /// Tag bytes that start each record of the dossier stream. The getter writes them in ascending
    /// order, except that each of the four relays gets a name record, then one open-or-closed byte,
    /// then a remark record. The setter dispatches on these same values.
    /// </summary>
    const byte DOSSIER_CUSTOMER_LOCATION = 0x01;
    const byte DOSSIER_CUSTOMER_ADDRESS = 0x02;
    const byte DOSSIER_CUSTOMER_PHONE = 0x03;
    const byte DOSSIER_CUSTOMER_FAX = 0x04;
    const byte DOSSIER_CUSTOMER_EMAIL = 0x05;
    const byte DOSSIER_CUSTOMER_CONTACT = 0x06;

    const byte DOSSIER_INSTALLER_LOCATION = 0x07;
    const byte DOSSIER_INSTALLER_ADDRESS = 0x08;
    const byte DOSSIER_INSTALLER_PHONE = 0x09;
    const byte DOSSIER_INSTALLER_FAX = 0x0A;
    const byte DOSSIER_INSTALLER_EMAIL = 0x0B;
    const byte DOSSIER_INSTALLER_CONTACT = 0x0C;

    const byte DOSSIER_COMMISS_NAME = 0x0D;
    const byte DOSSIER_COMMISS_DATE = 0x0E;
    const byte DOSSIER_COMMISS_PROD_NR = 0x0F;
    const byte DOSSIER_COMMISS_QUISC = 0x10;
    const byte DOSSIER_COMMISS_ALARM = 0x11;
    const byte DOSSIER_COMMISS_BATT = 0x12;

    const byte DOSSIER_NOTES = 0x13;

    const byte DOSSIER_SC_BASE_ZONE_1 = 0x14;
    const byte DOSSIER_SC_INTER_ZONE_1 = 0x15;
    const byte DOSSIER_SC_BASE_ZONE_2 = 0x16;
    const byte DOSSIER_SC_INTER_ZONE_2 = 0x17;

    const byte DOSSIER_RELAIS_NAME = 0x18;
    const byte DOSSIER_RELAIS_OPEN = 0x19;
    const byte DOSSIER_RELAIS_CLOSED = 0x1A;
    const byte DOSSIER_RELAIS_REMARK = 0x1B;

    const byte DOSSIER_FUSEBOX_REMARK = 0x1C;
    const byte DOSSIER_FUSE_REMARK = 0x1D;

    /// <summary>
    /// The constructor clears this flag, and Dirty is XmlIgnore, so a clone or an object read from
    /// XML starts with false.
    /// </summary>
    private bool dirty;

    [XmlIgnore]
    public bool Dirty
    {
      get
      {
        return dirty;
      }
      set
      {
        dirty = value;
      }
    }

    public string CentralName = string.Empty;
    public string ProjectName = string.Empty;

    public bool AutoResetDetectorFault = true;
    public bool SirenOnOffDriver = true;
    public bool BackgroundBuzzer;
    public bool DaylightSavings;
    public bool SilenceAlwaysService;

    /// <summary>
    /// The constructor assigns new instances again, and those are the ones that remain.
    /// </summary>
    public DeviceNet Net1 = new DeviceNet();
    public DeviceNet Net2 = new DeviceNet();

    public List<DetectionProfile> DetectionProfiles;

    public Zone Zone1;
    public Zone Zone2;

    public bool LCD1;
    public bool LCD2;
    public bool EAM;
    public bool SIA;

    /// <summary>
    /// These lists travel in the dossier as the four isolator records, and AddressBytePair splits
    /// each int into two bytes.
    /// </summary>
    public EquatableList<int> Net1Isolators;
    public EquatableList<int> Net2Isolators;

    public EquatableList<int> Net1IsolatorBases;
    public EquatableList<int> Net2IsolatorBases;

    public List<Driver> Drivers;

    public List<Group> Groups;
    public SirenGroupList SirenGroups;

    public PersonalInfo Client;
    public PersonalInfo Installer;

    public InstallationParameters Commissioning;

    public string AccessCodeLevel1 = "1234";
    public string AccessCodeLevel2 = "8570";

    public bool EvacSwitchTimeActive;

    public DateTime EvacSwitchTime;
    /// <summary>
    /// XmlSerializer gives no usable output for a TimeSpan, so EvacReactionTime travels as this XML
    /// duration string. The two-minute default is written as PT2M, and an empty element reads back
    /// as zero.
    /// </summary>
    [XmlElement("EvacReactionTime")]
    public string EvacReactionTimeString
    {
      get
      {
        return XmlConvert.ToString(EvacReactionTime);
      }
      set
      {
        EvacReactionTime = string.IsNullOrEmpty(value) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(value);
      }
    }

    [XmlIgnore]
    public TimeSpan EvacReactionTime;

    /// <summary>
    /// Writes Notes as a CDATA section. On reading, each '\n' becomes "\r\n", which restores
    /// Windows line ends after XML parsing has turned them into '\n'.
    /// </summary>
    [XmlElement("Notes")]
    public XmlCDataSection NotesCDATA
    {
      get
      {
        return new XmlDocument().CreateCDataSection(this.Notes);
      }
      set
      {
        StringBuilder result = new StringBuilder();
        string buffer = value.InnerText;
        for (int i = 0; i < buffer.Length; i++)
        {
          if (buffer[i] == '\n')
          {
            result.Append('\r');
            result.Append('\n');
          }
          else
          {
            result.Append(buffer[i]);
          }
        }
        Notes = result.ToString();
      }
    }
    /// <summary>
    /// Serialized only through NotesCDATA; in the dossier it is sent with a five-byte length, not
    /// the one-byte length of other text fields.
    /// </summary>
    [XmlIgnore]
    public string Notes = string.Empty;

    /// <summary>
    /// Not serialized, so every clone or object read from XML gets the fresh list the constructor
    /// creates.
    /// </summary>
    [XmlIgnore]
    public DeviceTypeList DeviceTypes;

    /// <summary>
    /// The dossier code reads and writes indices 0 to 3, so this array needs at least four entries.
    /// </summary>
    public Relais[] RelaisProperties;

    public string FuseBoxRemark = string.Empty;
    public string FuseRemark = string.Empty;

    /// <summary>
    /// Not serialized, so Clone leaves it at 0.
    /// </summary>
    [XmlIgnore]
    public int ExtendedDriverCount;

    /// <summary>
    /// Each get builds a new packet list from the current fields, and nothing is cached, so
    /// changing the returned arrays does not change this object.
    /// </summary>
    [XmlIgnore]
    public List<byte[]> Dossier
    {
      get
      {
        var result = new List<byte>();
        var packets = new List<byte[]>();
        int length = 0;
        int totalLength;

        // A text record is the tag, one length byte, then one byte per char (the low 8 bits of
        // each char). An empty string gives tag, 0 and a single 0 pad byte, so every text record
        // is at least three bytes. A Location of "AB" gives 01 02 41 42.
        result.Add(DOSSIER_CUSTOMER_LOCATION);
        length = this.Client.Location.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Client.Location[p]);
          }
        }

        result.Add(DOSSIER_CUSTOMER_ADDRESS);
        length = this.Client.Address.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Client.Address[p]);
          }
        }

        result.Add(DOSSIER_CUSTOMER_PHONE);
        length = this.Client.Phone.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Client.Phone[p]);
          }
        }

        result.Add(DOSSIER_CUSTOMER_FAX);
        length = this.Client.Fax.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Client.Fax[p]);
          }
        }

        result.Add(DOSSIER_CUSTOMER_EMAIL);
        length = this.Client.Email.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Client.Email[p]);
          }
        }

        // Each contact gets its own record with the same tag, so zero contacts write nothing, and
        // the setter adds one contact per record it finds.
        for (int i = 0; i < this.Client.Contacts.Count; i++)
        {
          result.Add(DOSSIER_CUSTOMER_CONTACT);
          length = this.Client.Contacts[i].Length;
          result.Add((byte)length);
          if (length == 0)
          {
            result.Add(0);
          }
          else
          {
            for (int p = 0; p < length; p++)
            {
              result.Add((byte)this.Client.Contacts[i][p]);
            }
          }
        }

        result.Add(DOSSIER_INSTALLER_LOCATION);
        length = this.Installer.Location.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Installer.Location[p]);
          }
        }

        result.Add(DOSSIER_INSTALLER_ADDRESS);
        length = this.Installer.Address.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Installer.Address[p]);
          }
        }

        result.Add(DOSSIER_INSTALLER_PHONE);
        length = this.Installer.Phone.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Installer.Phone[p]);
          }
        }

        result.Add(DOSSIER_INSTALLER_FAX);
        length = this.Installer.Fax.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Installer.Fax[p]);
          }
        }

        result.Add(DOSSIER_INSTALLER_EMAIL);
        length = this.Installer.Email.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Installer.Email[p]);
          }
        }
        for (int i = 0; i < this.Installer.Contacts.Count; i++)
        {
          result.Add(DOSSIER_INSTALLER_CONTACT);
          length = this.Installer.Contacts[i].Length;
          result.Add((byte)length);
          if (length == 0)
          {
            result.Add(0);
          }
          else
          {
            for (int p = 0; p < length; p++)
            {
              result.Add((byte)this.Installer.Contacts[i][p]);
            }
          }
        }


        result.Add(DOSSIER_COMMISS_NAME);
        length = this.Commissioning.CommissioningName.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Commissioning.CommissioningName[p]);
          }
        }

        // The date record is fixed at tag, 8, then DDMMYYYY as zero-padded ASCII digits; day 5 and
        // month 3 give '0','5','0','3'. It has no empty form, and the setter reads it at fixed
        // offsets.
        result.Add(DOSSIER_COMMISS_DATE);    // digit-string
        result.Add(8);
        result.Add((byte)this.Commissioning.CommissioningDate.Day.ToString().PadLeft(2, '0')[0]);
        result.Add((byte)this.Commissioning.CommissioningDate.Day.ToString().PadLeft(2, '0')[1]);
        result.Add((byte)this.Commissioning.CommissioningDate.Month.ToString().PadLeft(2, '0')[0]);
        result.Add((byte)this.Commissioning.CommissioningDate.Month.ToString().PadLeft(2, '0')[1]);
        result.Add((byte)this.Commissioning.CommissioningDate.Year.ToString().PadLeft(4, '0')[0]);
        result.Add((byte)this.Commissioning.CommissioningDate.Year.ToString().PadLeft(4, '0')[1]);
        result.Add((byte)this.Commissioning.CommissioningDate.Year.ToString().PadLeft(4, '0')[2]);
        result.Add((byte)this.Commissioning.CommissioningDate.Year.ToString().PadLeft(4, '0')[3]);

        result.Add(DOSSIER_COMMISS_PROD_NR);
        length = this.Commissioning.ProductionNumber.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Commissioning.ProductionNumber[p]);
          }
        }

        // Numbers are written with ToString() in the current culture, so the decimal separator
        // depends on the machine; the setter parses with the current culture too.
        result.Add(DOSSIER_COMMISS_QUISC);
        length = this.Commissioning.ConsumptionQuiescent.ToString().Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Commissioning.ConsumptionQuiescent.ToString()[p]);
          }
        }

        result.Add(DOSSIER_COMMISS_ALARM);
        length = this.Commissioning.ConsumptionAlarm.ToString().Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Commissioning.ConsumptionAlarm.ToString()[p]);
          }
        }

        result.Add(DOSSIER_COMMISS_BATT);
        length = this.Commissioning.BatteryCapacity.ToString().Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.Commissioning.BatteryCapacity.ToString()[p]);
          }
        }

        // The notes length takes five bytes of 7 bits each, lowest group first, so lengths above
        // 255 fit: 300 gives 44, 2, 0, 0, 0.
        result.Add(DOSSIER_NOTES);
        length = Notes.Length;
        result.Add((byte)(length & 0x7f));
        result.Add((byte)((length >> 7) & 0x7f));
        result.Add((byte)((length >> 14) & 0x7f));
        result.Add((byte)((length >> 21) & 0x7f));
        result.Add((byte)((length >> 28) & 0x7f));
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            // Characters for which MD2400SA.ConvertCharCentral returns 0 are sent as '?' (0x3F).
            // The setter turns every '?' it receives into Environment.NewLine, whatever its
            // source.
            if (MD2400SA.ConvertCharCentral(Notes[p]) == 0)
            {
              result.Add((byte)0x3F);
            }
            else
            {
              result.Add((byte)Notes[p]);
            }
          }
        }

        // An isolator record is the tag, a count byte, then LSByte and MSByte for each address. An
        // empty list writes count 0 plus two zero bytes, which is why the setter jumps 4 bytes for
        // a zero count. Two addresses give 2 + 4 = 6 bytes.
        result.Add(DOSSIER_SC_BASE_ZONE_1);
        result.Add((byte)this.Net1IsolatorBases.Count);
        if (Net1IsolatorBases.Count == 0)
        {
          result.AddRange(new byte[2]);
        }
        else
        {
          this.Net1IsolatorBases.ForEach(i =>
          {
            AddressBytePair p = new AddressBytePair(i);

            result.Add(p.LSByte);
            result.Add(p.MSByte);
          });
        }

        result.Add(DOSSIER_SC_INTER_ZONE_1);
        result.Add((byte)this.Net1Isolators.Count);
        if (Net1Isolators.Count == 0)
        {
          result.AddRange(new byte[2]);
        }
        else
        {
          this.Net1Isolators.ForEach(i =>
          {
            AddressBytePair p = new AddressBytePair(i);

            result.Add(p.LSByte);
            result.Add(p.MSByte);
          });
        }

        result.Add(DOSSIER_SC_BASE_ZONE_2);
        result.Add((byte)this.Net2IsolatorBases.Count);
        if (Net2IsolatorBases.Count == 0)
        {
          result.AddRange(new byte[2]);
        }
        else
        {
          this.Net2IsolatorBases.ForEach(i =>
          {
            AddressBytePair p = new AddressBytePair(i);

            result.Add(p.LSByte);
            result.Add(p.MSByte);
          });
        }

        result.Add(DOSSIER_SC_INTER_ZONE_2);
        result.Add((byte)this.Net2Isolators.Count);
        if (Net2Isolators.Count == 0)
        {
          result.AddRange(new byte[2]);
        }
        else
        {
          this.Net2Isolators.ForEach(i =>
          {
            AddressBytePair p = new AddressBytePair(i);

            result.Add(p.LSByte);
            result.Add(p.MSByte);
          });
        }

        // Exactly four relays are written, each as a name record, then a single
        // DOSSIER_RELAIS_OPEN or DOSSIER_RELAIS_CLOSED byte with no length, then a remark record.
        // The setter relies on this order to know which relay it is filling.
        for (int i = 0; i < 4; i++)
        {
          result.Add(DOSSIER_RELAIS_NAME);
          length = this.RelaisProperties[i].Name.Length;
          result.Add((byte)length);
          if (length == 0)
          {
            result.Add(0);
          }
          else
          {
            for (int p = 0; p < length; p++)
            {
              result.Add((byte)this.RelaisProperties[i].Name[p]);
            }
          }

          if (this.RelaisProperties[i].NormalOpen)
          {
            result.Add(DOSSIER_RELAIS_OPEN);
          }
          else
          {
            result.Add(DOSSIER_RELAIS_CLOSED);
          }

          result.Add(DOSSIER_RELAIS_REMARK);
          length = this.RelaisProperties[i].Remark.Length;
          result.Add((byte)length);
          if (length == 0)
          {
            result.Add(0);
          }
          else
          {
            for (int p = 0; p < length; p++)
            {
              result.Add((byte)this.RelaisProperties[i].Remark[p]);
            }
          }
        }

        // The fuse remark is the last record, and the setter ends its walk after reading it.
        result.Add(DOSSIER_FUSEBOX_REMARK);
        length = FuseBoxRemark.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.FuseBoxRemark[p]);
          }
        }

        result.Add(DOSSIER_FUSE_REMARK);
        length = this.FuseRemark.Length;
        result.Add((byte)length);
        if (length == 0)
        {
          result.Add(0);
        }
        else
        {
          for (int p = 0; p < length; p++)
          {
            result.Add((byte)this.FuseRemark[p]);
          }
        }

        // build packets
        totalLength = result.Count / 100;
        // totalLength is the packet count, rounded up: 250 bytes give 250 / 100 = 2 with remainder
        // 50, so 3 packets.
        if ((result.Count % 100) != 0)
        {
          totalLength++;
        }
        for (int i = 0; i < totalLength; i++)
        {
          // Each packet holds 3 header bytes and 100 payload bytes.
          packets.Add(new byte[103]);

          // Header bytes: the dossier code 14, then the 1-based packet number, then the packet
          // count. The count is a byte, so streams longer than 25500 bytes wrap.
          packets[i][0] = (byte)PARAM_CODE.PARAM_CODE_DOSSIER;
          packets[i][1] = (byte)(i + 1);
          packets[i][2] = (byte)(totalLength);

          for (int pos = 0; pos < 100; pos++)
          {
            if (((i * 100) + pos) < result.Count)
            {
              packets[i][pos + 3] = result[(i * 100) + pos];
            }
            else
            {
              // Payload bytes past the end of the stream are filled with 10, so in the 250-byte
              // example packet 3 carries 50 real bytes and 50 bytes of 10.
              packets[i][pos + 3] = 10;
            }
          }
        }

        return packets;
      }
      // Joins the packets in the given order and drops their 3-byte headers. Padding is skipped
      // only because no case matches it and the fallback length step jumps over it. Records are
      // assumed to be well formed, and a short buffer throws.
      set
      {
        var buffer = new List<byte>();

        // pos is the offset of the current record's tag. stateRelaisCounter selects the relay that
        // relay records apply to.
        int pos = 0, i, stateCounter = 0;
        int dossierLength = 0;
        int stateRelaisCounter = 0;

        value.ForEach(b =>
        {
          buffer.AddRange(b.Skip(3));
        });

        while (pos < buffer.Count)
        {
          // The switch only stores values. pos is advanced afterwards by the length step, which
          // chooses its jump from the tag byte still at pos.
          switch (buffer[pos])
          {
            case DOSSIER_CUSTOMER_LOCATION:
              // A text field is buffer[pos + 1] ASCII bytes read from pos + 2 and trimmed with
              // Protocol.TrimChars. Length 0 gives an empty string and leaves the pad byte unread.
              Client.Location =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_CUSTOMER_ADDRESS:
              Client.Address =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_CUSTOMER_PHONE:
              Client.Phone =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_CUSTOMER_FAX:
              Client.Fax =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_CUSTOMER_EMAIL:
              Client.Email =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_CUSTOMER_CONTACT:
              // Contacts are appended, not replaced, so contacts already in the list before the
              // set stay next to the received ones.
              Client.Contacts.Add(
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars));
              break;
            case DOSSIER_INSTALLER_LOCATION:
              Installer.Location =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_INSTALLER_ADDRESS:
              Installer.Address =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_INSTALLER_PHONE:
              Installer.Phone =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_INSTALLER_FAX:
              Installer.Fax =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_INSTALLER_EMAIL:
              Installer.Email =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_INSTALLER_CONTACT:
              Installer.Contacts.Add(
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars));
              break;
            case DOSSIER_COMMISS_NAME:
              Commissioning.CommissioningName =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_COMMISS_DATE:
              // Year, month and day come from fixed offsets in the DDMMYYYY digits the getter
              // writes; the length step then moves 8 + 2 bytes.
              Commissioning.CommissioningDate = new DateTime(
                  int.Parse(Encoding.ASCII.GetString(buffer.GetRange(pos + 6, 4).ToArray())),
                  int.Parse(Encoding.ASCII.GetString(buffer.GetRange(pos + 4, 2).ToArray())),
                  int.Parse(Encoding.ASCII.GetString(buffer.GetRange(pos + 2, 2).ToArray())));
              break;
            case DOSSIER_COMMISS_PROD_NR:
              Commissioning.ProductionNumber =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_COMMISS_QUISC:
              // double.Parse uses the current culture, which matches the getter's ToString on the
              // same machine.
              Commissioning.ConsumptionQuiescent = double.Parse(
                  Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars));
              break;
            case DOSSIER_COMMISS_ALARM:
              Commissioning.ConsumptionAlarm = double.Parse(
                  Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars));
              break;
            case DOSSIER_COMMISS_BATT:
              Commissioning.BatteryCapacity = int.Parse(
                  Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars));
              break;
            case DOSSIER_NOTES:
              // Reassembles the five 7-bit groups: 44, 2, 0, 0, 0 gives 44 | (2 << 7) = 300.
              // dossierLength is kept for the length step below.
              dossierLength = (int)buffer[pos + 1] & 0x7f;
              dossierLength |= (int)buffer[pos + 2] << 7;
              dossierLength |= (int)buffer[pos + 3] << 14;
              dossierLength |= (int)buffer[pos + 4] << 21;
              dossierLength |= (int)buffer[pos + 5] << 28;
              Notes =
              Encoding.ASCII.GetString(buffer.GetRange(pos + 6, dossierLength).ToArray());
              // '?' to new line
              Notes = Notes.Replace("?", Environment.NewLine);
              break;
            case DOSSIER_SC_BASE_ZONE_1:
              // The list is cleared and refilled from count pairs. stateCounter is the offset just
              // past the last pair, so a count of 2 reads pairs at pos + 2 and pos + 4. A count of
              // 0 adds nothing and leaves the two zero bytes unread.
              this.Net1IsolatorBases.Clear();
              stateCounter = pos + (buffer[pos + 1] * 2) + 2;
              for (i = pos + 2; i < stateCounter; i += 2)
              {
                AddressBytePair p = new AddressBytePair(buffer[i], buffer[i + 1]);
                this.Net1IsolatorBases.Add(p.Value);
              }
              break;
            case DOSSIER_SC_INTER_ZONE_1:
              this.Net1Isolators.Clear();
              stateCounter = pos + (buffer[pos + 1] * 2) + 2;
              for (i = pos + 2; i < stateCounter; i += 2)
              {
                AddressBytePair p = new AddressBytePair(buffer[i], buffer[i + 1]);
                this.Net1Isolators.Add(p.Value);
              }
              break;
            case DOSSIER_SC_BASE_ZONE_2:
              this.Net2IsolatorBases.Clear();
              stateCounter = pos + (buffer[pos + 1] * 2) + 2;
              for (i = pos + 2; i < stateCounter; i += 2)
              {
                AddressBytePair p = new AddressBytePair(buffer[i], buffer[i + 1]);
                this.Net2IsolatorBases.Add(p.Value);
              }
              break;
            case DOSSIER_SC_INTER_ZONE_2:
              this.Net2Isolators.Clear();
              stateCounter = pos + (buffer[pos + 1] * 2) + 2;
              for (i = pos + 2; i < stateCounter; i += 2)
              {
                AddressBytePair p = new AddressBytePair(buffer[i], buffer[i + 1]);
                this.Net2Isolators.Add(p.Value);
              }
              break;
            case DOSSIER_RELAIS_NAME:
              // Name, open/closed state and remark all apply to
              // RelaisProperties[stateRelaisCounter], and only the remark moves the counter on to
              // the next relay.
              RelaisProperties[stateRelaisCounter].Name =
                  Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_RELAIS_CLOSED:
              RelaisProperties[stateRelaisCounter].NormalOpen = false;
              break;
            case DOSSIER_RELAIS_OPEN:
              RelaisProperties[stateRelaisCounter].NormalOpen = true;
              break;
            case DOSSIER_RELAIS_REMARK:
              RelaisProperties[stateRelaisCounter].Remark =
                  Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              stateRelaisCounter++;
              break;
            case DOSSIER_FUSEBOX_REMARK:
              this.FuseBoxRemark = Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              break;
            case DOSSIER_FUSE_REMARK:
              this.FuseRemark =
                  Encoding.ASCII.GetString(buffer.GetRange(pos + 2, buffer[pos + 1]).ToArray()).Trim(Protocol.TrimChars);
              // Placing pos two bytes before the end keeps buffer[pos + 1] readable for the length
              // step, which then normally moves pos to or past the end.
              pos = buffer.Count - 2; // terminate loop
              break;
          }
          #region Length calculation
          // The jump depends on the byte at pos: notes use their five-byte length, a relay state
          // is one byte, isolator records take two bytes per entry, and text records use their
          // one-byte length.
          if (buffer[pos] == DOSSIER_NOTES)
          {
            // Empty notes are the tag, five length bytes and one pad byte, which is 7 bytes.
            if (dossierLength == 0)
            {
              pos += 7;
            }
            else
            {
              pos += dossierLength + 6;
            }
          }
          else if (buffer[pos] == DOSSIER_RELAIS_OPEN || buffer[pos] == DOSSIER_RELAIS_CLOSED)
          {
            pos++;
          }
          else if (buffer[pos] == DOSSIER_SC_BASE_ZONE_1 ||
              buffer[pos] == DOSSIER_SC_INTER_ZONE_1 ||
              buffer[pos] == DOSSIER_SC_BASE_ZONE_2 ||
              buffer[pos] == DOSSIER_SC_INTER_ZONE_2)
          {
            if (buffer[pos + 1] == 0)
            {
              pos += 4; // len(2) + data(2) always 4 entries
            }
            else
            {
              pos += (buffer[pos + 1] * 2) + 2;
            }
          }
          else if (buffer[pos + 1] == 0)
          {
            // An empty text field is tag, length 0 and a pad byte. Any unknown byte, such as the
            // padding value 10, is also stepped over this way.
            pos += 3; // len(1) + data(1) + inc(1)
          }
          else
          {
            // A text record of length n spans the tag, the length byte and n characters, so "AB"
            // is 2 + 2 = 4 bytes.
            pos += buffer[pos + 1] + 2;
          }
          #endregion
        }
      }
    }

    /// <summary>
    /// Creates every sub-object and list that the Dossier code and XML reading expect, and sets the
    /// defaults: an evac reaction time of two minutes, an evac switch time of 18:00, four relays
    /// named RELAIS 1 to RELAIS 4, and a cleared dirty flag.
    /// </summary>
    public Parameters()
    {
      this.DeviceTypes = new DeviceTypeList();
      this.Zone1 = new Zone(1, "Zone 1");
      this.Zone2 = new Zone(2, "Zone 2");
      this.Net1 = new DeviceNet();
      this.Net2 = new DeviceNet();
      LCD1 = LCD2 = false;
      Net1Isolators = new EquatableList<int>();
      Net2Isolators = new EquatableList<int>();
      Net1IsolatorBases = new EquatableList<int>();
      Net2IsolatorBases = new EquatableList<int>();
      this.Drivers = new List<Driver>();
      this.Groups = new List<Group>();
      this.SirenGroups = new SirenGroupList();
      this.DetectionProfiles = new List<DetectionProfile>();
      this.Client = new PersonalInfo();
      this.Installer = new PersonalInfo();
      this.Commissioning = new InstallationParameters();
      this.Notes = string.Empty;
      EvacSwitchTimeActive = false;
      this.EvacSwitchTime = new DateTime(2000, 1, 1, 18, 0, 0);
      // default eva-reaction time
      this.EvacReactionTime = new TimeSpan(0, 2, 0);

      CentralName = "MD2400SA Central";
      ProjectName = "MD2400 Project";

      this.RelaisProperties = new Relais[4];
      this.RelaisProperties[0] = new Relais(1, "RELAIS 1");
      this.RelaisProperties[1] = new Relais(2, "RELAIS 2");
      this.RelaisProperties[2] = new Relais(3, "RELAIS 3");
      this.RelaisProperties[3] = new Relais(4, "RELAIS 4");
      dirty = false;
    }

    /// <summary>
    /// Makes a deep copy by writing this object to an XML string and reading it back. Only what
    /// XmlSerializer writes survives: Dirty, DeviceTypes and ExtendedDriverCount take constructor
    /// values, while EvacReactionTime and Notes come back through their string and CDATA
    /// properties.
    /// </summary>
    public Parameters Clone()
    {
      var personSerializer = new XmlSerializer(typeof(Parameters));
      var textWriter = new StringWriter();
      personSerializer.Serialize(textWriter, this);
      var textReader = new StringReader(textWriter.ToString());
      var clone = (Parameters)personSerializer.Deserialize(textReader);
      textReader.Close();
      textWriter.Close();
      return clone;
    }
    
    /// <summary>
    /// Counts the enabled LCD flags, giving 0 to 2. It is derived from LCD1 and LCD2, so it is not
    /// serialized.
    /// </summary>
    [XmlIgnore]
    public int LCDPanels
    {
      get
      {
        int result = 0;

        if (this.LCD1)
        {
          result++;
        }
        if (this.LCD2)
        {
          result++;
        }

        return result;
      }
    }

    public enum RelaisValue : byte
    {
      NotSet = 0x00,
      Off = 0x01,
      Permanent = 0x02,
      Timer = 0x04,
      SirenPuls = 0x05,
      SirenContinue = 0x06
    }

    public enum MainEventType : byte
    {
      Warning = 0x00,
      Evac = 0x01,
      Alarm = 0x02,
      AlarmSilence = 0x03,
      Fault = 0x04,
      Security = 0x05,
      OutOfService = 0x06,

      // The names Device.InitEventData gives the first two fire stages and the fault event.
      Fire1 = Alarm,
      Fire2 = Evac,
      Error = Fault,
    }
  }
}
