/*
 * Holds the configuration of one bus device and turns it into XML and into byte packets. Setting
 * Devicetype works out the input and output flags, the customer-code flag and, for manual call
 * points, the scan count. Setting Address works out the address range. Clone and ReadXml set the
 * type first and then write the stored flags over the derived ones. InitEventData starts the event
 * data with five event types of four relay values each. The NVM image sits beside the type's
 * defaults, so GetNVMTransferPages can send only the words that differ. ReadXml reads elements
 * strictly in the order WriteXml writes them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace PC_Config
{
	/// <summary>
	/// Eindeutige Beschreibung einer Meldergruppe
	/// </summary>
	public class Device : IComparable<Device>, IEquatable<Device>, IXmlSerializable
	{

		/// <summary>
		/// Reverse lookup table for GetDeviceBehaviour; the static constructor creates it empty.
		/// </summary>
		public static SerializableDictionary<Parameters.DeviceBehaviour, string> DeviceBehaviourNames;
		/// <summary>
		/// Relay values per event type; InitEventData and the EventData setter replace the whole
		/// dictionary rather than editing it.
		/// </summary>
		private SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]> event_data = new SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]>();
		private static string relais = String.Empty;
		private static string puls = String.Empty;
		private static string continue_on = String.Empty;
		private static string driven = String.Empty;
		private static string driven2 = String.Empty;
		/// <summary>
		/// Core ID of the type that every new Device gets in the constructor.
		/// </summary>
		private static int DEFAULT_CORE_ID = 5120;

		private static string diff = String.Empty;

		/// <summary>
		/// die Zone, in der der Melder ist
		/// </summary>
		public byte Zone;
		/// <summary>
		/// physikalische Adresse im Bus
		/// 1...256 Eingang - 1025...1280 Ausgang
		/// </summary>
		private int address = 0;

		/// <summary>
		/// Derived by the Address setter; it keeps its last value when an address falls outside
		/// every mapped range.
		/// </summary>
		private Parameters.DeviceAddressRange addressrange = Parameters.DeviceAddressRange.Detectors1;


		/// <summary>
		/// der Typ des Melders
		/// </summary>
		private DeviceType devicetype;

		/// <summary>
		/// die Gruppe des Melders
		/// </summary>
		public byte Group;
		/// <summary>
		/// das Ansteuerverhalten des Melders
		/// </summary>
		public byte LevelProfile;

		public Parameters.DeviceBehaviour Behaviour = Parameters.DeviceBehaviour.Standard;

		/// <summary>
		/// ist der Melder angeschlossen?
		/// </summary>
		public bool Active = true;

		public bool Wireless = false;
		public bool IsOutput = false;
		public bool IsInput = false;

		/// <summary>
		/// Name des Melders
		/// </summary>
		public string Name = String.Empty;

		/// <summary>
		/// Status LED aktiv
		/// </summary>
		public bool LED = true;

		public bool WeldenixCustomerCode = false;

		/// <summary>
		/// Anzahl der Abfragen in Folge, die benötigt werden, um eine Meldung zu generieren
		/// </summary>
		public int Scans = 4;

		/// <summary>
		/// Verzögerungszeit für Feuerwehraktivierung
		/// </summary>
		public int EvacDelayTime = 9;
		/// <summary>
		/// NVM image; the constructor and ReadXml pick its concrete class from the device type's
		/// category, and GetNVMTransferPages compares it word by word with the type's defaults.
		/// </summary>
		public NVMSoteria NVM;
		public bool IntrinsicallySafe;
		public int DependancyGroup;
		public int SirenGroupNumber;
		public int TimeOutOfService;
		public int CoupledDriverNumber;

		public int CoupledTriggerNumber;
		/// <summary>
		/// Programmierbare Eventsteuerung
		/// </summary>
		public SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]> EventData
		{
			// Copies the pairs into a new dictionary, so later adds or removals on the passed
			// dictionary don't reach this device. Each relay array is shared by reference, so
			// in-place changes such as MergeEventData's OR writes show up on both sides.
			set
			{
				event_data = new SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]>();

				foreach (KeyValuePair<Parameters.MainEventType?, Parameters.RelaisValue[]> kvp in value)
				{
					event_data.Add(kvp.Key, kvp.Value);
				}
			}
			get
			{
				return event_data;
			}
		}

		static Device()
		{
			DeviceBehaviourNames = new SerializableDictionary<Parameters.DeviceBehaviour, string>();
		}
		/// <summary>
		/// Sets up event data, then the default type, which also derives the input and output
		/// flags. It then picks the NVM class from that type's category and fills it with the
		/// type's defaults. The type must be set before the NVM because its category chooses the
		/// class.
		/// </summary>
		public Device()
		{
			InitEventData();
			Devicetype = new DeviceType(DEFAULT_CORE_ID);
			if (Devicetype.Category == Parameters.DeviceCategory.SOUNDER)
			{
				NVM = new NVMSoteriaSounder();
			}
			else
			{
				NVM = new NVMSoteriaDevice();
			}
			Devicetype.NVMDefaults.Data.CopyTo(NVM.Data, 0);
		}

		//Sorting of the Devices according to their Address
		public int CompareTo(Device other)
		{
			// A null other sorts before any device; otherwise only the address decides, so 5 comes
			// before 1025.
			if (other == null)
			{
				return 1;
			}
			else
				return Address.CompareTo(other.Address);
		}

		/// <summary>
		/// Element names shared by ReadXml and WriteXml; ReadXml matches the Scans, EvacDelayTime,
		/// EventData and customer-code elements by position, not by these names.
		/// </summary>
		private static string str_zone = "Zone";
		private static string str_address = "Address";
		private static string str_name = "Name";
		private static string str_protocol_used = "ProtocolUsed";
		private static string str_behaviour = "Behaviour";
		private static string str_group = "Group";
		private static string str_levelprofile = "LevelProfile";
		private static string str_active = "Active";
		private static string str_led = "LED";
		private static string str_scans = "Scans";
		private static string str_evacdelaytime = "EvacDelayTime";
		private static string str_wireless = "Wireless";
		private static string str_isoutput = "IsOutput";
		private static string str_isinput = "IsInput";
		private static string str_intrins_safe = "IntrinsicallySafe";
		private static string str_sirengroupnumber = "SirenGroupNumber";
		private static string str_timeout_service = "TimeOutOfService";
		private static string str_coupled_driver = "CoupledDriverNumber";
		private static string str_coupled_trigger = "CoupledTriggerNumber";
		private static string str_nvm = "NVM";
		private static string str_eventdata = "EventData";
		private static string str_dependancy_group = "DependancyGroup";
		private static string str_customercode = "WeldenixCustomerCode";
		/// <summary>
		/// Returns the first behaviour whose display name equals the given string exactly. With no
		/// match, or while the table is still empty, the result is Standard.
		/// </summary>
		public static Parameters.DeviceBehaviour GetDeviceBehaviour(string behaviour)
		{
			Parameters.DeviceBehaviour result = Parameters.DeviceBehaviour.Standard;
			foreach (KeyValuePair<Parameters.DeviceBehaviour, string> kvp in Device.DeviceBehaviourNames)
			{
				if (kvp.Value == behaviour)
				{
					result = kvp.Key;
					break;
				}
			}
			return result;
		}
		public int Address
		{
			get => address;
			set
			{
				address = value;

				// Ranges: 1–128 gives Detectors1, 129–256 Detectors2, 1025–1152 Sounders1 and
				// 1153–1280 Sounders2. Any other value, such as 0 or 300, is stored but leaves the
				// previous range in place, so setting 1100 and then 300 keeps Sounders1.
				if ((address >= 1) && (address <= 128))
				{
					addressrange = Parameters.DeviceAddressRange.Detectors1;
				}
				else if ((address > 128) && (address <= 256))
				{
					addressrange = Parameters.DeviceAddressRange.Detectors2;
				}
				else if ((address >= 1025) && (address < 1153))
				{
					addressrange = Parameters.DeviceAddressRange.Sounders1;
				}
				else if ((address >= 1153) && (address < (1153 + 128)))
				{
					addressrange = Parameters.DeviceAddressRange.Sounders2;
				}
			}
		}
		/// <summary>
		/// Builds a 52-byte detector record for a zone with no device: parameter code, two zero
		/// address bytes, the zone number and 48 zero bytes. The zone is cast to a byte, so 300 is
		/// sent as 44.
		/// </summary>
		public static byte[] ToByteArrayEmptyZone(int zone)
		{
			List<byte> data = new List<byte>();

			data.Add((byte)PARAM_CODE.PARAM_CODE_DETECTOR);
			data.Add(0x00);//Ignore zone address
			data.Add(0x00);
			data.Add((byte)zone);//Zone Number

			for (int i = 0; i < 48; i++)
			{
				data.Add(0);
			}
			return data.ToArray();
		}
		/// <summary>
		/// True only if the first four relay values of every entry are zero, and an empty
		/// dictionary gives true. Each array must hold at least four values; the break only ends
		/// the scan of the current entry.
		/// </summary>
		public static bool EventDataEmpty(SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]> data)
		{
			bool empty = true;
			foreach (KeyValuePair<Parameters.MainEventType?, Parameters.RelaisValue[]> kvp in data)
			{
				for (int i = 0; i < 4; i++)
				{
					if ((byte)kvp.Value[i] != 0)
					{
						empty = false;
						break;
					}
				}
			}
			return empty;
		}
		public Parameters.DeviceProtocol ProtocolUsed { get; set; }

		[XmlIgnore]
		public Parameters.DeviceAddressRange AddressRange { get => addressrange; }

		/// <summary>
		/// Returns one packet per NVM page that has flagged words, and nothing for pages that match
		/// the type defaults or may not be written.
		/// </summary>
		public List<List<byte>> GetNVMTransferPages()
		{
			int i;
			ushort flag;
			List<List<byte>> pages = new List<List<byte>>();

			for (i = 0; i < NVMSoteria.PAGES; i++)
			{
				// Bit j of the flag marks word j of page i as different from the type's default.
				flag = 0;
				for (int j = 0; j < NVMSoteria.PAGE_SIZE; j++)
				{
					if (NVM.Data[i * NVMSoteria.PAGE_SIZE + j] != devicetype.NVMDefaults.Data[i * NVMSoteria.PAGE_SIZE + j])
					{
						flag |= (ushort)(1 << j);
					}
				}

				// Only words the NVM object allows writing on this page stay marked; a page left
				// with no bits produces no packet.
				flag &= NVM.WriteFlags(i);
				if (flag != 0)
				{
					List<byte> l = new List<byte>();
					// Splits this device's bus address into a low and a high byte; the same local
					// is reused below for each data word.
					AddressBytePair address = new AddressBytePair(this.address);

					l.Add((byte)PARAM_CODE.PARAM_CODE_NVM);
					l.Add(address.LSByte);
					l.Add(address.MSByte);
					l.Add(this.Zone);
					l.Add((byte)i);
					// The 16-bit flag is sent as four bytes of one nibble each, lowest first, so
					// 0x0123 becomes 0x03, 0x02, 0x01, 0x00.
					l.Add((byte)(flag & 0x0f));
					l.Add((byte)((flag & 0xf0) >> 4));
					l.Add((byte)((flag & 0xf00) >> 8));
					l.Add((byte)((flag & 0xf000) >> 12));
					// Every word of the page follows as low byte then high byte, flagged or not,
					// so a packet holds nine header bytes plus two per word.
					for (ushort j = 0; j < NVMSoteria.PAGE_SIZE; j++)
					{
						address = new AddressBytePair(NVM.Data[i * NVMSoteria.PAGE_SIZE + j]);

						l.Add(address.LSByte);
						l.Add(address.MSByte);
					}
					pages.Add(l);
				}
			}

			return pages;
		}

		public DeviceType Devicetype
		{
			set
			{
				// The customer-code flag is cleared first and set again only for the three core
				// IDs in the last case group. A null type leaves both input and output flags as
				// they were.
				WeldenixCustomerCode = false;
				devicetype = value;
				if (devicetype != null)
				{
					// The core ID picks the flags: the first group is output only and the second
					// both input and output. All other IDs, listed or not, count as input only.
					switch (devicetype.CoreID)
					{
						case 1024:
						case 1025:
						case 1536:
						case 1537:
						case 1539:
						case 1543:
						case 1547:
						case 1551:
						case 1555:
						case 1559:
						case 1568:
						case 1601:
						case 1603:
						case 1664:
						case 1696:
							IsInput = false;
							IsOutput = true;
							break;
						case 2048:
						case 2081:
						case 2145:
						case 2177:
						case 2209:
						case 4352:
							IsInput = true;
							IsOutput = true;
							break;
						case 4385:
						case 4417:
							IsInput = true;
							IsOutput = false;
							break;
						case 5121:
						case 5889:
						case 6145:
							IsInput = true;
							IsOutput = false;
							WeldenixCustomerCode = true;
							break;
						default:
							IsInput = true;
							IsOutput = false;
							break;
					}
					// Manual call points get one scan instead of the default four; other
					// categories keep whatever Scans holds.
					if (value.Category == Parameters.DeviceCategory.MANUAL_CALL_POINT)
					{
						Scans = 1;
					}
				}
			}
			get => devicetype;
		}

		public Device Clone()
		{
			// The new device gets its own NVM object from the constructor, and this device's words
			// are copied into it below rather than sharing the array.
			Device result = new Device();
			result.Zone = Zone;
			result.Address = Address;
			result.Group = Group;
			result.LevelProfile = LevelProfile;
			result.Active = Active;
			result.Name = Name;
			result.LED = LED;
			result.Behaviour = Behaviour;
			result.EvacDelayTime = EvacDelayTime;
			result.Wireless = Wireless;
			// Goes through the EventData setter, so the clone gets its own dictionary but shares
			// the relay arrays.
			result.EventData = EventData;
			// The type is cloned before the flags are copied, so the copied IsInput, IsOutput and
			// customer-code values replace the ones the setter derives.
			result.Devicetype = Devicetype.Clone();
			result.Scans = Scans;
			result.ProtocolUsed = ProtocolUsed;
			// Copied after Address, so the range matches this device even when its address is
			// outside the ranges the setter maps.
			result.addressrange = addressrange;
			result.IsOutput = IsOutput;
			result.IsInput = IsInput;
			NVM.Data.CopyTo(result.NVM.Data, 0);
			result.IntrinsicallySafe = IntrinsicallySafe;
			result.SirenGroupNumber = SirenGroupNumber;
			result.TimeOutOfService = TimeOutOfService;
			result.CoupledDriverNumber = CoupledDriverNumber;
			result.CoupledTriggerNumber = CoupledTriggerNumber;
			result.DependancyGroup = DependancyGroup;
			result.WeldenixCustomerCode = WeldenixCustomerCode;
			return result;
		}
		public bool Equals(Device other)
		{
			// Checks every field without stopping at the first difference. CoupledDriverNumber,
			// CoupledTriggerNumber, IsInput and IsOutput take no part in the comparison, and other
			// must not be null.
			bool result = true;

			if (Zone != other.Zone)
				result = false;
			if (Address != other.Address)
				result = false;
			if (Group != other.Group)
				result = false;
			if (LevelProfile != other.LevelProfile)
				result = false;
			if (Active != other.Active)
				result = false;
			if (Name != other.Name)
				result = false;
			if (LED != other.LED)
				result = false;
			if (Behaviour != other.Behaviour)
				result = false;
			if (Scans != other.Scans)
				result = false;
			if (EvacDelayTime != other.EvacDelayTime)
				result = false;
			if (Wireless != other.Wireless)
				result = false;

			// Event data is compared as one string of keys and values in enumeration order, so the
			// same content added in a different key order compares unequal.
			StringBuilder We = new StringBuilder();
			StringBuilder Other = new StringBuilder();

			foreach (KeyValuePair<Parameters.MainEventType?, Parameters.RelaisValue[]> kvp in event_data)
			{
				We.Append(kvp.Key.ToString());
				for (int j = 0; j <= kvp.Value.GetUpperBound(0); j++)
				{
					We.Append(kvp.Value[j].ToString());
				}
			}
			foreach (KeyValuePair<Parameters.MainEventType?, Parameters.RelaisValue[]> kvp in other.event_data)
			{
				Other.Append(kvp.Key.ToString());
				for (int j = 0; j <= kvp.Value.GetUpperBound(0); j++)
				{
					Other.Append(kvp.Value[j].ToString());
				}
			}
			if (We.ToString() != Other.ToString())
			{
				result = false;
			}

			if (!Devicetype.Equals(other.Devicetype))
				result = false;
			if (ProtocolUsed != other.ProtocolUsed)
				result = false;
			// Delegates the NVM comparison to the NVM object's own Equals.
			if (!NVM.Equals(other.NVM))
				result = false;
			if (IntrinsicallySafe != other.IntrinsicallySafe)
				result = false;
			if (SirenGroupNumber != other.SirenGroupNumber)
				result = false;
			if (TimeOutOfService != other.TimeOutOfService)
				result = false;
			if (DependancyGroup != other.DependancyGroup)
				result = false;
			if (WeldenixCustomerCode != other.WeldenixCustomerCode)
				result = false;
			return result;
		}
		/// <summary>
		/// ORs the first four relay values of each new entry into the entry with the same key,
		/// changing the arrays in place. For example, an existing value of 1 ORed with 2 gives 3.
		/// Every key must already exist, as it does after InitEventData.
		/// </summary>
		public void MergeEventData(SerializableDictionary<Parameters.MainEventType, Parameters.RelaisValue[]> new_event_data)
		{
			foreach (KeyValuePair<Parameters.MainEventType, Parameters.RelaisValue[]> kvp in new_event_data)
			{
				for (int i = 0; i < 4; i++)
				{
					event_data[kvp.Key][i] |= kvp.Value[i];
				}
			}
		}
		/// <summary>
		/// Resets to five event types, each with four relay values at the enum's zero value.
		/// </summary>
		public void InitEventData()
		{
			event_data = new SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]>();

			event_data.Add(Parameters.MainEventType.Fire1, new Parameters.RelaisValue[4]);
			event_data.Add(Parameters.MainEventType.Fire2, new Parameters.RelaisValue[4]);
			event_data.Add(Parameters.MainEventType.Error, new Parameters.RelaisValue[4]);
			event_data.Add(Parameters.MainEventType.Security, new Parameters.RelaisValue[4]);
			event_data.Add(Parameters.MainEventType.OutOfService, new Parameters.RelaisValue[4]);
		}

		//Serialization
		public XmlSchema GetSchema()
		{
			return (null);
		}
		public void ReadXml(XmlReader reader)
		{
			// Reads the device's child elements in the fixed order WriteXml uses; an empty element
			// leaves the device as the constructor built it.
			XmlSerializer ByteSerializer = new XmlSerializer(typeof(byte));
			XmlSerializer IntSerializer = new XmlSerializer(typeof(int));
			XmlSerializer StringSerializer = new XmlSerializer(typeof(string));
			XmlSerializer DevicetypeSerializer = new XmlSerializer(typeof(DeviceType));
			XmlSerializer DeviceProtocolSerializer = new XmlSerializer(typeof(Parameters.DeviceProtocol));
			XmlSerializer DeviceBehaviourSerializer = new XmlSerializer(typeof(Parameters.DeviceBehaviour));
			XmlSerializer BoolSerializer = new XmlSerializer(typeof(bool));
			XmlSerializer NVMDeviceSerializer = new XmlSerializer(typeof(NVMSoteriaDevice));
			XmlSerializer NVMSounderSerializer = new XmlSerializer(typeof(NVMSoteriaSounder));
			XmlSerializer EventDataSerializer = new XmlSerializer(typeof(SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]>));

			if (reader.IsEmptyElement)
			{
				return;
			}

			// Steps past the device's own start tag onto its first child.
			reader.Read();
			reader.ReadStartElement(str_zone);
			Zone = (byte)ByteSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_address);
			Address = (int)IntSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_name);
			Name = (string)StringSerializer.Deserialize(reader);
			reader.ReadEndElement();

			// The type is set before IsOutput, IsInput and WeldenixCustomerCode are read, so the
			// stored flags override the ones the setter derives.
			Devicetype = (DeviceType)DevicetypeSerializer.Deserialize(reader);

			reader.ReadStartElement(str_protocol_used);
			ProtocolUsed = (Parameters.DeviceProtocol)DeviceProtocolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_behaviour);
			Behaviour = (Parameters.DeviceBehaviour)DeviceBehaviourSerializer.Deserialize(reader);
			reader.ReadEndElement();

			// If the next element has another name, ReadStartElement throws XmlException and the
			// value falls back to 0. Reading then goes on with the same element as Group.
			try
			{
				reader.ReadStartElement(str_dependancy_group);
				DependancyGroup = (int)IntSerializer.Deserialize(reader);
				reader.ReadEndElement();
			}
			catch (XmlException)
			{
				DependancyGroup = 0;
			}

			reader.ReadStartElement(str_group);
			Group = (byte)ByteSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_levelprofile);
			LevelProfile = (byte)ByteSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_active);
			Active = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_led);
			LED = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			// With no name given, ReadStartElement accepts whatever element comes next, so Scans
			// and EvacDelayTime are taken by position.
			reader.ReadStartElement();
			Scans = (int)IntSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement();
			EvacDelayTime = (int)IntSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_wireless);
			Wireless = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_isoutput);
			IsOutput = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_isinput);
			IsInput = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_intrins_safe);
			IntrinsicallySafe = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_sirengroupnumber);
			SirenGroupNumber = (int)IntSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_timeout_service);
			TimeOutOfService = (int)IntSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement(str_coupled_driver);
			CoupledDriverNumber = (int)IntSerializer.Deserialize(reader);
			reader.ReadEndElement();

			try
			{
				reader.ReadStartElement(str_coupled_trigger);
				CoupledTriggerNumber = (int)IntSerializer.Deserialize(reader);
				reader.ReadEndElement();
			}
			catch (XmlException)
			{
				CoupledTriggerNumber = 0;
			}

			// The NVM object is rebuilt to match the category of the type just read, then filled
			// from its string form.
			reader.ReadStartElement(str_nvm);
			if (Devicetype.Category == Parameters.DeviceCategory.SOUNDER)
			{
				NVM = new NVMSoteriaSounder();
			}
			else
			{
				NVM = new NVMSoteriaDevice();
			}
			NVM.MemoryString = (string)StringSerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement();
			EventData = (SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]>)EventDataSerializer.Deserialize(reader);
			reader.ReadEndElement();


			// Read last, so the stored customer-code flag replaces the one the Devicetype setter
			// derived.
			reader.ReadStartElement();
			WeldenixCustomerCode = (bool)BoolSerializer.Deserialize(reader);
			reader.ReadEndElement();

			// Consumes the device's closing tag.
			reader.ReadEndElement();
		}
		public void WriteXml(XmlWriter writer)
		{
			// Writes the child elements that ReadXml expects, in the same order; the device's own
			// start and end tags come from the calling serializer.
			XmlSerializer ByteSerializer = new XmlSerializer(typeof(byte));
			XmlSerializer IntSerializer = new XmlSerializer(typeof(int));
			XmlSerializer StringSerializer = new XmlSerializer(typeof(string));
			XmlSerializer DevicetypeSerializer = new XmlSerializer(typeof(DeviceType));
			XmlSerializer DeviceProtocolSerializer = new XmlSerializer(typeof(Parameters.DeviceProtocol));
			XmlSerializer DeviceBehaviourSerializer = new XmlSerializer(typeof(Parameters.DeviceBehaviour));
			XmlSerializer BoolSerializer = new XmlSerializer(typeof(bool));
			XmlSerializer NVMSerializer = new XmlSerializer(typeof(NVMSoteria));
			XmlSerializer EventDataSerializer = new XmlSerializer(typeof(SerializableDictionary<Parameters.MainEventType?, Parameters.RelaisValue[]>));

			writer.WriteStartElement(str_zone);
			ByteSerializer.Serialize(writer, Zone);
			writer.WriteEndElement();

			writer.WriteStartElement(str_address);
			// Written from the field, which holds the address as set even when it maps to no
			// range.
			IntSerializer.Serialize(writer, address);
			writer.WriteEndElement();

			writer.WriteStartElement(str_name);
			StringSerializer.Serialize(writer, Name);
			writer.WriteEndElement();

			// The type is written without a wrapper element, matching how ReadXml deserializes it.
			DevicetypeSerializer.Serialize(writer, Devicetype);

			writer.WriteStartElement(str_protocol_used);
			DeviceProtocolSerializer.Serialize(writer, ProtocolUsed);
			writer.WriteEndElement();

			writer.WriteStartElement(str_behaviour);
			DeviceBehaviourSerializer.Serialize(writer, Behaviour);
			writer.WriteEndElement();

			writer.WriteStartElement(str_dependancy_group);
			IntSerializer.Serialize(writer, DependancyGroup);
			writer.WriteEndElement();


			writer.WriteStartElement(str_group);
			ByteSerializer.Serialize(writer, Group);
			writer.WriteEndElement();

			writer.WriteStartElement(str_levelprofile);
			ByteSerializer.Serialize(writer, LevelProfile);
			writer.WriteEndElement();

			writer.WriteStartElement(str_active);
			BoolSerializer.Serialize(writer, Active);
			writer.WriteEndElement();

			writer.WriteStartElement(str_led);
			BoolSerializer.Serialize(writer, LED);
			writer.WriteEndElement();

			writer.WriteStartElement(str_scans);
			IntSerializer.Serialize(writer, Scans);
			writer.WriteEndElement();

			writer.WriteStartElement(str_evacdelaytime);
			IntSerializer.Serialize(writer, EvacDelayTime);
			writer.WriteEndElement();

			writer.WriteStartElement(str_wireless);
			BoolSerializer.Serialize(writer, Wireless);
			writer.WriteEndElement();

			writer.WriteStartElement(str_isoutput);
			BoolSerializer.Serialize(writer, IsOutput);
			writer.WriteEndElement();

			writer.WriteStartElement(str_isinput);
			BoolSerializer.Serialize(writer, IsInput);
			writer.WriteEndElement();

			writer.WriteStartElement(str_intrins_safe);
			BoolSerializer.Serialize(writer, IntrinsicallySafe);
			writer.WriteEndElement();

			writer.WriteStartElement(str_sirengroupnumber);
			IntSerializer.Serialize(writer, SirenGroupNumber);
			writer.WriteEndElement();

			writer.WriteStartElement(str_timeout_service);
			IntSerializer.Serialize(writer, TimeOutOfService);
			writer.WriteEndElement();

			writer.WriteStartElement(str_coupled_driver);
			IntSerializer.Serialize(writer, CoupledDriverNumber);
			writer.WriteEndElement();

			writer.WriteStartElement(str_coupled_trigger);
			IntSerializer.Serialize(writer, CoupledTriggerNumber);
			writer.WriteEndElement();

			writer.WriteStartElement(str_nvm);
			StringSerializer.Serialize(writer, NVM.MemoryString);
			writer.WriteEndElement();

			writer.WriteStartElement(str_eventdata);
			EventDataSerializer.Serialize(writer, EventData);
			writer.WriteEndElement();

			writer.WriteStartElement(str_customercode);
			BoolSerializer.Serialize(writer, WeldenixCustomerCode);
			writer.WriteEndElement();
		}
	}
}
