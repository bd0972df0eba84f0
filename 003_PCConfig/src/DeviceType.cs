/*
 * Describes one device type by a core ID, a sub ID, a display name and a set of protocol flags,
 * and derives everything else from the core ID. Each constructor calls SetCategory and
 * SetCertificationEN54, then SetDefaults, which picks the NVM image class from the category and
 * presets fields for listed IDs. The protocol-specific IDs and TypeCode are computed from the core
 * ID and the highest supported protocol on every read. ReadXml and WriteXml exchange the same five
 * elements in a fixed order; category and EN54 status are never stored but are recomputed from the
 * core ID when read back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PC_Config
{
	using DeviceProtocol = Parameters.DeviceProtocol;
	using DeviceCategory = Parameters.DeviceCategory;

	public class DeviceType : IEquatable<DeviceType>, IXmlSerializable
	{
		/// <summary>
		/// Element names shared by WriteXml and ReadXml; ReadXml expects them in the order CoreID,
		/// SubID, Name, ProtocolFlags, NVMDefaults, so renaming one here changes both sides at
		/// once.
		/// </summary>
		private static string xml_id = "CoreID";
		private static string xml_name = "Name";
		private static string xml_protocol_flags = "ProtocolFlags";
		private static string xml_nvm_defaults = "NVMDefaults";
		private static string xml_sub_id = "SubID";

		/// <summary>
		/// Every constructor overwrites this starting value before anything reads it.
		/// </summary>
		int id = -1;
		int subid = 0;
		DeviceCategory category = DeviceCategory.UNKNOWN;
		string name = string.Empty;
		DeviceProtocol protocol_flags;
		bool Certified_EN54 = false;

		/// <summary>
		/// Excluded from XmlSerializer's automatic handling; WriteXml stores it instead as its
		/// MemoryString text under the NVMDefaults element.
		/// </summary>
		[XmlIgnore]
		public NVMSoteria NVMDefaults;

		public DeviceType()
		{
			// Core ID 0 is not listed in SetCategory or SetCertificationEN54, so a default-built
			// instance is UNKNOWN, not EN54 certified, and gets a plain NVMSoteriaDevice image.
			id = 0;
			subid = 0;
			SetCategory(id);
			SetCertificationEN54(id);
			SetDefaults();
		}

		public DeviceType(int coreID)
		{
			id = coreID;
			SetCategory(id);
			SetCertificationEN54(id);
			SetDefaults();
		}

		public DeviceType(int coreID, string device_name, DeviceProtocol flags)
		{
			id = coreID;
			SetCategory(id);
			SetCertificationEN54(id);
			name = device_name;
			protocol_flags = flags;
			SetDefaults();
		}

		public DeviceType(int coreID, int subID, string device_name, DeviceProtocol flags)
		{
			id = coreID;
			SetCategory(id);
			SetCertificationEN54(id);
			subid = subID;
			name = device_name;
			protocol_flags = flags;
			SetDefaults();
		}

		void SetDefaults()
		{
			// Relies on SetCategory having already run: the NVM class is chosen here from the
			// category, and the switch below then casts by core ID. Each ID handled as a sounder
			// (1537 to 1603) must therefore also be a SOUNDER in SetCategory, and every other ID
			// in the switch must not be.
			if (category == DeviceCategory.SOUNDER)
				NVMDefaults = new NVMSoteriaSounder();
			else
				NVMDefaults = new NVMSoteriaDevice();

			// Core IDs not listed keep the values the freshly created NVM object starts with.
			switch (id)
			{
				case 1537:
				case 1539:
				case 1543:
				case 1547:
				case 1551:
				case 1555:
				case 1559:
				case 1569:
				case 1601:
				case 1603:
					NVMSoteriaSounder sounder = (NVMSoteriaSounder)NVMDefaults;
					sounder.VOLUME = 7;
					sounder.TONE = 1;
					break;
				// 2081 sets the fault flag and class bit for channel 1 only; the 2145, 2177 and
				// 2209 group below sets them for channels 1 and 2.
				case 2081:
					NVMSoteriaDevice io_1 = (NVMSoteriaDevice)NVMDefaults;
					io_1.FAULT_LEDS = true;
					io_1.MODUS = 1; //I/O
					io_1.CONVENTIONAL_ALARM_ENABLE = true;
					io_1.FAULT_FLAG_EN_1 = true;
					io_1.CLASS_B_A_1 = true;
					io_1.SMART_MODE_CHANNEL_1 = 3; //class A
					break;
				case 2145:
				case 2177:
				case 2209:
					NVMSoteriaDevice io_2 = (NVMSoteriaDevice)NVMDefaults;
					io_2.FAULT_LEDS = true;
					io_2.MODUS = 1; //I/O
					io_2.CONVENTIONAL_ALARM_ENABLE = true;
					io_2.FAULT_FLAG_EN_1 = true;
					io_2.FAULT_FLAG_EN_2 = true;
					io_2.CLASS_B_A_1 = true;
					io_2.CLASS_B_A_2 = true;
					io_2.SMART_MODE_CHANNEL_1 = 3; //class A
					break;
				// The 3584/3585 group, the 5120 to 5125 group and the 5888 to 7937 group write the
				// same two fields; they are separate cases but give identical defaults.
				case 3584:
				case 3585:
					NVMSoteriaDevice isolator = (NVMSoteriaDevice)NVMDefaults;
					isolator.MODUS = 3; // Isolator
					isolator.CONVENTIONAL_ALARM_ENABLE = true;
					break;
				case 4097:
					((NVMSoteriaDevice)NVMDefaults).CONVENTIONAL_ALARM_ENABLE = true;
					break;
				case 4385:
					NVMSoteriaDevice io = (NVMSoteriaDevice)NVMDefaults;
					io.FAULT_LEDS = true;
					io.MODUS = 1; //I/O
					io.CONVENTIONAL_ALARM_ENABLE = true;
					break;
				case 4417:
					NVMSoteriaDevice pio = (NVMSoteriaDevice)NVMDefaults;
					pio.FAULT_LEDS = true;
					pio.MODUS = 1; //I/O
					pio.CONVENTIONAL_ALARM_ENABLE = true;
					break;
				case 5120:
				case 5121:
				case 5122:
				case 5123:
				case 5124:
				case 5125:
					NVMSoteriaDevice pi = (NVMSoteriaDevice)NVMDefaults;
					pi.MODUS = 3; // Isolator
					pi.CONVENTIONAL_ALARM_ENABLE = true;
					break;
				case 5888:
				case 5889:
				case 5893:
				case 5898:
				case 5899:
				case 6144:
				case 6145:
				case 7936:
				case 7937:
					NVMSoteriaDevice mcp = (NVMSoteriaDevice)NVMDefaults;
					mcp.MODUS = 3; // Isolator
					mcp.CONVENTIONAL_ALARM_ENABLE = true;
					break;
			}
		}

		public bool SupportsProtocol(DeviceProtocol dev_prot)
		{
			// True only when every bit of dev_prot is also set in this type's flags, so a combined
			// mask asks for all of them: with flags S90|XP, asking for XP gives true, while asking
			// for XP|Discovery gives false.
			return (dev_prot & this.protocol_flags) == dev_prot;
		}

		[XmlIgnore]
		public DeviceProtocol TopProtocol
		{
			get
			{
				// Checks in the fixed priority Soteria, Discovery, XP, S90 and keeps the first
				// supported one. For example, 0x1400 with all four flags yields Soteria, and a
				// type with none of them yields None.
				DeviceProtocol topProt = DeviceProtocol.None;
				if (SupportsProtocol(DeviceProtocol.Soteria))
					topProt = DeviceProtocol.Soteria;
				else if (SupportsProtocol(DeviceProtocol.Discovery))
					topProt = DeviceProtocol.Discovery;
				else if (SupportsProtocol(DeviceProtocol.XP))
					topProt = DeviceProtocol.XP;
				else if (SupportsProtocol(DeviceProtocol.S90))
					topProt = DeviceProtocol.S90;
				return topProt;
			}
		}

		[XmlIgnore]
		public bool IsInput
		{
			get
			{
				bool ret = false;
				// IO appears in both this switch and the one in IsOutput, so an IO type counts as
				// both input and output; UNKNOWN and any category not listed is neither.
				switch (category)
				{
					case DeviceCategory.DETECTOR:
					case DeviceCategory.MANUAL_CALL_POINT:
					case DeviceCategory.IO:
						ret = true;
						break;
				}
				return ret;
			}
		}

		[XmlIgnore]
		public bool IsOutput
		{
			get
			{
				bool ret = false;
				switch (category)
				{
					case DeviceCategory.SIREN:
					case DeviceCategory.SOUNDER:
					case DeviceCategory.SOUNDER_VISUAL:
					case DeviceCategory.IO:
					case DeviceCategory.SIRENGROUP:
						ret = true;
						break;
				}
				// Core 4352 sub 0 is IO by category but is reported as not an output; its sub IDs
				// 1 and 2 still count as outputs.
				if (CoreID == 4352 && SubID == 0) //Soteria XP-enhanced sounder controller
					ret = false;
				return ret;
			}
		}

		[XmlIgnore]
		public int TypeCode
		{
			get
			{
				int ret = 0;
				// The top protocol sets bits above the core ID: XP adds 0x2000, Discovery 0x4000,
				// and Soteria both. Example: core 0x821 (2081) with Soteria gives 0x6000 | 0x821 =
				// 0x6821. With no recognised protocol the result is just the core ID.
				switch (TopProtocol)
				{
					case DeviceProtocol.XP:
						ret = 0x2000;
						break;
					case DeviceProtocol.Discovery:
						ret = 0x4000;
						break;
					case DeviceProtocol.Soteria:
						ret = 0x4000;
						ret |= 0x2000;
						break;
					default:
						break;
				}
				ret |= this.CoreID;
				return ret;
			}
		}

		[XmlIgnore]
		public int CoreID
		{
			get
			{
				return this.id;
			}
		}

		[XmlIgnore]
		public int S90_ID
		{
			get
			{
				// Worked example for the three shifts: core ID 5121 (0x1401) gives S90 ID 5121>>10
				// = 5, XP ID 5121>>8 = 20 and Discovery ID 5121>>5 = 160.
				return this.id >> 10;
			}
		}

		[XmlIgnore]
		public int XP_ID
		{
			get
			{
				return this.id >> 8;
			}
		}

		[XmlIgnore]
		public int Discovery_ID
		{
			get
			{
				return this.id >> 5;
			}
		}

		[XmlIgnore]
		public int SubID
		{
			get
			{
				return this.subid;
			}
		}

		[XmlIgnore]
		public bool EN54Certified
		{
			get
			{
				return this.Certified_EN54;
			}
		}

		[XmlIgnore]
		public DeviceCategory Category
		{
			get
			{
				return this.category;
			}
			// Lets callers override the category derived from the core ID; SetDefaults is not
			// rerun, so the NVM image keeps the class chosen at construction.
			set
			{
				this.category = value;
			}
		}

		[XmlIgnore]
		public DeviceProtocol ProtocolFlags
		{
			get
			{
				return this.protocol_flags;
			}
		}

		[XmlIgnore]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		void SetCategory(int id)
		{
			// Only the core ID is considered, so all sub IDs of one core share a category. IDs not
			// listed, such as 0 or 512, become UNKNOWN.
			switch (id)
			{
				case 1537:
				case 1539:
				case 1543:
				case 1547:
				case 1551:
				case 1555:
				case 1559:
				case 1024:
				case 1025:
				case 1536:
				case 1568:
				case 1569:
				case 1601:
				case 1603:
				case 1664:
				case 1696:
					this.category = DeviceCategory.SOUNDER;
					break;
				case 2048:
				case 2081:
				case 2145:
				case 2177:
				case 2209:
				case 4352:
				case 4385:
				case 4417:
					this.category = DeviceCategory.IO;
					break;
				case 4096:
				case 4097:
				case 5120:
				case 5121:
				case 5122:
				case 5123:
				case 5124:
				case 5125:
				case 5377:
				case 5888:
				case 5889:
				case 5893:
				case 5898:
				case 5899:
				case 6144:
				case 6145:
				case 6400:
				case 3072:
				case 3328:
				case 3360:
				case 3584:
				case 3585:
				case 3616:
				case 3648:
				case 3872:
				case 4864:
				case 5376:
				case 5632:
				case 5920:
					this.category = DeviceCategory.DETECTOR;
					break;
				case 7936:
				case 7937:
				case 7168:
					this.category = DeviceCategory.MANUAL_CALL_POINT;
					break;
				default:
					this.category = DeviceCategory.UNKNOWN;
					break;
			}
		}

		void SetCertificationEN54(int id)
		{
			// Cleared first because ReadXml calls this again on an existing instance, and a
			// certification left from the previous core ID must not survive.
			Certified_EN54 = false;
			switch (id)
			{
				case 1536:
				case 2081:
				case 2145:
				case 4385:
				case 5121:
				case 5889:
				case 6145:
				case 7937:
					Certified_EN54 = true;
					break;
			}
		}

		public override string ToString()
		{
			// Produces one semicolon-separated line such as "Name;Soteria core ID = 1537;Sub ID =
			// 0;...;supported protocols: Soteria".
			StringBuilder sb = new StringBuilder();
			sb.Append(Name);
			sb.Append(";");
			sb.AppendFormat("Soteria core ID = {0}", CoreID);
			sb.Append(";");
			sb.AppendFormat("Sub ID = {0}", SubID);
			sb.Append(";");
			sb.AppendFormat("S90 ID = {0}", S90_ID);
			sb.Append(";");
			sb.AppendFormat("XP ID = {0}", XP_ID);
			sb.Append(";");
			sb.AppendFormat("Discovery ID = {0}", Discovery_ID);
			sb.Append(";");
			sb.AppendFormat("EN54 Certified = {0}", Certified_EN54);
			sb.Append(";");
			sb.AppendFormat("category = {0}", Category.ToString());
			sb.Append(";");
			sb.Append("supported protocols: ");
			// Appends each non-None enum value the flags cover, each followed by " , "; Remove
			// then strips the last three characters, which is that trailing separator when at
			// least one protocol matched.
			Array values = Enum.GetValues(typeof(DeviceProtocol));
			for (int n = 0; n < values.Length; ++n)
			{
				DeviceProtocol prot = (DeviceProtocol)values.GetValue(n);
				if (prot != DeviceProtocol.None)
				{
					if (SupportsProtocol(prot))
						sb.AppendFormat("{0} , ", ((DeviceProtocol)values.GetValue(n)).ToString());
				}
			}
			sb.Remove(sb.Length - 3, 3);
			return sb.ToString();
		}

		public DeviceType Clone()
		{
			// The constructor rebuilds category, certification and preset NVM defaults from the
			// core ID, and the source's NVM data is then copied over them, so edits made to this
			// instance's NVM data carry into the clone.
			DeviceType dt = new DeviceType(this.id, this.subid, this.name, this.protocol_flags);
			this.NVMDefaults.Data.CopyTo(dt.NVMDefaults.Data, 0);
			return dt;
		}

		#region IEquatable<DeviceType> Members

		public bool Equals(DeviceType other)
		{
			// Compares six identity fields but not NVMDefaults, so two types whose NVM data differ
			// can still be equal.
			bool eq = true;
			if (this.CoreID != other.CoreID)
				eq = false;
			if (this.SubID != other.SubID)
				eq = false;
			if (this.Category != other.Category)
				eq = false;
			if (this.Name != other.Name)
				eq = false;
			if (this.ProtocolFlags != other.ProtocolFlags)
				eq = false;
			if (this.EN54Certified != other.EN54Certified)
				eq = false;
			return eq;
		}

		#endregion
		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlSerializer intSer = new XmlSerializer(typeof(int));
			XmlSerializer stringSer = new XmlSerializer(typeof(string));
			XmlSerializer protSer = new XmlSerializer(typeof(DeviceProtocol));

			// An empty wrapper element leaves every field as it was.
			if (reader.IsEmptyElement)
				return;

			// Moves from the wrapper start element to the first child; the children must then
			// appear in exactly the order WriteXml writes them.
			reader.Read();
			reader.ReadStartElement(xml_id);
			id = (int)intSer.Deserialize(reader);
			// Category and EN54 status are rebuilt here because WriteXml does not store them, so a
			// Category set directly before saving is replaced on reload.
			SetCategory(id);
			SetCertificationEN54(id);
			reader.ReadEndElement();

			reader.ReadStartElement(xml_sub_id);
			subid = (int)intSer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(xml_name);
			name = (string)stringSer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(xml_protocol_flags);
			protocol_flags = (DeviceProtocol)protSer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(xml_nvm_defaults);
			// The NVM class again follows the category, but SetDefaults is not called: the image
			// comes entirely from the stored MemoryString.
			if (category == DeviceCategory.SOUNDER)
				NVMDefaults = new NVMSoteriaSounder();
			else
				NVMDefaults = new NVMSoteriaDevice();
			NVMDefaults.MemoryString = (string)stringSer.Deserialize(reader);
			reader.ReadEndElement();
			// Consumes the wrapper end element.
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer intSer = new XmlSerializer(typeof(int));
			XmlSerializer stringSer = new XmlSerializer(typeof(string));
			XmlSerializer protSer = new XmlSerializer(typeof(DeviceProtocol));

			// Writes only child elements; the enclosing element comes from the caller that
			// serializes this object.
			writer.WriteStartElement(xml_id);
			intSer.Serialize(writer, this.id);
			writer.WriteEndElement();

			writer.WriteStartElement(xml_sub_id);
			intSer.Serialize(writer, this.subid);
			writer.WriteEndElement();

			writer.WriteStartElement(xml_name);
			stringSer.Serialize(writer, this.name);
			writer.WriteEndElement();

			writer.WriteStartElement(xml_protocol_flags);
			protSer.Serialize(writer, this.protocol_flags);
			writer.WriteEndElement();

			writer.WriteStartElement(xml_nvm_defaults);
			stringSer.Serialize(writer, this.NVMDefaults.MemoryString);
			writer.WriteEndElement();
		}

		#endregion
	}
}
