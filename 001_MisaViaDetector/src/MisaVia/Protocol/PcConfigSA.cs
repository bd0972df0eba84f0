using System;
using System.Collections.Generic;

namespace MisaVia.Protocol
{
    /// <summary>
    /// Requests of the PC to the SA panel, group 0x55, with the codes of 003 CODE_PC_CONFIG: an
    /// answer is the ask code plus one, and a command is answered by an acknowledge (0x01) whose
    /// Body[0] is the code acknowledged. Addresses go low byte first, then the zone, as the panel's
    /// replies carry them. The last argument is the header's user byte.
    /// </summary>
    public static class PcConfigSA
    {
        private const byte ACKNOWLEDGE = 0x01;
        private const byte ASK_DEVICE_NVM_DATA = 0x0A;
        private const byte DEVICE_NVM_DATA = 0x0B;
        private const byte FACTORY_SETTINGS = 0x11;
        private const byte PARAMETER_DATA = 0x23;
        private const byte REQUEST_PARAMETER_DOWNLOAD = 0x24;
        private const byte ASK_CENTRAL_ID = 0x30;
        private const byte CENTRAL_ID = 0x31;
        private const byte RESET = 0x3F;
        private const byte SILENCE = 0x40;
        private const byte ASK_SYSTEM_TIME = 0x42;
        private const byte SYSTEM_TIME = 0x43;
        private const byte ASK_ANALOG_VALUE = 0x44;
        private const byte ANALOG_VALUE = 0x45;
        private const byte ASK_DETECTOR_TYPE = 0x46;
        private const byte DETECTOR_TYPE = 0x47;
        private const byte ZONE_DETECTOR_TEST = 0x48;
        private const byte ANALOG_VALUE_START_STOP = 0x49;
        private const byte IN_OUT_STATE = 0x4A;
        private const byte ASK_DETECTOR_RANGE = 0x4D;
        private const byte DETECTOR_RANGE = 0x4E;
        private const byte ASK_LOGBOOK = 0x51;
        private const byte ASK_PERIPHERY = 0x53;
        private const byte PERIPHERY = 0x54;
        private const byte ASK_LANGUAGE = 0x55;
        private const byte LANGUAGE = 0x56;
        private const byte SET_LANGUAGE = 0x57;
        private const byte TECHNICIAN_MODE = 0x5B;
        private const byte DRIVER_TEST = 0x5D;
        private const byte ASK_TECHNICIAN_MODE = 0x70;

        public static SendValue Acknowledge(byte code, byte user)
        {
            return Create(ACKNOWLEDGE, user, new List<byte>() { code });
        }

        /// <summary>
        /// Carries the PC program's version (WindowMain sends 1, 5, 0 for v1.5.0).
        /// </summary>
        public static SendValue AskCentralId(byte mainVersion, byte subVersion, byte build)
        {
            return Create(ASK_CENTRAL_ID, 0, new List<byte>() { mainVersion, subVersion, build }, CENTRAL_ID);
        }

        public static SendValue AskTechnicianMode(byte user = 0)
        {
            return Create(ASK_TECHNICIAN_MODE, user, new List<byte>(), TECHNICIAN_MODE);
        }

        public static SendValue SetTechnicianMode(TechnicianModeSA mode, byte user = 0)
        {
            return Create(TECHNICIAN_MODE, user, new List<byte>() { (byte)mode }, ACKNOWLEDGE);
        }

        /// <summary>
        /// The panel answers with a stream of 0x23 pages; the first one ends the wait.
        /// </summary>
        public static SendValue ParameterRequestDownload(byte user)
        {
            return Create(REQUEST_PARAMETER_DOWNLOAD, user, new List<byte>(), PARAMETER_DATA);
        }

        public static SendValue Silence(byte user)
        {
            return Create(SILENCE, user, new List<byte>(), ACKNOWLEDGE);
        }

        public static SendValue Reset(byte user)
        {
            return Create(RESET, user, new List<byte>(), ACKNOWLEDGE);
        }

        public static SendValue SetFactorySettings(byte value, byte user)
        {
            return Create(FACTORY_SETTINGS, user, new List<byte>() { value }, ACKNOWLEDGE);
        }

        public static SendValue AskLanguage(byte user)
        {
            return Create(ASK_LANGUAGE, user, new List<byte>(), LANGUAGE);
        }

        public static SendValue SetLanguage(LanguageCentralSA language, byte user)
        {
            return Create(SET_LANGUAGE, user, new List<byte>() { (byte)language }, ACKNOWLEDGE);
        }

        public static SendValue AskSystemTime(byte user)
        {
            return Create(ASK_SYSTEM_TIME, user, new List<byte>(), SYSTEM_TIME);
        }

        /// <summary>
        /// Sent with the panel's own time code (WindowDateTime waits for the acknowledge of 0x43),
        /// in the layout the panel replies with: year from 2000, month, day, hour, minute, second.
        /// </summary>
        public static SendValue SetSystemTime(DateTime time, byte user)
        {
            List<byte> body = new List<byte>() { (byte)(time.Year - 2000), (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute, (byte)time.Second };
            return Create(SYSTEM_TIME, user, body, ACKNOWLEDGE);
        }

        public static SendValue AskPeriphery(byte user = 0)
        {
            return Create(ASK_PERIPHERY, user, new List<byte>(), PERIPHERY);
        }

        public static SendValue AskAnalogValue(int zone, int detector, byte user = 0)
        {
            return Create(ASK_ANALOG_VALUE, user, Address(detector, zone), ANALOG_VALUE);
        }

        public static SendValue AnalogValueStartStop(bool on, byte user = 0)
        {
            return Create(ANALOG_VALUE_START_STOP, user, new List<byte>() { Convert.ToByte(on) }, ACKNOWLEDGE);
        }

        /// <summary>
        /// Starts or stops the test of a zone. The panel acknowledges a stop, and answers a start
        /// with the detectors still in alarm, or with busy or unfinished.
        /// </summary>
        public static SendValue DetectorTest(int zone, bool on, byte user = 0)
        {
            return Create(ZONE_DETECTOR_TEST, user, new List<byte>() { (byte)zone, Convert.ToByte(on) }, ACKNOWLEDGE,
                (byte)BucketBrigade.READ_DC75_ZONE_DETECTORS_FOR_LEDS_CHANGED, (byte)BucketBrigade.READ_DC50_GROUPS_ZONE_3_ENABLE_SMOKE_CONTROL,
                (byte)BucketBrigade.READ_DC70_GROUPS_TIME_GENERAL_3_DAY_IN_WEEK);
        }

        public static SendValue AskDetectorRange(int zone, byte user = 0)
        {
            return Create(ASK_DETECTOR_RANGE, user, new List<byte>() { (byte)zone }, DETECTOR_RANGE);
        }

        public static SendValue AskDetectorType(int zone, int address, byte user = 0)
        {
            return Create(ASK_DETECTOR_TYPE, user, Address(address, zone), DETECTOR_TYPE);
        }

        /// <summary>
        /// The reply echoes address, zone, page and word, then the value and its bit 7. A device
        /// that is not there is answered with its type (0x47), as WindowDrift reads it.
        /// </summary>
        public static SendValue AskDeviceNvmData(int detector, int zone, byte page, byte word, byte user = 0)
        {
            List<byte> body = Address(detector, zone);
            body.Add(page);
            body.Add(word);
            return Create(ASK_DEVICE_NVM_DATA, user, body, DEVICE_NVM_DATA, DETECTOR_TYPE);
        }

        /// <summary>
        /// One byte per flag after the address (TestControlData holds four).
        /// </summary>
        public static SendValue DriverTest(int zone, int address, List<int> flags, byte user = 0)
        {
            List<byte> body = Address(address, zone);
            foreach (int flag in flags)
                body.Add((byte)flag);
            return Create(DRIVER_TEST, user, body, ACKNOWLEDGE);
        }

        /// <summary>
        /// Masks: one byte per seven detectors (UserControlAnalog).
        /// </summary>
        public static SendValue ChangeState(int zone, ChangeStateAction action, List<int> masks, byte user)
        {
            List<byte> body = new List<byte>() { (byte)zone, (byte)action };
            foreach (int mask in masks)
                body.Add((byte)mask);
            return Create(IN_OUT_STATE, user, body, ACKNOWLEDGE);
        }

        /// <summary>
        /// Returns the bare frame (WindowLogbook). Dates as year from 2000, month, day; the
        /// largest number of entries low byte first.
        /// </summary>
        public static List<byte> AskLogbook(bool filter, DateTime start, DateTime stop, int max, byte user)
        {
            List<byte> body = new List<byte>() { Convert.ToByte(filter),
                (byte)(start.Year - 2000), (byte)start.Month, (byte)start.Day,
                (byte)(stop.Year - 2000), (byte)stop.Month, (byte)stop.Day };
            body.AddRange(Utils.SplitValueInverse(max));
            return Packets.CreateIoPacket((byte)IoGroup.PcConfig, (byte)IoCode.Normal, 0, ASK_LOGBOOK, user, body);
        }

        private static List<byte> Address(int address, int zone)
        {
            List<byte> body = Utils.SplitValueInverse(address);
            body.Add((byte)zone);
            return body;
        }

        // Destination is the panel (IoCode.Normal, 003 CentralID 0) and source 0, as WindowLogbook
        // addresses its acknowledge.
        private static SendValue Create(byte code, byte user, List<byte> body, params byte[] replyCodes)
        {
            return new SendValue(Packets.CreateIoPacket((byte)IoGroup.PcConfig, (byte)IoCode.Normal, 0, code, user, body), new List<byte>(replyCodes));
        }
    }
}
