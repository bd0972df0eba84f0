/*
 * Stores up to 512 devices in a fixed array: slots 0–255 hold addresses 1–256 and slots 256–511
 * hold addresses 1025–1280, so a device's slot follows from its Address. Add and ReadXml place
 * each device at that slot and replace any device already there. The static helpers convert
 * between physical addresses, slot indices and the numbers shown to users. The three indexers
 * reach devices by address, by position among occupied slots, or by raw slot.
 */
using System;
using System.Xml;
using System.Collections;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace PC_Config
{
	/// <summary>
	/// Array aller Melder,
	/// wird zum Importieren und Exportieren verwendet
	/// </summary>
	public class DeviceNet : IXmlSerializable, IEnumerator, IEnumerable
	{

		/// <summary>
		/// Empty slots hold null, and the loops below skip them.
		/// </summary>
		private Device[] Net;
		private int position = -1;


		public DeviceNet()
		{
			Net = new Device[512];
		}
		/// <summary>
		/// An address outside both ranges maps to -1, so reading or writing it throws. C# picks the
		/// indexer by argument type: an int reaches this one, a byte the sequence lookup and a
		/// short the raw slot.
		/// </summary>
		public Device this[int address]
		{
			get => Net[ToIndex(address)];
			set => Net[ToIndex(address)] = value;
		}
		/// <summary>
		/// Counts only occupied slots, so 0 is the device in the lowest slot. The getter returns
		/// null and the setter does nothing when there are fewer devices.
		/// </summary>
		public Device this[byte sequenceNumber]
		{
			get
			{
				Device result = null;
				byte si = 0;
				for (int i = 0; i < Net.Length; i++)
				{
					if (Net[i] != null)
					{
						if (si == sequenceNumber)
						{
							result = Net[i];
							break;
						}
						else
							si++;
					}
				}
				return result;
			}
			set
			{
				byte si = 0;
				for (int i = 0; i < Net.Length; i++)
				{
					if (Net[i] != null)
					{
						if (si == sequenceNumber)
						{
							Net[i] = value;
							break;
						}
						else
							si++;
					}
				}
			}
		}
		public Device this[short index]
		{
			get => Net[index];
			set => Net[index] = value;
		}

		private int ToIndex(int address)
		{
			int index = -1;
			if ((address >= 1) && (address <= 256))
			{
				index = address - 1;
			}
			else if ((address >= 1025) && (address <= 1280))
			{
				// Address 1025 maps to slot 256 and 1280 to slot 511.
				index = address - 1025 + 0x100;
			}
			return index;
		}
		private int ToAddress(int index)
		{
			int address = 0;
			if ((index >= 0) && (index < 0x100))
			{
				address = index + 1;
			}
			else if ((index >= 0x100) && (index < 0x200))
			{
				address = index + 1025 - 0x100;
			}
			return address;
		}

		/// <summary>
		/// Turns a physical address into the number shown to users: 1029 gives 5, 42 stays 42 and
		/// anything outside both ranges gives 0.
		/// </summary>
		public static int DisplayAddress(int physical_address)
		{
			int result = 0;
			if ((physical_address >= 1) && (physical_address <= 256))
			{
				result = physical_address;
			}
			else if ((physical_address >= 1025) && (physical_address < (1025 + 256)))
			{
				result = physical_address - 1024;
			}
			return result;
		}
		/// <summary>
		/// Reverses DisplayAddress, so 5 with sounder true gives 1029; the input is not
		/// range-checked.
		/// </summary>
		public static int PhysicalAddress(int displayaddress, bool sounder)
		{
			int result = 0;
			if (sounder)
			{
				result = displayaddress + 1024;
			}
			else
			{
				result = displayaddress;
			}
			return result;
		}
		/// <summary>
		/// Same mapping as ToIndex for outside callers. GetAddress reverses it but returns -1, not
		/// 0, for an out-of-range index.
		/// </summary>
		public static int GetIndex(int address)
		{
			int index = -1;
			if ((address >= 1) && (address <= 256))
			{
				index = address - 1;
			}
			else if ((address >= 1025) && (address < 1025 + 256))
			{
				index = address - 1025 + 256;
			}
			return index;
		}
		public static int GetAddress(int index)
		{
			int address = -1;
			if ((index >= 0) && (index < 256))
			{
				address = index + 1;
			}
			else if ((index >= 256) && (index < 512))
			{
				address = index + 1025 - 256;
			}
			return address;
		}

		public XmlSchema GetSchema() { return (null); }

		#region IXmlSerializable Members

		public void ReadXml(XmlReader reader)
		{
			XmlSerializer DeviceSerializer = new XmlSerializer(typeof(Device));

			if (reader.IsEmptyElement)
			{
				return;
			}

			reader.Read();
			// Deserializes devices until the parent's end tag. MoveToContent skips whitespace
			// between them, and a later device with the same address replaces an earlier one.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				Device d = (Device)DeviceSerializer.Deserialize(reader);

				if (d != null)
				{
					this[d.Address] = d;
				}
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer DeviceSerializer = new XmlSerializer(typeof(Device));

			// Devices are written in slot order: inputs by ascending address, then outputs.
			for (int i = 0; i <= Net.GetUpperBound(0); i++)
			{
				if (Net[i] != null)
				{
					DeviceSerializer.Serialize(writer, Net[i]);
				}
			}
		}
		#endregion

		public void ForEach(DeviceDelegate device_function)
		{
			for (int i = 0; i < Net.Length; i++)
			{
				if (Net[i] != null)
				{
					device_function(Net[i]);
				}
			}
		}
		/// <summary>
		/// Indices are raw slots and the stop index is included, so 256 to 511 covers the output
		/// range.
		/// </summary>
		public void ForEach(DeviceDelegate device_function, int startIndex, int stopIndex)
		{
			for (int i = startIndex; i <= stopIndex; i++)
			{
				if (Net[i] != null)
				{
					device_function(Net[i]);
				}
			}
		}
		public Device Find(DeviceBooleanDelegate device_function)
		{
			Device result = null;
			for (int i = 0; i <= Net.GetUpperBound(0); i++)
			{
				if (Net[i] != null)
				{
					if (device_function(Net[i]))
					{
						result = Net[i];
						break;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns how many devices were removed.
		/// </summary>
		public int RemoveAll(DeviceBooleanDelegate device_function)
		{
			int result = 0;
			for (int i = 0; i <= Net.GetUpperBound(0); i++)
			{
				if (Net[i] != null)
				{
					if (device_function(Net[i]))
					{
						result++;
						Net[i] = null;
					}
				}
			}
			return result;
		}
		public void Remove(int address)
		{
			this[address] = null;
		}
		public int Count
		{
			get
			{
				int result = 0;
				for (int i = 0; i < Net.Length; i++)
				{
					if (Net[i] != null)
						result++;
				}
				return result;
			}
		}

		public int DetectorCount
		{
			get
			{
				int result = 0;
				for (int i = 0; i < Net.Length; i++)
				{
					if (Net[i] != null)
					{
						if (Net[i].IsInput)
							result++;
					}
				}
				return result;
			}
		}

		public int OutputDeviceCount
		{
			get
			{
				int result = 0;
				for (int i = 0; i < Net.Length; i++)
				{
					if (Net[i] != null)
					{
						if (Net[i].IsOutput)
							result++;
					}
				}
				return result;
			}
		}
		public void Clear()
		{
			for (int i = 0; i <= Net.GetUpperBound(0); i++)
			{
				Net[i] = null;
			}
		}

		public void Add(Device device)
		{
			if (device != null)
			{
				this[device.Address] = device;
			}
		}
		#region IEnumerator Members

		/// <summary>
		/// These position-based members are separate from GetEnumerator, which hands out the
		/// array's own enumerator, so foreach visits all 512 slots, nulls included.
		/// </summary>
		public object Current { get => Net[position]; }

		public bool MoveNext()
		{
			position++;

			return (position < Net.Length);
		}

		public void Reset() { position = -1; }

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator() => Net.GetEnumerator();

		#endregion

	}
}
