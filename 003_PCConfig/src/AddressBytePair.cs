/*
 * Splits an integer into two 7-bit bytes, with the low seven bits in LSByte and the rest in
 * MSByte, and rebuilds it as MSByte * 128 + LSByte.
 */
namespace PC_Config
{
    public class AddressBytePair
    {
        public byte LSByte;

        public byte MSByte;

        public AddressBytePair() { }
        public AddressBytePair(int address)
        {
            Value = address;
        }

        public AddressBytePair(byte lsbyte, byte msbyte)
        {
            LSByte = lsbyte;
            MSByte = msbyte;
        }

        public int Value
        {
            get => MSByte * 128 + LSByte;

            // For example, 300 gives LSByte 44 and MSByte 2. Only values from 0 to 16383 come back
            // unchanged when read through Value.
            set
            {
                LSByte = (byte)(value & 127);
                MSByte = (byte)(value >> 7);
            }
        }

        public static int Merge(byte lsbyte, byte msbyte) => msbyte * 128 + lsbyte;
    }
}
