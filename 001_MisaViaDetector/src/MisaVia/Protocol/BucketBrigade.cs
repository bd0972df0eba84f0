namespace MisaVia.Protocol
{
    /// <summary>
    /// Codes of group 0x55 that the detector test handles. Values from 003 CODE_PC_CONFIG: the
    /// acknowledge, the analog value (0x45), detector test state (0x48), alarm status (0x6B), the
    /// test alarm on/off reports (0x71, 0x72), the detector range (0x4E), the periphery (0x54) and
    /// the technician mode (0x5B). Busy and unfinished have no name in 003: taken as
    /// CODE_BLOCK_DET_TEST and CODE_ABORT.
    /// </summary>
    public enum BucketBrigade : byte
    {
        RX_CONFIGURATION_DEVICE_VERSION_PANEL_SW = 0x01,
        READ_DC70_GROUPS_TIME_GENERAL_3_DAY_IN_WEEK = 0x03,
        READ_DC69_LEDS_CHANGED = 0x45,
        READ_DAYLIGHT_3_ENABLE_DAYLIGHT_COMPENSATION = 0x48,
        READ_MAINTENANCE_DC78_AVERAGE_RANGE_ZONE_1 = 0x4E,
        READ_FIRMWARE_VERSION_CAP_CODE_DATE = 0x54,
        SET_ACTIVATE_CONTROL_TECHNICIAN_MODE = 0x5B,
        READ_DC50_GROUPS_ZONE_3_ENABLE_SMOKE_CONTROL = 0x64,
        READ_DC75_ZONE_DETECTORS_FOR_LEDS_CHANGED = 0x6B,
        READ_DC71_ISOLATORS_CHANGED = 0x71,
        READ_DC72_ISOLATORS_NORMALIZED = 0x72
    }

    // Body offsets per reply. Addresses are low byte, high byte, zone, as every detector request
    // sends them; the rest follow the other windows' readings or are taken in order.

    /// <summary>Acknowledge: the acknowledged code; alarm status 0x6B: zone, then the bitmap.</summary>
    public enum BucketBrigadeGroup85
    {
        OFFSET_SMTD = 0,
        DETECTOR_MULTI_OFFSET = 1
    }

    /// <summary>Analog value 0x45: address, zone, three ASCII digits, sensitivity, LEDs, group, service, test.</summary>
    public enum BucketBrigadeGroup69
    {
        OFFSET_DETECTOR_LOW = 0,
        OFFSET_DETECTOR_HIGH = 1,
        OFFSET_ZONE = 2,
        OFFSET_READ_ANALOG_PURPOSE1_1 = 3,
        OFFSET_SENSITIVITY = 6,
        OFFSET_LEDS = 7,
        OFFSET_CIE_INTERVAL = 8,
        OFFSET_OUT_SERVICE = 9,
        OFFSET_IN_TEST = 10
    }

    /// <summary>
    /// Test alarm on 0x71: address, zone, the analog value in three ASCII digits (as in 0x45), then
    /// the sequence number high and low byte: WindowDetectortest passes them to DetectortestResult
    /// as analog and number, despite the member names.
    /// </summary>
    public enum BucketBrigadeGroup71
    {
        OFFSET_DETECTOR_LOW = 0,
        OFFSET_DETECTOR_HIGH = 1,
        OFFSET_ZONE = 2,
        OFFSET_SEQUENTIAL_NUMBER = 3,
        OFFSET_TIME_HH = 6,
        OFFSET_TIME_MM = 7
    }

    /// <summary>
    /// Test alarm off 0x72 (address, zone), and the zone test state 0x48 read with the same
    /// group: zone, on.
    /// </summary>
    public enum BucketBrigadeGroup72
    {
        OFFSET_EVAC_TIME = 0,
        OFFSET_DAYLIGHT_COMPENSATION = 1,
        OFFSET_DETECTOR_LOW = 0,
        OFFSET_DETECTOR_HIGH = 1,
        OFFSET_ZONE = 2
    }

    public enum BucketBrigadeGroup73
    {
        OFFSET_DETECTOR_LOW = 0,
        OFFSET_DETECTOR_HIGH = 1,
        OFFSET_ZONE = 2
    }

    /// <summary>Detector range 0x4E: start, stop, zone (WindowDrift).</summary>
    public enum BucketBrigadeGroup78
    {
        OFFSET_ZONE = 4
    }

    /// <summary>Periphery 0x54: status of zone 2 (WindowDrift).</summary>
    public enum BucketBrigadeGroup84
    {
        OFFSET_IS_LOOP_2_ACTIVE = 18
    }

    public enum BucketBrigadeGroup91
    {
        OFFSET_TECHNICIAN_MODE = 0
    }

    /// <summary>Detector test request 0x48: zone, on.</summary>
    public enum BucketBrigadeGroup50_58
    {
        OFFSET_ON_OFF_TEST = 1
    }
}
