/*
 * Holds one driver entry: main number, address, zone, 16 relay values, module type and an event
 * bit mask. DriverEvent converts between the mask and one Parameters.MainEventType. Equals
 * compares the entry's addressing fields and relay slots.
 */
namespace PC_Config
{
	using System;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	/// <summary>
	/// Klasse für Treiber
	/// </summary>
	public class Driver:IEquatable<Driver>
	{
		[XmlIgnore]
		public const Int32 MaxRelaisSlots = 16;
		public static uint WARNING = 0x00001000;
		public static uint EVACUATION = 0x00008000;
		public static uint ALARM = 0x00000083;
		public static uint SILENCE = 0x00020000;
		public static uint FAULT = 0x00000318;

		/**
		 * Gibt einen MainEvent Ttext zurück
		 */
		public static SerializableDictionary<Parameters.MainEventType, String> MainEventTypeNames = new SerializableDictionary<Parameters.MainEventType, String>();
		
		public Int32 MainNumber;
		/// <summary>
		/// The start value 0x80 fully matches none of the five masks (0x80 &amp; 0x83 is 0x80, not
		/// 0x83), so a new driver reads as Warning.
		/// </summary>
		private uint bitFlags = 0x00000080;
		private Parameters.DriverOutputType moduletype;
		public Int32 Address;
		public Byte Zone;
		public Parameters.RelaisValue[] RelaisValues = new Parameters.RelaisValue[MaxRelaisSlots];

		public uint BitFlags 
		{
			get
			{
				return bitFlags;
			}
			set
			{
				bitFlags = value;
			}
		}
		public Parameters.MainEventType DriverEvent 
		{
			get 
			{
				// The first full match wins, and Warning is also the fallback. For example, flags
				// 0x9000 hold both WARNING and EVACUATION and give Warning.
				Parameters.MainEventType retVal = Parameters.MainEventType.Warning;
				// Warning
				if((this.bitFlags & WARNING) == WARNING)
				{
					retVal = Parameters.MainEventType.Warning;
				}
				// Evac
				else if((this.bitFlags & EVACUATION) == EVACUATION)
				{
					retVal = Parameters.MainEventType.Evac;
				}
				// Alarm
				else if((this.bitFlags & ALARM) == ALARM)
				{
					retVal = Parameters.MainEventType.Alarm;
				}
				//  Silence
				else if((this.bitFlags & SILENCE) == SILENCE)
				{
					retVal = Parameters.MainEventType.AlarmSilence;
				}
				// Fault
				else if((this.bitFlags & FAULT) == FAULT)
				{
					retVal = Parameters.MainEventType.Fault;
				}
				return retVal;
			}
			set
			{
				// Replaces the whole mask and drops any other bits; a value outside the five cases
				// leaves the mask unchanged.
				switch(value)
				{
					case Parameters.MainEventType.Warning:
						this.bitFlags = WARNING;
						break;
					case Parameters.MainEventType.Evac:
						this.bitFlags = EVACUATION;
						break;
					case Parameters.MainEventType.Alarm:
						this.bitFlags = ALARM;
						break;
					case Parameters.MainEventType.AlarmSilence:
						this.bitFlags = SILENCE;
						break;
					case Parameters.MainEventType.Fault:
						this.bitFlags = FAULT;
						break;
				}
			}
		}
		/// <summary>
		/// XmlSerializer skips this property, so the module type is not saved to XML and reads back
		/// as the enum default.
		/// </summary>
		[XmlIgnore]
		public Parameters.DriverOutputType ModuleType 
		{
			get
			{
				return this.moduletype;
			}
			set
			{
				moduletype = value;
			}
		}
		
		public Driver()
		{
		}

		/// <summary>
		/// BitFlags is not compared, so drivers that differ only in their event are equal; other
		/// must not be null.
		/// </summary>
		public bool Equals(Driver other)
		{
			bool retVal = true;
			if (this.MainNumber != other.MainNumber)
			{
				retVal = false;
			}
			if (!(this.moduletype == other.moduletype))
			{
				retVal = false;
			}
			if (this.Address != other.Address)
			{
				retVal = false;
			}
			if (this.Zone != other.Zone)
			{
				retVal = false;
			}
			for (Int32 idx=0; idx<=this.RelaisValues.GetUpperBound(0); idx++)
			{
				if (!(this.RelaisValues[idx] == other.RelaisValues[idx]))
				{
					retVal = false;
					break;
				}
			}
			return retVal;
		}
	}
}
