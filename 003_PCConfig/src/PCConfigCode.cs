/*
 * Two classes give named, typed views over the byte array `memory` inherited from NVMSoteria: one
 * for a detector-style device and one for a sounder. Read-only properties decode identity and
 * status bytes. Read-write properties change whole bytes, or single bits and bit fields in place,
 * with masks that keep the other bits of the same byte. Both classes read bytes 0, 1, 2, 6, 7 and
 * 11 to 15 the same way but lay out bytes 3 to 5 and 8 to 10 differently. Every property is marked
 * XmlIgnore, so XmlSerializer skips these views.
 */
using System;
using System.IO.Ports;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace PC_Config
{
	public class NVMSoteriaDevice : NVMSoteria
	{
		public NVMSoteriaDevice()
		{
			// The device and the sounder differ here: the device stores 0xFD00 in writeflags[0]
			// and the sounder stores 0xFFB0.
			writeflags[0] = 0xFD00;
		}

		[XmlIgnore]
		public byte TYPE_CODE_0
		{
			get { return memory[0]; }
		}
		[XmlIgnore]
		public byte APPROVAL_CUSTOMER
		{
			get { return memory[2]; }
		}
		[XmlIgnore]
		public int APPROVAL
		{
			// The shift keeps the top three bits, giving 0 to 7; CUSTOMER takes the low five bits,
			// giving 0 to 31. For example, 0xA3 gives APPROVAL 5 and CUSTOMER 3.
			get { return (memory[2]) >> 5; }
		}
		[XmlIgnore]
		public int CUSTOMER
		{
			get { return (memory[2]) & 0x1F; }
		}
		[XmlIgnore]
		public byte DRIFT_DATA
		{
			get { return memory[3]; }
		}
		[XmlIgnore]
		public bool DRIFT_FLAG
		{
			get { return (memory[3] & 0x80) == 0x80; }
		}
		[XmlIgnore]
		public int DRIFT_VALUE
		{
			// Only bits 0 to 4 form the value; bit 7 is DRIFT_FLAG, and bits 5 and 6 are not read
			// by any property here.
			get { return memory[3] & 0x1F; }
		}
		[XmlIgnore]
		public byte LAST_ALARM_STATUS
		{
			get { return memory[4]; }
		}
		[XmlIgnore]
		public int ALARM_COLS_OR_I_P_4
		{
			// Byte 4 holds four 2-bit fields, highest first. For example, 0x93 (10 01 00 11) gives
			// 2, 1, 0 and 3 for these four properties in order.
			get { return (memory[4] >> 6) & 0x3; }
		}
		[XmlIgnore]
		public int ALARM_SENSOR_3_OR_I_P_3
		{
			get { return (memory[4] >> 4) & 0x3; }
		}
		[XmlIgnore]
		public int ALARM_SENSOR_2_OR_I_P_2
		{
			get { return (memory[4] >> 2) & 0x3; }
		}
		[XmlIgnore]
		public int ALARM_SENSOR_1_OR_I_P_1
		{
			get { return (memory[4] >> 0) & 0x3; }
		}
		[XmlIgnore]
		public byte LIVE_TEMPERATURE
		{
			get { return memory[5]; }
		}
		[XmlIgnore]
		public byte MICRO_CONTROLLER_PART_NUMBER
		{
			get { return memory[6]; }
		}
		[XmlIgnore]
		public DateTime MONTH_OF_MANUFACTURE
		{
			// The month count has nine bits: bit 7 of byte 7 moves to bit 8, and byte 1 supplies
			// bits 0 to 7, so the offset runs from 0 to 511. For example, byte 7 = 0x80 and byte 1
			// = 0x05 give 0x105, which is 261 months after the base date.
			get { return new DateTime(1998, 1, 1).AddMonths(((memory[7] << 1) & 0x100) | memory[1]); }
		}
		[XmlIgnore]
		public bool RAPID_COMPENSATION
		{
			get { return (memory[8] & 0x01) == 1; }
			// Only bit 0 changes; the `~0x01` mask clears it and keeps the other seven bits.
			set { if (value) memory[8] = (byte)(memory[8] | 0x01); else memory[8] = (byte)(memory[8] & ~0x01); }
		}
		[XmlIgnore]
		public byte STATUS_0
		{
			get { return memory[9]; }
		}
		[XmlIgnore]
		public int COLS_OR_I_P_4
		{
			get { return (memory[9] >> 6) & 0x3; }
		}
		[XmlIgnore]
		public int SENSOR_3_OR_I_P_3
		{
			get { return (memory[9] >> 4) & 0x3; }
		}
		[XmlIgnore]
		public int SENSOR_2_OR_I_P_2
		{
			get { return (memory[9] >> 2) & 0x3; }
		}
		[XmlIgnore]
		public int SENSOR_1_OR_I_P_1
		{
			get { return (memory[9] >> 0) & 0x3; }
		}
		[XmlIgnore]
		public byte FLASH_LED_MODE
		{
			get { return memory[10]; }
			// Writing the whole byte replaces POLLING_LED, FAULT_LEDS, both CO_LIFE_SAFETY bits
			// (bits 7 to 4) and MODUS (the low nibble) at once.
			set { memory[10] = value; }
		}
		[XmlIgnore]
		public bool POLLING_LED
		{
			get { return (memory[10] & 0x80) == 0x80; }
			set { if (value) memory[10] |= 0x80; else memory[10] &= 0x7F; }
		}
		[XmlIgnore]
		public bool FAULT_LEDS
		{
			get { return (memory[10] & 0x40) == 0x40; }
			set { if (value) memory[10] |= 0x40; else memory[10] &= 0xBF; }
		}
		[XmlIgnore]
		public bool CO_LIFE_SAFETY_REP
		{
			get { return (memory[10] & 0x20) == 0x20; }
			set { if (value) memory[10] |= 0x20; else memory[10] &= 0xDF; }
		}
		[XmlIgnore]
		public bool CO_LIFE_SAFETY_ALG
		{
			get { return (memory[10] & 0x10) == 0x10; }
			set { if (value) memory[10] |= 0x10; else memory[10] &= 0xEF; }
		}
		[XmlIgnore]
		public int MODUS
		{
			get { return memory[10] & 0x0F; }
			set
			{
				if (value < 0 || value >= 16)
				{
					throw new ArgumentOutOfRangeException("MODUS");
				}
				// Keeps the upper four flag bits and replaces the low nibble. For example, byte 10
				// = 0xA3 with MODUS = 5 gives 0xA5.
				memory[10] = (byte)((memory[10]&0xF0) | (byte)value);
			}
		}
		[XmlIgnore]
		public byte USER_A
		{
			get { return memory[11]; }
			set { memory[11] = value; }
		}
		[XmlIgnore]
		public byte USER_B
		{
			get { return memory[12]; }
			set { memory[12] = value; }
		}
		[XmlIgnore]
		public byte USER_C
		{
			get { return memory[13]; }
			set { memory[13] = value; }
		}
		[XmlIgnore]
		public byte USER_D
		{
			get { return memory[14]; }
			set { memory[14] = value; }
		}
		[XmlIgnore]
		public byte SOFT_ADDRESS
		{
			get { return memory[15]; }
			// Bytes 11 to 15 are written unchecked, so any value from 0 to 255 is stored.
			set { memory[15] = value; }
		}
	}
	public class NVMSoteriaSounder : NVMSoteria
	{
		public NVMSoteriaSounder()
		{
			writeflags[0] = 0xFFB0;
		}

		[XmlIgnore]
		public byte TYPE_CODE_0
		{
			get { return memory[0]; }
		}
		[XmlIgnore]
		public byte APPROVAL_CUSTOMER
		{
			get { return memory[2]; }
		}
		[XmlIgnore]
		public int APPROVAL
		{
			get { return (memory[2]) >> 5; }
		}
		[XmlIgnore]
		public int CUSTOMER
		{
			get { return (memory[2]) & 0x1F; }
		}
		[XmlIgnore]
		public bool HALL_SWITCH
		{
			get { return (memory[3] & 0x20) == 0x20; }
		}
		[XmlIgnore]
		public bool IN_ISOLATION
		{
			get { return (memory[3] & 0x40) == 0x40; }
		}
		[XmlIgnore]
		public bool ISOLATOR_PRESENT
		{
			get { return (memory[3] & 0x80) == 0x80; }
		}
		[XmlIgnore]
		public UInt16 GROUP_ADDRESS
		{
			// The value is little-endian: byte 4 is the low half. For example, setting 0x1234
			// stores 0x34 in byte 4 and 0x12 in byte 5.
			get { return (UInt16)(memory[5] << 8 | memory[4]); }
			set { memory[4] = (byte)value; memory[5] = (byte)(value >> 8); }
		}
		[XmlIgnore]
		public byte MICRO_CONTROLLER_PART_NUMBER
		{
			get { return memory[6]; }
		}
		[XmlIgnore]
		public DateTime MONTH_OF_MANUFACTURE
		{
			get { return new DateTime(1998, 1, 1).AddMonths(((memory[7] << 1) & 0x100) | memory[1]); }
		}
		[XmlIgnore]
		public bool SETUP
		{
			get { return (memory[8] & 0x80) == 0x80; }
			set { if (value) memory[8] |= 0x80; else memory[8] &= 0x7F; }
		}
		[XmlIgnore]
		public bool TEST
		{
			get { return (memory[8] & 0x40) == 0x40; }
			set { if (value) memory[8] |= 0x40; else memory[8] &= 0xBF; }
		}
		[XmlIgnore]
		public bool NOISE_POLLUTION
		{
			get { return (memory[9] & 0x80) == 0x80; }
			// The five flags on byte 9 use bits 7 down to 3; bits 0 to 2 are left untouched by
			// every setter here.
			set { if (value) memory[9] |= 0x80; else memory[9] &= 0x7F; }
		}
		[XmlIgnore]
		public bool SYNC_ENABLE
		{
			get { return (memory[9] & 0x40) == 0x40; }
			set { if (value) memory[9] |= 0x40; else memory[9] &= 0xBF; }
		}
		[XmlIgnore]
		public bool STORE_LAST_STATE
		{
			get { return (memory[9] & 0x20) == 0x20; }
			set { if (value) memory[9] |= 0x20; else memory[9] &= 0xDF; }
		}
		[XmlIgnore]
		public bool FLASH_RATE
		{
			get { return (memory[9] & 0x10) == 0x10; }
			set { if (value) memory[9] |= 0x10; else memory[9] &= 0xEF; }
		}
		[XmlIgnore]
		public bool COVERAGE
		{
			get { return (memory[9] & 0x08) == 0x08; }
			set { if (value) memory[9] |= 0x08; else memory[9] &= 0xF7; }
		}
		[XmlIgnore]
		public int TONE
		{
			get { return (memory[10] & 0x0F); }
			set
			{
				if (value < 0 || value >= 16)
				{
					throw new ArgumentOutOfRangeException("TONE");
				}
				// TONE shares byte 10 with VOLUME (bits 4 to 6) and POLLING_LED (bit 7), so the
				// 0xF0 mask keeps both.
				memory[10] = (byte)((memory[10] & 0xF0) | (byte)value);
			}
		}
		[XmlIgnore]
		public int VOLUME
		{
			get { return (memory[10] >> 4) & 0x07; }
			set
			{
				if (value < 0 || value >= 8)
				{
					throw new ArgumentOutOfRangeException("VOLUME");
				}
				// The 0x8F mask keeps bit 7 and the tone nibble. For example, byte 10 = 0x85 with
				// VOLUME = 3 gives 0x85 | 0x30 = 0xB5.
				memory[10] = (byte)((memory[10] & 0x8F) | (byte)(value<<4));
			}
		}
		[XmlIgnore]
		public bool POLLING_LED
		{
			get { return (memory[10] & 0x80) == 0x80; }
			set { if (value) memory[10] |= 0x80; else memory[10] &= 0x7F; }
		}
		[XmlIgnore]
		public byte USER_A
		{
			get { return memory[11]; }
			set { memory[11] = value; }
		}
		[XmlIgnore]
		public byte USER_B
		{
			get { return memory[12]; }
			set { memory[12] = value; }
		}
		[XmlIgnore]
		public byte USER_C
		{
			get { return memory[13]; }
			set { memory[13] = value; }
		}
		[XmlIgnore]
		public byte USER_D
		{
			get { return memory[14]; }
			set { memory[14] = value; }
		}
		[XmlIgnore]
		public byte SOFT_ADDRESS
		{
			get { return memory[15]; }
			set { memory[15] = value; }
		}
	}
}
