namespace MisaVia.Protocol
{
    public static class ProtocolConstants
    {
        // Frame start and stop bytes (003 Protocol START and STOP).
        public const byte START = 0xE0;
        public const byte STOP = 0xE1;

        // Padding the panel leaves around text fields (003 Protocol.TrimChars).
        public static readonly char[] TRIMCHARS = new char[] { (char)0x00, ' ' };

        // Bytes of a detector bitmap, four detectors a byte: 32 bytes cover 128 addresses, the
        // DEVICE_RANGE of a net in 003.
        public const int DETECTOR_INFO_BYTE_SIZE = 32;
    }
}
