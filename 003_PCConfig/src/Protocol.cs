/*
 * Shared packet constants and byte helpers. A packet is framed by START 0xE0 and STOP 0xE1.
 * GetCRCcheck builds a 7-bit XOR check that skips the last two bytes and folds in the STOP value
 * instead. The nibble helpers split a byte into 4-bit halves and join halves back into an integer:
 * the two-argument form takes the high nibble first, and the four-argument form takes the lowest
 * nibble first. Buffer, MostRecentPacketSent and CentralID are static, so every user of the class
 * shares them.
 */
using System;
using System.Collections.Generic;

namespace PC_Config
{
    public class Protocol
    {
        public const int BufferSize = 32768;

        protected static byte[] Buffer;


        public static byte CentralID = 0;

        protected static List<byte> MostRecentPacketSent;

        /// <summary>
        /// Passing this to string.Trim strips both NUL (0x00) padding and spaces from either end.
        /// </summary>
        public static char[] TrimChars = new char[] { (char)0x00, ' ' };

        public const byte BYTE_MAX_VALUE = (0xFF);

        public const byte START = (0xE0);         //Begin van pakket
        public const byte LOCAL_CENTRAL = (0x20);           //Bron nummer Gemeenschappelijk printen (eigen RS485 = PC).
        public const byte SOURCE = (0x00);         //Bron nummer Ruimte.
        public const byte STATUS = (0x00);
        public const byte CRC = (0x00);
        public const byte STOP = (0xE1);          //Einde pakket.

        public const short NONE_FOUND = 0x7F7F;

        /// <summary>
        /// Example: for {0xE0, 0x20, 0x00, c, 0xE1}, the first three bytes XOR to 0xC0, XOR with
        /// 0xE1 gives 0x21, and the mask keeps 0x21. A buffer shorter than three bytes skips the
        /// loop and returns 0xE1 &amp; 0x7F = 0x61.
        /// </summary>
        internal static byte GetCRCcheck(byte[] buffer)
        {
            byte crc = 0;
            for (int n = 0; n < buffer.Length-2; n++)
            {
                crc ^= buffer[n];
            }

            // This is the same value as STOP, so the stop byte counts in the check even though the
            // loop leaves out the last two positions.
            crc ^= 0xE1;

            //No parity check
            crc &= 0x7F;

            return crc;

        }

        /// <summary>
        /// Example: 0x3 and 0xA give 0x3A (58). Neither input is masked, so each should be 0–15, or
        /// the two halves overlap.
        /// </summary>
        public static int ConcatinateByteNibbles(byte highNibble, byte lowNibble)
        {
            return (highNibble << 4) + lowNibble;
        }

        /// <summary>
        /// The order is the reverse of the two-argument form: nibble1 is the least significant, so
        /// 1, 2, 3, 4 give 0x4321.
        /// </summary>
        public static int ConcatinateByteNibbles(byte nibble1, byte nibble2, byte nibble3, byte nibble4)
        {
            return nibble1 | (nibble2 << 4) | (nibble3 << 8) | (nibble4 << 12);
        }

        /// <summary>
        /// Example: 0xA7 gives 0x0A for the high nibble and 0x07 for the low one.
        /// </summary>
        public static byte GetByteNibble(byte b, bool highnibble)
        {
            if (highnibble)
            {
                return (byte)(b >> 4);
            }
            else
            {
                return (byte)(b & 0x0F);
            }
        }

    }
}
