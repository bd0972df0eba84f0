/*
 * Models a 128-byte non-volatile memory image as eight 16-byte pages in one byte array, with named
 * properties that read or write whole bytes, single bits, 2-bit fields and 4-bit nibbles at fixed
 * offsets. Every accessor works directly on that one array, so a write through one property shows
 * at once through every other property covering the same byte, and through Data. XML output turns
 * the whole array into one comma-separated decimal string inside a string element, and ReadXml
 * parses that form back. A per-page write-flag table is filled in the constructor and exposed
 * read-only. It is neither serialized nor compared by Equals, which compares bytes only.
 */
using System;
using System.Text;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.Security;
using FileNotFoundException = System.IO.FileNotFoundException;
using IOException = System.IO.IOException;
using System.Collections.Generic;

namespace PC_Config
{
    /// <summary>
    /// Represents NVM data in sofware for Soteria. This class also includes methods for reading and writing its data as XML
    /// </summary>
    public class NVMSoteria : IXmlSerializable, IEquatable<NVMSoteria>
    {
        /// <summary>
        /// This class represents an nvm image for Italian Fire Alarm Panels
        /// </summary>

        //CONSTANTS
        public static int PAGES = 8; //Stands for L per Italy DFU Manual rev. 1.9
        /// <summary>
        /// PAGE_SIZE is the stride for every page-based offset below: page n starts at n *
        /// PAGE_SIZE, so page 4 starts at 64 and page 7 at 112.
        /// </summary>
        public static int PAGE_SIZE = 16; //Stands for P per Italy DFU Manual rev. 1.9
        /// <summary>
        /// SIZE is set on its own, not computed, though it equals PAGES * PAGE_SIZE (8 * 16 = 128).
        /// It fixes the length of memory and the bound of the loops in memory_string and Equals.
        /// </summary>
        public static int SIZE = 128;
        //protected fields
        protected ushort[] writeflags;
        /// <summary>
        /// The single backing store for the whole image. Every property below indexes into it, and
        /// Data returns this same array reference rather than a copy.
        /// </summary>
        protected Byte[] memory;

        /// <summary>
        /// Default Constructor, initializes memory
        /// </summary>
        public NVMSoteria()
        {
            // The new array is zero-filled, so every register reads 0 until Data, MemoryString or
            // ReadXml loads real content.
            memory = new Byte[SIZE];
            // One ushort per page. Entry 0 is never assigned in this class, so it stays 0.
            writeflags = new ushort[PAGES];

            // The flags for pages 1 to 7 are set only here and nothing in this class changes them
            // later; WriteFlags simply returns these entries.
            writeflags[1] = 0x8186;
            writeflags[2] = 0xffff;
            writeflags[3] = 0xffff;
            writeflags[4] = 0xffff;
            writeflags[5] = 0x3;
            writeflags[6] = 0x0;
            writeflags[7] = 0xffff;
        }

        /// <summary>
        /// Helper method to handle XML I/O
        /// </summary>
        protected string memory_string
        {
            // Writes every one of the SIZE bytes as a decimal number followed by a comma, so bytes
            // {7, 0, 255, ...} give "7,0,255,...," with a trailing comma and exactly SIZE entries.
            get
            {
                // One builder collects all SIZE entries before a single ToString call.
                StringBuilder builder = new StringBuilder();

                // The loop is bounded by SIZE, not memory.Length; both are 128 as constructed.
                for (int i = 0; i < SIZE; i++)
                {
                    // StringBuilder.Append(byte) writes the plain decimal form, so each entry
                    // takes one to three digits.
                    builder.Append(memory[i]);
                    // A comma follows every byte, the last one included. The setter's
                    // RemoveEmptyEntries drops the empty piece after that final comma, so the
                    // string round-trips.
                    builder.Append(",");
                }

                // The result always has SIZE entries, whatever the byte values are.
                return builder.ToString();
            }

            // Parses the entries in order into memory[0], memory[1] and so on. With fewer than
            // SIZE entries, the higher bytes keep their old values. With more than SIZE, an
            // IndexOutOfRangeException is thrown after the first SIZE bytes are written. An entry
            // that is not a number gives FormatException, and a value above 255 gives
            // OverflowException; bytes parsed before the bad entry stay overwritten.
            set
            {
                // RemoveEmptyEntries also collapses doubled commas: "1,,2," splits to ["1","2"],
                // so 2 lands in memory[1], not memory[2].
                string[] indices = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // The bound is the number of entries, not SIZE; that is why an over-long string
                // runs past the end of memory.
                for (int i = 0; i < indices.Length; i++)
                {
                    // Byte.Parse with its default integer style accepts leading and trailing
                    // whitespace, so "1, 2" parses the same as "1,2".
                    memory[i] = Byte.Parse(indices[i]);
                }
            }
        }

        /// <summary>
        /// Gets or sets the whole memory as a string of comma-seperated bytes. This property is ignored during XML deserialization: {nameof(memory_string)} is used instead.
        /// </summary>
        [XmlIgnore]
        public string MemoryString { get => memory_string; set => memory_string = value; }

        /// <summary>
        /// Gets the entire memory as an array of bytes, or copies the given bytes into it. This property is ignored during XML deserialization: {nameof(memory_string)} is used instead.
        /// </summary>
        [XmlIgnore]
        public byte[] Data { get => memory; set => value.CopyTo(memory, 0); }

        /// <summary>
        /// Read-only field used to check if memory write is possible
        /// </summary>
        /// <param name="page_index">index of the nvm page you want the write flag for</param>
        /// <returns>Write flag of specified nvm page</returns>
        public ushort WriteFlags(int page_index) => writeflags[page_index];

        /// <summary>
        /// Gets Type Code 1, located at L1.P0
        /// </summary>
        [XmlIgnore]
        public byte TYPE_CODE_1 { get => memory[PAGE_SIZE]; }

        /// <summary>
        /// Configuration Control register 3 Allows for configuring enabling and disabling some features such as 24/48VDC output, Fault relay or use of A2 connected in series with A1.
        /// Read/write on L0.P1
        /// </summary>
        //CONFIG_3_CONTROL
        //Config 3
        [XmlIgnore]
        public byte CONFIG_3 { get => memory[17]; set => memory[17] = value; }

        /// <summary>
        /// Bit 1 (0x02) of memory[17], the byte CONFIG_3 exposes whole. The setter ORs the mask in
        /// or ANDs its complement, so the other seven bits are untouched: 0x05 with true becomes
        /// 0x07, and 0x07 with false becomes 0x05.
        /// </summary>
        [XmlIgnore]
        public bool HALL_ENABLE
        {
            // Comparing the masked value with the mask itself yields true only when that one bit
            // is set, whatever the other bits hold.
            get => (memory[17] & 0x02) == 0x02;
            set
            {
                // Every single-bit setter in this class follows this shape: OR with the mask to
                // set, AND with the mask's byte complement to clear.
                if (value)
                {
                    memory[17] |= 0x02;
                }
                else
                {
                    // 0xFD is the byte complement of 0x02, so only bit 1 is cleared.
                    memory[17] &= 0xFD;
                }
            }
        }

        /// <summary>
        /// Bit 0 (0x01) of memory[17], sharing the byte with HALL_ENABLE; writing either one leaves
        /// the other's bit as it was.
        /// </summary>
        [XmlIgnore]
        public bool ISOLATE
        {
            get => (memory[17] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[17] |= 0x01;
                }
                else
                {
                    // 0xFE clears bit 0 only.
                    memory[17] &= 0xFE;
                }
            }
        }

        /// <summary>
        /// Configuration Control register 4: Read/write located at L0.P2
        /// </summary>
        //Config 4

        [XmlIgnore]
        public byte CONFIG_4 { get => memory[18]; set => memory[18] = value; }

        /// <summary>
        /// Bit 4 (0x10) of memory[18], the CONFIG_4 byte. Bits 7 to 5 of this byte have no named
        /// accessor and are reachable only through CONFIG_4 or the raw image.
        /// </summary>
        [XmlIgnore]
        public bool EARTH_MON_RANGE
        {
            get => (memory[18] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[18] |= 0x10;
                }
                else
                {
                    // 0xEF is the byte complement of 0x10.
                    memory[18] &= 0xEF;
                }
            }
        }

        /// <summary>
        /// Bit 3 (0x08) of memory[18].
        /// </summary>
        [XmlIgnore]
        public bool EARTH_MON_ENABLE
        {
            get => (memory[18] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[18] |= 0x08;
                }
                else
                {
                    // 0xF7 clears bit 3 only.
                    memory[18] &= 0xF7;
                }
            }
        }

        /// <summary>
        /// Bit 2 (0x04) of memory[18].
        /// </summary>
        [XmlIgnore]
        public bool FLASHING_REMOTE_ENABLE
        {
            get => (memory[18] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[18] |= 0x04;
                }
                else
                {
                    memory[18] &= 0xFB;
                }
            }
        }

        /// <summary>
        /// Bit 1 (0x02) of memory[18].
        /// </summary>
        [XmlIgnore]
        public bool CONVENTIONAL_ALARM_ENABLE
        {
            get => (memory[18] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[18] |= 0x02;
                }
                else
                {
                    memory[18] &= 0xFD;
                }
            }
        }

        /// <summary>
        /// Bit 0 (0x01) of memory[18], the lowest of the five named bits in CONFIG_4.
        /// </summary>
        [XmlIgnore]
        public bool TAMPER
        {
            get => (memory[18] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[18] |= 0x01;
                }
                else
                {
                    memory[18] &= 0xFE;
                }
            }
        }

        /// <summary>
        /// Status 1: Read/Write L0.P3
        /// </summary>
        //Status 1: Read / Write

        [XmlIgnore]
        public byte STATUS_1 { get => memory[19]; }

        /// <summary>
        /// Bit 2 of memory[19], the STATUS_1 byte. There is no setter, so it changes only when the
        /// whole image is replaced through Data, MemoryString or ReadXml.
        /// </summary>
        [XmlIgnore]
        public bool EARTH_MON_STATUS
        {
            get => (memory[19] & 0x04) == 0x04;
        }
        /// <summary>
        /// Bit 1 of memory[19], read-only like its neighbours.
        /// </summary>
        [XmlIgnore]
        public bool HALL_STATUS
        {
            // With STATUS_1 = 0x06, both this and EARTH_MON_STATUS read true and REMOTE_ACTIVATED
            // reads false.
            get => (memory[19] & 0x02) == 0x02;
        }
        /// <summary>
        /// Bit 0 of memory[19].
        /// </summary>
        [XmlIgnore]
        public bool REMOTE_ACTIVATED
        {
            get => (memory[19] & 0x01) == 0x01;
        }

        /// <summary>
        /// Read Control Register: I L0.P4
        /// </summary>
        //Live control registers : Read - only
        [XmlIgnore]
        public byte LIVE_OPTICAL_SENSOR { get => memory[20]; }
        /// <summary>
        /// Raw byte at memory[21], read-only; no scaling or decoding is applied here.
        /// </summary>
        [XmlIgnore]
        public byte LIVE_CO_SENSOR { get => memory[21]; }
        /// <summary>
        /// Raw byte at memory[22], read-only, following the two live sensor bytes at 20 and 21.
        /// </summary>
        [XmlIgnore]
        public byte MICRO_CONTROLLER_ISSUE { get => memory[22]; }

        ///<summary>
        ///Read Write register: 4C L0.P7
        ///</summary>
        //Status output: 8bits reg: 2 bits needed for each channel Read - Write
        [XmlIgnore]
        public byte OUTPUT_STATUS { get => memory[23]; set => memory[23] = value; }

        //Status per channel, channel 1 being the 2 LSB
        [XmlIgnore]
        public int OUTPUT_STATUS_CH_1
        {
            // Masking with 3 keeps bits 1 and 0 of memory[23], so the result is always 0 to 3.
            // With OUTPUT_STATUS = 0x9C (1001 1100), this reads 0.
            get => memory[23] & 3;
            // Each channel setter clears its own two bits and ORs the new value in, leaving the
            // other three channels unchanged.
            set
            {
                // The range check comes first because a value of 4 or more would spill into the
                // neighbouring channel's bits; 4 here would set bit 2, which belongs to CH_2.
                if (value < 0 || value >= 4)
                {
                    throw new ArgumentOutOfRangeException(nameof(OUTPUT_STATUS_CH_1));
                }
                // ~(0x3) is an int with bits 1 and 0 clear; memory[23] is promoted to int for the
                // AND, and the cast brings the result back to a byte.
                memory[23] = (byte)((memory[23] & ~(0x3)) | value);
            }
        }
        [XmlIgnore]
        public int OUTPUT_STATUS_CH_2
        {
            // Mask first, then shift down: with 0x9C, 0x9C & 0x0C = 0x0C, shifted right 2 gives 3.
            get => (memory[23] & 0xC) >> 2;
            set
            {
                if (value < 0 || value >= 4)
                {
                    throw new ArgumentOutOfRangeException(nameof(OUTPUT_STATUS_CH_2));
                }
                // Setting 2 on 0x9C: 0x9C & ~0x0C = 0x90, and 0x90 | (2 << 2) = 0x98; the other
                // channels still read 0, 1 and 2.
                memory[23] = (byte)((memory[23] & ~(0xC)) | (value << 2));
            }
        }
        [XmlIgnore]
        public int OUTPUT_STATUS_CH_3
        {
            // Bits 5 and 4; with 0x9C this reads (0x9C & 0x30) >> 4 = 1.
            get => (memory[23] & 0x30) >> 4;
            set
            {
                if (value < 0 || value >= 4)
                {
                    throw new ArgumentOutOfRangeException(nameof(OUTPUT_STATUS_CH_3));
                }
                // Setting 2 on 0x9C: 0x9C & ~0x30 = 0x8C, and 0x8C | 0x20 = 0xAC.
                memory[23] = (byte)((memory[23] & ~(0x30)) | (value << 4));
            }
        }
        [XmlIgnore]
        public int OUTPUT_STATUS_CH_4
        {
            // Bits 7 and 6; with 0x9C this reads (0x9C & 0xC0) >> 6 = 2.
            get => (memory[23] & 0xC0) >> 6;
            set
            {
                if (value < 0 || value >= 4)
                {
                    throw new ArgumentOutOfRangeException(nameof(OUTPUT_STATUS_CH_4));
                }
                // Setting 1 on 0xAC: 0xAC & ~0xC0 = 0x2C, and 0x2C | 0x40 = 0x6C.
                memory[23] = (byte)((memory[23] & ~(0xC0)) | (value << 6));
            }
        }

        // Factory Restore: 1 byte.
        // R/W
        // Write 0xFF to restore factory default; Writing other values is NOT recommended and may cause the system to malfunction       
        [XmlIgnore]
        public RESTORE_BYTE_VALUE RESTORE_BYTE { get => (RESTORE_BYTE_VALUE)memory[24]; set => memory[24] = (byte)value; }

        //System Serial Number
        [XmlIgnore]
        public byte[] SERIAL_NUMBER
        {
            // Builds a new six-byte array on each read, so changing the result does not touch
            // memory. There is no setter.
            get
            {
                // i starts at 14 and each element post-decrements it, so the elements read
                // memory[30], 29, 28, 27, 26 and 25 in that order. C# evaluates array initializer
                // elements left to right, so element 0 is memory[30] and element 5 is memory[25]:
                // the bytes come back in reverse address order.
                int i = 14;
                return new byte[]
                {
                    memory[PAGE_SIZE +  i--], memory[PAGE_SIZE + i--], memory[PAGE_SIZE + i--],
                    memory[PAGE_SIZE + i--], memory[PAGE_SIZE + i--], memory[PAGE_SIZE + i--]
                };
            }
        }

        ///<summary>
        ///Read Write register: 4F L0.P15
        ///</summary>
        [XmlIgnore]
        public byte CONFIG_MULTICH_MUTEX { get => memory[31]; set => memory[31] = value; }

        /// <summary>
        /// High nibble of memory[31]. Shifting a byte right by 4 leaves only those four bits, so no
        /// mask is needed and the result is 0 to 15.
        /// </summary>
        [XmlIgnore]
        public int MUTEX_GROUP_2
        {
            // With CONFIG_MULTICH_MUTEX = 0x3A, this reads 3 and MUTEX_GROUP_1 reads 10.
            get => memory[31] >> 4;
            set
            {
                if (value < 0 || value >= 16)
                {
                    throw new ArgumentOutOfRangeException(nameof(MUTEX_GROUP_2));
                }
                // The low nibble is kept and the new value goes into the high nibble: setting 9 on
                // 0x3A gives (0x3A & 0x0F) | 0x90 = 0x9A.
                memory[31] = (byte)((memory[31] & 0xF) | (byte)(value << 4));
            }
        }
        [XmlIgnore]
        public int MUTEX_GROUP_1
        {
            // Low nibble of memory[31], always 0 to 15.
            get => memory[31] & 0xF;
            set
            {
                if (value < 0 || value >= 16)
                {
                    throw new ArgumentOutOfRangeException(nameof(MUTEX_GROUP_1));
                }
                // & binds tighter than |, so the expression is (memory[31] & 0xF0) | value.
                // Setting 5 on 0x9A gives 0x90 | 0x05 = 0x95.
                memory[31] = (byte)(memory[31] & 0xF0 | (byte)value);
            }
        }

        ///<summary>
        ///Read Write register 4x + 8, where x is the group number, see "Group address register" L1.P0
        ///</summary>
        [XmlIgnore]
        public byte[] EXT_GROUP_ADDRESS
        {
            // Returns a copy of bytes 32 to 47, all of page 2. Changing an element of the returned
            // array does not change memory; the array must be assigned back through the setter.
            get
            {
                byte[] ext_group_address = new byte[PAGE_SIZE];
                Array.Copy(memory, 2 * PAGE_SIZE, ext_group_address, 0, PAGE_SIZE);
                return ext_group_address;
            }

            set
            {
                // Only arrays longer than PAGE_SIZE are rejected here. A null value fails on the
                // Length read with NullReferenceException.
                if (value.Length > PAGE_SIZE)
                {
                    throw new ArgumentOutOfRangeException(nameof(EXT_GROUP_ADDRESS));
                }

                // The loop always reads value[0] to value[15], so callers must pass exactly
                // PAGE_SIZE bytes. A shorter array throws IndexOutOfRangeException once the loop
                // passes its end, and the bytes before that point are already written.
                for (int i = 0; i < PAGE_SIZE; i++)
                {
                    memory[2 * PAGE_SIZE + i] = value[i];
                }

            }
        }


        ///<summary>
        /// Read Write register 4 X + 9, where x is the group number, see "Group behavior register L2.P0
        ///</summary>
        [XmlIgnore]
        public byte[] BEHAVIOUR
        {
            // Returns a copy of bytes 48 to 63 (page 3), with the same copy-out behaviour as
            // EXT_GROUP_ADDRESS.
            get
            {
                byte[] behavior = new byte[PAGE_SIZE];
                Array.Copy(memory, 3 * PAGE_SIZE, behavior, 0, PAGE_SIZE);
                return behavior;
            }

            set
            {
                // As with EXT_GROUP_ADDRESS, this rejects only over-long arrays; the loop below
                // needs a full PAGE_SIZE entries in value.
                if (value.Length > PAGE_SIZE)
                {
                    throw new ArgumentOutOfRangeException(nameof(BEHAVIOUR));
                }

                for (int i = 0; i < PAGE_SIZE; i++)
                {
                    // Writes into page 3 at 3 * PAGE_SIZE + i, indices 48 to 63.
                    memory[3 * PAGE_SIZE + i] = value[i];
                }
            }
        }

        //INPUT_CONFIG_1
        //Read Write register 4x, where x is the group number, see "Input configuration register L3.P0

        [XmlIgnore]
        public byte INPUT_CONFIG_1 { get => memory[4 * PAGE_SIZE]; set => memory[4 * PAGE_SIZE] = value; }

        /// <summary>
        /// Bit 7 of memory[64], the INPUT_CONFIG_1 byte. FLAG_SETUP_1_2, _1 and _0 map to bits 7, 6
        /// and 5; to change all three in one step, write INPUT_CONFIG_1.
        /// </summary>
        [XmlIgnore]
        public bool FLAG_SETUP_1_2
        {
            get => (memory[4 * PAGE_SIZE] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x80;
                }
                else
                {
                    // 0x7F clears bit 7 only.
                    memory[4 * PAGE_SIZE] &= 0x7F;
                }
            }
        }
        /// <summary>
        /// Bit 6 (0x40) of memory[64].
        /// </summary>
        [XmlIgnore]
        public bool FLAG_SETUP_1_1
        {
            get => (memory[4 * PAGE_SIZE] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 (0x20) of memory[64].
        /// </summary>
        [XmlIgnore]
        public bool FLAG_SETUP_1_0
        {
            get => (memory[4 * PAGE_SIZE] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE] &= 0xDF;
                }
            }
        }
        /// <summary>
        /// Bit 4 (0x10) of memory[64].
        /// </summary>
        [XmlIgnore]
        public bool FAULT_FLAG_EN_1
        {
            get => (memory[4 * PAGE_SIZE] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 2 (0x04) of memory[64]. Bit 3 (0x08) of this byte has no named accessor and is
        /// reachable only through INPUT_CONFIG_1 or the raw image.
        /// </summary>
        [XmlIgnore]
        public bool CLASS_B_A_1
        {
            get => (memory[4 * PAGE_SIZE] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// MON_STYLE_1_1 and MON_STYLE_1_0 map to bits 1 and 0 of memory[64]; with INPUT_CONFIG_1 =
        /// 0x03, both read true.
        /// </summary>
        [XmlIgnore]
        public bool MON_STYLE_1_1
        {
            get => (memory[4 * PAGE_SIZE] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[64], the lowest bit of INPUT_CONFIG_1.
        /// </summary>
        [XmlIgnore]
        public bool MON_STYLE_1_0
        {
            get => (memory[4 * PAGE_SIZE] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 1, where x is the group number, see "Input configuration register L3.P1
        ///</summary>
        //INPUT_CONFIG_2
        [XmlIgnore]
        public byte INPUT_CONFIG_2 { get => memory[4 * PAGE_SIZE + 1]; set => memory[4 * PAGE_SIZE + 1] = value; }

        /// <summary>
        /// Same bit layout as INPUT_CONFIG_1 one byte higher, at memory[65]: FLAG_SETUP in bits 7
        /// to 5, FAULT_FLAG_EN in bit 4, bit 3 unnamed, CLASS_B_A in bit 2, MON_STYLE in bits 1 and
        /// 0.
        /// </summary>
        [XmlIgnore]
        public bool FLAG_SETUP_2_2
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool FLAG_SETUP_2_1
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0xBF;
                }
            }
        }
        [XmlIgnore]
        public bool FLAG_SETUP_2_0
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0xDF;
                }
            }
        }
        /// <summary>
        /// Bit 4 of memory[65].
        /// </summary>
        [XmlIgnore]
        public bool FAULT_FLAG_EN_2
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[65]; bit 3 is again left without an accessor.
        /// </summary>
        [XmlIgnore]
        public bool CLASS_B_A_2
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0xFB;
                }
            }
        }
        [XmlIgnore]
        public bool MON_STYLE_2_1
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[65].
        /// </summary>
        [XmlIgnore]
        public bool MON_STYLE_2_0
        {
            get => (memory[4 * PAGE_SIZE + 1] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 1] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 1] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 2, where x is the group number, see "Input configuration register L3.P2
        ///</summary>
        //INPUT_CONFIG_3
        [XmlIgnore]
        public byte INPUT_CONFIG_3 { get => memory[4 * PAGE_SIZE + 2]; set => memory[4 * PAGE_SIZE + 2] = value; }

        /// <summary>
        /// INPUT_CONFIG_3 repeats the layout at memory[66]; this is bit 7.
        /// </summary>
        [XmlIgnore]
        public bool FLAG_SETUP_3_2
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool FLAG_SETUP_3_1
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0xBF;
                }
            }
        }
        [XmlIgnore]
        public bool FLAG_SETUP_3_0
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0xDF;
                }
            }
        }
        /// <summary>
        /// Bit 4 of memory[66].
        /// </summary>
        [XmlIgnore]
        public bool FAULT_FLAG_EN_3
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[66].
        /// </summary>
        [XmlIgnore]
        public bool CLASS_B_A_3
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0xFB;
                }
            }
        }
        [XmlIgnore]
        public bool MON_STYLE_3_1
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[66].
        /// </summary>
        [XmlIgnore]
        public bool MON_STYLE_3_0
        {
            get => (memory[4 * PAGE_SIZE + 2] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 2] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 2] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 3, where x is the group number, see "Input configuration register L3.P3
        ///</summary>
        //INPUT_CONFIG_4
        [XmlIgnore]
        public byte INPUT_CONFIG_4 { get => memory[4 * PAGE_SIZE + 3]; set => memory[4 * PAGE_SIZE + 3] = value; }

        /// <summary>
        /// INPUT_CONFIG_4, the last of the four input bytes, at memory[67]; this is bit 7.
        /// </summary>
        [XmlIgnore]
        public bool FLAG_SETUP_4_2
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool FLAG_SETUP_4_1
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0xBF;
                }
            }
        }
        [XmlIgnore]
        public bool FLAG_SETUP_4_0
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0xDF;
                }
            }
        }
        /// <summary>
        /// Bit 4 of memory[67].
        /// </summary>
        [XmlIgnore]
        public bool FAULT_FLAG_EN_4
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[67].
        /// </summary>
        [XmlIgnore]
        public bool CLASS_B_A_4
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0xFB;
                }
            }
        }
        [XmlIgnore]
        public bool MON_STYLE_4_1
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[67]. The next byte, memory[68], starts the failsafe registers.
        /// </summary>
        [XmlIgnore]
        public bool MON_STYLE_4_0
        {
            get => (memory[4 * PAGE_SIZE + 3] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 3] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 3] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 4, where x is the group number, see "Failsafe configuration register L4.P0
        ///</summary>
        //FAILSAFE_CONFIG

        [XmlIgnore]
        public byte FAILSAFE_CONFIG { get => memory[4 * PAGE_SIZE + 4]; set => memory[4 * PAGE_SIZE + 4] = value; }

        /// <summary>
        /// memory[68] holds four two-bit pairs, from high to low: channel 4 in bits 7 and 6,
        /// channel 3 in bits 5 and 4, channel 2 in bits 3 and 2, channel 1 in bits 1 and 0. In each
        /// pair the _1 accessor is the higher bit. To read a pair as one number, use
        /// (FAILSAFE_CONFIG &gt;&gt; 4) &amp; 3, for example, for bits 5 and 4.
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_4_1
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0x7F;
                }
            }
        }
        /// <summary>
        /// Bit 6 of memory[68], the low bit of channel 4's pair.
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_4_0
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[68].
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_3_1
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xDF;
                }
            }
        }
        /// <summary>
        /// Bit 4 of memory[68].
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_3_0
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[68].
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_2_1
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xF7;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[68].
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_2_0
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[68]; FAILSAFE_CONFIG = 0x03 makes this and FAILSAFE_MODE_1_0 read true
        /// and all others false.
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_1_1
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[68].
        /// </summary>
        [XmlIgnore]
        public bool FAILSAFE_MODE_1_0
        {
            get => (memory[4 * PAGE_SIZE + 4] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 4] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 4] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 5, where x is the group number, see "Failsafe configuration register L4.P1
        ///</summary>
        //FAILSAFE_ACTION_1

        [XmlIgnore]
        public byte FAILSAFE_ACTION_1 { get => memory[4 * PAGE_SIZE + 5]; set => memory[4 * PAGE_SIZE + 5] = value; }

        /// <summary>
        /// memory[69], the FAILSAFE_ACTION_1 byte, holds four pairs, high to low: A_Pwr_Up in bits
        /// 7 and 6, A_Proto in bits 5 and 4, A_Pwr_Los in bits 3 and 2, A_Iso in bits 1 and 0, each
        /// with _1 as the higher bit.
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Up_1_1
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Up_1_0
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[69].
        /// </summary>
        [XmlIgnore]
        public bool A_Proto_1_1
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool A_Proto_1_0
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[69].
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Los_1_1
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xF7;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Los_1_0
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[69].
        /// </summary>
        [XmlIgnore]
        public bool A_Iso_1_1
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[69]; with FAILSAFE_ACTION_1 = 0x41, this and A_Pwr_Up_1_0 read true.
        /// </summary>
        [XmlIgnore]
        public bool A_Iso_1_0
        {
            get => (memory[4 * PAGE_SIZE + 5] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 5] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 5] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 6, where x is the group number, see "Failsafe configuration register L4.P2
        ///</summary>
        //FAILSAFE_ACTION_2
        [XmlIgnore]
        public byte FAILSAFE_ACTION_2 { get => memory[4 * PAGE_SIZE + 6]; set => memory[4 * PAGE_SIZE + 6] = value; }

        /// <summary>
        /// FAILSAFE_ACTION_2 uses the same four-pair layout at memory[70].
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Up_2_1
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Up_2_0
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[70].
        /// </summary>
        [XmlIgnore]
        public bool A_Proto_2_1
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool A_Proto_2_0
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[70].
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Los_2_1
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xF7;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Los_2_0
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[70].
        /// </summary>
        [XmlIgnore]
        public bool A_Iso_2_1
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xFD;
                }
            }
        }
        [XmlIgnore]
        public bool A_Iso_2_0
        {
            get => (memory[4 * PAGE_SIZE + 6] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 6] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 6] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 7, where x is the group number, see "Failsafe configuration register L4.P3
        ///</summary>
        //FAILSAFE_ACTION_3
        [XmlIgnore]
        public byte FAILSAFE_ACTION_3 { get => memory[4 * PAGE_SIZE + 7]; set => memory[4 * PAGE_SIZE + 7] = value; }

        /// <summary>
        /// FAILSAFE_ACTION_3 repeats the layout at memory[71].
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Up_3_1
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Up_3_0
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[71].
        /// </summary>
        [XmlIgnore]
        public bool A_Proto_3_1
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool A_Proto_3_0
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[71].
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Los_3_1
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xF7;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Los_3_0
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[71].
        /// </summary>
        [XmlIgnore]
        public bool A_Iso_3_1
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xFD;
                }
            }
        }
        [XmlIgnore]
        public bool A_Iso_3_0
        {
            get => (memory[4 * PAGE_SIZE + 7] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 7] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 7] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 8, where x is the group number, see "Failsafe configuration register L4.P4
        ///</summary>
        //FAILSAFE_ACTION_4
        [XmlIgnore]
        public byte FAILSAFE_ACTION_4 { get => memory[4 * PAGE_SIZE + 8]; set => memory[4 * PAGE_SIZE + 8] = value; }

        /// <summary>
        /// FAILSAFE_ACTION_4 repeats the layout at memory[72], the last of the four action bytes.
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Up_4_1
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Up_4_0
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[72].
        /// </summary>
        [XmlIgnore]
        public bool A_Proto_4_1
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool A_Proto_4_0
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[72].
        /// </summary>
        [XmlIgnore]
        public bool A_Pwr_Los_4_1
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xF7;
                }
            }
        }
        [XmlIgnore]
        public bool A_Pwr_Los_4_0
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[72].
        /// </summary>
        [XmlIgnore]
        public bool A_Iso_4_1
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xFD;
                }
            }
        }
        [XmlIgnore]
        public bool A_Iso_4_0
        {
            get => (memory[4 * PAGE_SIZE + 8] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 8] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 8] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 9, where x is the group number, see "Failsafe configuration register L4.P5
        ///</summary>
        //FAILSAFE_DELAY_1
        [XmlIgnore]
        public byte FAILSAFE_DELAY_1 { get => memory[4 * PAGE_SIZE + 9]; set => memory[4 * PAGE_SIZE + 9] = value; }

        /// <summary>
        /// memory[73], the FAILSAFE_DELAY_1 byte: D_Pwr in bits 7 and 6, D_Proto in bits 5 and 4,
        /// D_Pwr_Los in bits 3 and 2, D_Iso in bits 1 and 0. Note the D_Pwr_Los pair below, whose
        /// suffix order differs.
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_1_1
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool D_Pwr_1_0
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[73].
        /// </summary>
        [XmlIgnore]
        public bool D_Proto_1_1
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool D_Proto_1_0
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// In this pair the _0 accessor is bit 3 (0x08) and the _1 accessor bit 2 (0x04), the
        /// reverse of the _1-above-_0 order used by every other pair here. All four delay bytes
        /// keep this order, so check the mask, not the suffix, when mapping a field.
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_1_0
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xF7;
                }
            }
        }
        /// <summary>
        /// Bit 2 (0x04) of memory[73], though named _1.
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_1_1
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[73], back to the usual _1-is-higher order.
        /// </summary>
        [XmlIgnore]
        public bool D_Iso_1_1
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[73].
        /// </summary>
        [XmlIgnore]
        public bool D_Iso_1_0
        {
            get => (memory[4 * PAGE_SIZE + 9] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 9] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 9] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 10, where x is the group number, see "Failsafe configuration register L4.P6
        ///</summary>
        //FAILSAFE_DELAY_2
        [XmlIgnore]
        public byte FAILSAFE_DELAY_2 { get => memory[4 * PAGE_SIZE + 10]; set => memory[4 * PAGE_SIZE + 10] = value; }

        /// <summary>
        /// FAILSAFE_DELAY_2 repeats the delay layout at memory[74].
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_2_1
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool D_Pwr_2_0
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xBF;
                }
            }
        }
        /// <summary>
        /// Bit 5 of memory[74].
        /// </summary>
        [XmlIgnore]
        public bool D_Proto_2_1
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool D_Proto_2_0
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[74]; as in delay 1, D_Pwr_Los_2_0 is the higher bit of its pair.
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_2_0
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xF7;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[74].
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_2_1
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[74].
        /// </summary>
        [XmlIgnore]
        public bool D_Iso_2_1
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xFD;
                }
            }
        }
        [XmlIgnore]
        public bool D_Iso_2_0
        {
            get => (memory[4 * PAGE_SIZE + 10] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 10] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 10] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 11, where x is the group number, see "Failsafe configuration register L4.P7
        ///</summary>
        //FAILSAFE_DELAY_3
        [XmlIgnore]
        public byte FAILSAFE_DELAY_3 { get => memory[4 * PAGE_SIZE + 11]; set => memory[4 * PAGE_SIZE + 11] = value; }

        /// <summary>
        /// FAILSAFE_DELAY_3 repeats the delay layout at memory[75].
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_3_1
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool D_Pwr_3_0
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xBF;
                }
            }
        }
        [XmlIgnore]
        public bool D_Proto_3_1
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool D_Proto_3_0
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[75], named _0 even though it is the higher bit of the D_Pwr_Los pair.
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_3_0
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xF7;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[75].
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_3_1
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[75].
        /// </summary>
        [XmlIgnore]
        public bool D_Iso_3_1
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xFD;
                }
            }
        }
        [XmlIgnore]
        public bool D_Iso_3_0
        {
            get => (memory[4 * PAGE_SIZE + 11] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 11] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 11] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 12, where x is the group number, see "Failsafe configuration register L4.P8
        ///</summary>
        //FAILSAFE_DELAY_4
        [XmlIgnore]
        public byte FAILSAFE_DELAY_4 { get => memory[4 * PAGE_SIZE + 12]; set => memory[4 * PAGE_SIZE + 12] = value; }

        /// <summary>
        /// FAILSAFE_DELAY_4 repeats the delay layout at memory[76].
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_4_1
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x80) == 0x80;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x80;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0x7F;
                }
            }
        }
        [XmlIgnore]
        public bool D_Pwr_4_0
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x40) == 0x40;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x40;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xBF;
                }
            }
        }
        [XmlIgnore]
        public bool D_Proto_4_1
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x20) == 0x20;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x20;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xDF;
                }
            }
        }
        [XmlIgnore]
        public bool D_Proto_4_0
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x10) == 0x10;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x10;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xEF;
                }
            }
        }
        /// <summary>
        /// Bit 3 of memory[76], the higher bit of the D_Pwr_Los pair despite the _0 suffix.
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_4_0
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x08) == 0x08;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x08;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xF7;
                }
            }
        }
        /// <summary>
        /// Bit 2 of memory[76].
        /// </summary>
        [XmlIgnore]
        public bool D_Pwr_Los_4_1
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x04) == 0x04;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x04;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xFB;
                }
            }
        }
        /// <summary>
        /// Bit 1 of memory[76].
        /// </summary>
        [XmlIgnore]
        public bool D_Iso_4_1
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x02;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xFD;
                }
            }
        }
        [XmlIgnore]
        public bool D_Iso_4_0
        {
            get => (memory[4 * PAGE_SIZE + 12] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[4 * PAGE_SIZE + 12] |= 0x01;
                }
                else
                {
                    memory[4 * PAGE_SIZE + 12] &= 0xFE;
                }
            }
        }

        ///<summary>
        ///Read Write register 4x + 13, where x is the group number, see "Smart mode has the following features register L4.P9
        ///</summary>
        //SMART_MODE
        [XmlIgnore]
        public byte SMART_MODE { get => memory[4 * PAGE_SIZE + 13]; set => memory[4 * PAGE_SIZE + 13] = value; }

        /// <summary>
        /// memory[77] holds four two-bit channel fields, channel 1 in bits 1 and 0 up to channel 4
        /// in bits 7 and 6, the same packing as OUTPUT_STATUS. The check value &gt; 3 here accepts
        /// the same range as &gt;= 4 there.
        /// </summary>
        [XmlIgnore]
        public int SMART_MODE_CHANNEL_1
        {
            get => memory[4 * PAGE_SIZE + 13] & 0x3;
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_CHANNEL_1));
                }
                // & binds tighter than |, so this is (byte & ~0x03) | value. Setting 2 on 0x4D
                // gives 0x4C | 0x02 = 0x4E.
                memory[4 * PAGE_SIZE + 13] = (byte)(memory[4 * PAGE_SIZE + 13] & ~(0x03) | (byte)value);
            }
        }
        [XmlIgnore]
        public int SMART_MODE_CHANNEL_2
        {
            // Shift first, then mask: 0x4D >> 2 = 0x13, and 0x13 & 3 = 3. This gives the same
            // result as the mask-then-shift form in OUTPUT_STATUS.
            get => (memory[4 * PAGE_SIZE + 13] >> 2) & 0x03;
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_CHANNEL_2));
                }
                // Setting 3 on 0x41: 0x41 & ~0x0C = 0x41, and 0x41 | 0x0C = 0x4D.
                memory[4 * PAGE_SIZE + 13] = (byte)(memory[4 * PAGE_SIZE + 13] & ~(0x0C) | (byte)(value << 2));
            }
        }
        [XmlIgnore]
        public int SMART_MODE_CHANNEL_3
        {
            // Bits 5 and 4 of memory[77].
            get => (memory[4 * PAGE_SIZE + 13] >> 4) & 0x03;
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_CHANNEL_3));
                }
                memory[4 * PAGE_SIZE + 13] = (byte)(memory[4 * PAGE_SIZE + 13] & ~(0x30) | (byte)(value << 4));
            }
        }
        [XmlIgnore]
        public int SMART_MODE_CHANNEL_4
        {
            // After shifting a byte right by 6 only two bits remain, so the & 0x03 changes nothing
            // here.
            get => (memory[4 * PAGE_SIZE + 13] >> 6) & 0x03;
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_CHANNEL_4));
                }
                memory[4 * PAGE_SIZE + 13] = (byte)(memory[4 * PAGE_SIZE + 13] & ~(0xC0) | (byte)(value << 6));
            }
        }

        ///<summary>
        ///Read Write register 4x + 14, where x is the group number, see "Smart mode variations register L4.PA
        ///</summary>
        //"Note: These registers need to be present even if the smart modes are not enabled"
        [XmlIgnore]
        public byte SMART_MODE_VAR_CONFIG_1 { get => memory[4 * PAGE_SIZE + 14]; set => memory[4 * PAGE_SIZE + 14] = value; }

        /// <summary>
        /// The getter returns the whole low nibble of memory[78], 0 to 15, but the setter accepts
        /// only 0 to 3. Values 4 to 15 can be read back only if they came in through
        /// SMART_MODE_VAR_CONFIG_1 or the raw image.
        /// </summary>
        [XmlIgnore]
        public int SMART_MODE_VAR_CHANNEL_1
        {
            get => memory[4 * PAGE_SIZE + 14] & 0xF;
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_VAR_CHANNEL_1));
                }
                // Only the low nibble is replaced: setting 2 on 0x5C gives 0x50 | 0x02 = 0x52.
                memory[4 * PAGE_SIZE + 14] = (byte)(memory[4 * PAGE_SIZE + 14] & 0xF0 | (byte)value);
            }
        }
        [XmlIgnore]
        public int SMART_MODE_VAR_CHANNEL_2
        {
            // High nibble of memory[78] with no mask, since the shift leaves only four bits. 0x52
            // reads 5 here even though this setter allows only 0 to 3.
            get => (memory[4 * PAGE_SIZE + 14] >> 4);
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_VAR_CHANNEL_2));
                }
                // The low nibble is kept and the value is placed in the high nibble: setting 3 on
                // 0x52 gives 0x02 | 0x30 = 0x32.
                memory[4 * PAGE_SIZE + 14] = (byte)((memory[4 * PAGE_SIZE + 14] & 0x0F) | (byte)(value << 4));
            }
        }

        ///<summary>
        ///Read Write register 4x + 15, where x is the group number, see "Smart mode variations register L4.PB
        ///</summary>
        //Note: These registers need to be present even if the smart modes are not enabled
        [XmlIgnore]
        public byte SMART_MODE_VAR_CONFIG_2 { get => memory[4 * PAGE_SIZE + 15]; set => memory[4 * PAGE_SIZE + 15] = value; }

        /// <summary>
        /// Low nibble of memory[79], with the same 0..15 read versus 0..3 write asymmetry as
        /// channel 1.
        /// </summary>
        [XmlIgnore]
        public int SMART_MODE_VAR_CHANNEL_3
        {
            get => (memory[4 * PAGE_SIZE + 15] & 0x0F);
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_VAR_CHANNEL_3));
                }
                memory[4 * PAGE_SIZE + 15] = (byte)((memory[4 * PAGE_SIZE + 15] & 0xF0) | (byte)value);
            }
        }
        /// <summary>
        /// High nibble of memory[79], with the same asymmetry.
        /// </summary>
        [XmlIgnore]
        public int SMART_MODE_VAR_CHANNEL_4
        {
            get => (memory[4 * PAGE_SIZE + 15] >> 4);
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new ArgumentOutOfRangeException(nameof(SMART_MODE_VAR_CHANNEL_4));
                }
                memory[4 * PAGE_SIZE + 15] = (byte)((memory[4 * PAGE_SIZE + 15] & 0x0F) | (byte)(value << 4));
            }
        }

        /// <summary>
        /// Read Write register 5x + 1, where x is the group number. See "Group Disablement register" L5.P1
        /// </summary>
        //GROUP_DISABLEMENT  
        [XmlIgnore]
        public byte GROUP_DISABLEMENT
        {
            // Reads the whole of memory[81], all eight bits.
            get => memory[5 * PAGE_SIZE + 1];
            set
            {
                // The setter replaces only bits 1 and 0 and keeps the top six: with memory[81] =
                // 0xA6 and value 0xF1, 0xA6 & 0xFC = 0xA4, 0xF1 & 0x03 = 0x01, and the stored
                // result is 0xA5.
                byte x = memory[5 * PAGE_SIZE + 1];
                x &= 0xFC;
                x |= (byte)(value & 0x03);
                memory[5 * PAGE_SIZE + 1] = x;
            }
        }

        /// <summary>
        /// Bit 1 of memory[81], one of the two bits that GROUP_DISABLEMENT's setter can change.
        /// </summary>
        [XmlIgnore]
        public bool VAD_Disable
        {
            get => (memory[5 * PAGE_SIZE + 1] & 0x02) == 0x02;
            set
            {
                if (value)
                {
                    memory[5 * PAGE_SIZE + 1] |= 0x02;
                }
                else
                {
                    memory[5 * PAGE_SIZE + 1] &= 0xFD;
                }
            }
        }
        /// <summary>
        /// Bit 0 of memory[81]; Sounder_Disable and VAD_Disable together cover exactly the two bits
        /// GROUP_DISABLEMENT writes.
        /// </summary>
        [XmlIgnore]
        public bool Sounder_Disable
        {
            get => (memory[5 * PAGE_SIZE + 1] & 0x01) == 0x01;
            set
            {
                if (value)
                {
                    memory[5 * PAGE_SIZE + 1] |= 0x01;
                }
                else
                {
                    memory[5 * PAGE_SIZE + 1] &= 0xFE;
                }
            }
        }
        /// <summary>
        /// Read Only register 5x, where x is the group number. The value in this register represents the measured input impedance. See "Impedance measurement" L5.P2
        /// </summary>
        //INPUT_IMPEDANCE_MEASURE
        [XmlIgnore]
        public byte INPUT_IMPEDANCE_MEASURE_CH_1 { get => memory[5 * PAGE_SIZE + 2]; }
        /// <summary>
        /// Raw read-only bytes at memory[82] to memory[85], one per channel; CH_2 is memory[83]. No
        /// conversion is applied.
        /// </summary>
        [XmlIgnore]
        public byte INPUT_IMPEDANCE_MEASURE_CH_2 { get => memory[5 * PAGE_SIZE + 3]; }
        [XmlIgnore]
        public byte INPUT_IMPEDANCE_MEASURE_CH_3 { get => memory[5 * PAGE_SIZE + 4]; }
        /// <summary>
        /// memory[85] is the last named byte of page 5. Bytes 86 to 111, covering the rest of page
        /// 5 and all of page 6, have no named accessor and are reachable only through Data or
        /// MemoryString.
        /// </summary>
        [XmlIgnore]
        public byte INPUT_IMPEDANCE_MEASURE_CH_4 { get => memory[5 * PAGE_SIZE + 5]; }

        ///<summary>
        ///Read Write register 7x + 0, where x is the user number. See "Custom label" L7.P0
        ///</summary>
        [XmlIgnore]
        public byte USER_E { get => memory[7 * PAGE_SIZE]; set => memory[7 * PAGE_SIZE] = value; }
        /// <summary>
        /// USER_E to USER_T cover page 7, one byte each from memory[112] to memory[127]: sixteen
        /// accessors for sixteen bytes. USER_F is memory[113].
        /// </summary>
        [XmlIgnore]
        public byte USER_F { get => memory[7 * PAGE_SIZE + 1]; set => memory[7 * PAGE_SIZE + 1] = value; }
        [XmlIgnore]
        public byte USER_G { get => memory[7 * PAGE_SIZE + 2]; set => memory[7 * PAGE_SIZE + 2] = value; }
        [XmlIgnore]
        public byte USER_H { get => memory[7 * PAGE_SIZE + 3]; set => memory[7 * PAGE_SIZE + 3] = value; }
        [XmlIgnore]
        public byte USER_I { get => memory[7 * PAGE_SIZE + 4]; set => memory[7 * PAGE_SIZE + 4] = value; }
        [XmlIgnore]
        public byte USER_J { get => memory[7 * PAGE_SIZE + 5]; set => memory[7 * PAGE_SIZE + 5] = value; }
        [XmlIgnore]
        public byte USER_K { get => memory[7 * PAGE_SIZE + 6]; set => memory[7 * PAGE_SIZE + 6] = value; }
        [XmlIgnore]
        public byte USER_L { get => memory[7 * PAGE_SIZE + 7]; set => memory[7 * PAGE_SIZE + 7] = value; }
        /// <summary>
        /// memory[120], the ninth byte of page 7.
        /// </summary>
        [XmlIgnore]
        public byte USER_M { get => memory[7 * PAGE_SIZE + 8]; set => memory[7 * PAGE_SIZE + 8] = value; }
        [XmlIgnore]
        public byte USER_N { get => memory[7 * PAGE_SIZE + 9]; set => memory[7 * PAGE_SIZE + 9] = value; }
        [XmlIgnore]
        public byte USER_O { get => memory[7 * PAGE_SIZE + 10]; set => memory[7 * PAGE_SIZE + 10] = value; }
        [XmlIgnore]
        public byte USER_P { get => memory[7 * PAGE_SIZE + 11]; set => memory[7 * PAGE_SIZE + 11] = value; }
        [XmlIgnore]
        public byte USER_Q { get => memory[7 * PAGE_SIZE + 12]; set => memory[7 * PAGE_SIZE + 12] = value; }
        [XmlIgnore]
        public byte USER_R { get => memory[7 * PAGE_SIZE + 13]; set => memory[7 * PAGE_SIZE + 13] = value; }
        [XmlIgnore]
        public byte USER_S { get => memory[7 * PAGE_SIZE + 14]; set => memory[7 * PAGE_SIZE + 14] = value; }
        /// <summary>
        /// memory[127], which is SIZE - 1 and so the last byte of the image.
        /// </summary>
        [XmlIgnore]
        public byte USER_T { get => memory[7 * PAGE_SIZE + 15]; set => memory[7 * PAGE_SIZE + 15] = value; }

        /// <summary>
        /// Returning null is what IXmlSerializable expects when no schema is supplied; reading and
        /// writing are done by hand in ReadXml and WriteXml.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The reader arrives on the start tag of the element that wraps this object. The method
        /// expects one child element holding a string in the form XmlSerializer(typeof(string))
        /// writes, which is the form WriteXml produces.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // A string serializer reads the single string child element that WriteXml writes.
            XmlSerializer serializer = new XmlSerializer(typeof(string));
            // A self-closing wrapper has no child, so the method returns without parsing and
            // memory keeps its current bytes (all zero for a newly constructed instance).
            if (reader.IsEmptyElement)
            {
                return;
            }
            // Moves past the wrapper's start tag onto the child string element that Deserialize
            // expects.
            reader.Read();
            // Deserialize consumes the whole child element. Assigning to memory_string then parses
            // the comma list into memory, with the partial-fill and exception behaviour described
            // on that setter.
            memory_string = (string)serializer.Deserialize(reader);
            // Consumes the wrapper's end tag so the outer reader continues at the next sibling;
            // skipping this would leave the reader inside this element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The outer serializer has already written this object's wrapper start tag. This method
        /// adds one string child element holding all SIZE bytes as comma-separated decimals;
        /// writeflags is not written.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(string));
            // Each call rebuilds the full string from memory, so the output always reflects the
            // current bytes.
            serializer.Serialize(writer, memory_string);
        }

        /// <summary>
        /// Two images are equal when all SIZE bytes match; writeflags is ignored. A null other
        /// throws NullReferenceException at the first access to other.memory.
        /// </summary>
        public bool Equals(NVMSoteria other)
        {
            bool eq = true;
            for (int i = 0; i < SIZE; ++i)
            {
                // Compares position by position, so the same bytes in a different order are
                // unequal.
                if (memory[i] != other.memory[i])
                {
                    eq = false;
                    // Stops at the first differing byte; the remaining bytes cannot change the
                    // result.
                    break;
                }
            }
            // Stays true only if the loop ran through all SIZE bytes without a mismatch.
            return eq;
        }
    }
}
