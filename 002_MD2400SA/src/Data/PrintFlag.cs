/*
 * Declares the enumerations for scan states, print sections, detector, group and level column
 * choices, control grouping, analog readings, test sorting and interface language. Several enums
 * define aliases that share a value with another member, so an alias compares equal to its target
 * and the two cannot both be case labels in one switch.
 */
namespace MD2400SA.Data
{
    public enum ScannedStatus
    {
        NOT,
        OK,
        MULTI,
        ABSENT,
        /// <summary>
        /// NORMAL and UNIQUE both equal 1, the same value as OK.
        /// </summary>
        NORMAL = OK,
        UNIQUE = OK
    }
    public enum PrintFlag
    {
        ZONE_1,
        ZONE_2,
        DETECTOR_TYPES,
        ANALOG_VALUE,
        DRIFT_VALUE,
        GROUPS,
        LEVELS,
        FIRE_SCENARIO,
        CONTROL,
        GENERAL,
        DOCU,
        MONTH_OF_MANUFACTURE
    }


    public enum DetectorSelectionFlag
    {
        ADDRESS,
        NAME,
        TYPE,
        MODE,
        BEHAVIOUR,
        GROUP,
        LEVEL,
        CONTROL,
        SCANS,
        LED,
        EVAC,
        GROUP_DEPENDANT,
    }

    public enum GroupSelectionFlag
    {
        NUMBER,
        NAME,
        CONTROL,
        EVAC_DELAYED,
        DETECTOR_COUNT
    }

    public enum LevelSelectionFlag
    {
        NUMBER,
        NAME,
        OPEN,
        REST,
        PRE,
        ALARM1,
        ALARM2,
        SHORTC,
        DETECTOR_COUNT
    }


    public enum ControlFlagGroup
    {
        DETECTOR,
        GENERAL,
        /// <summary>
        /// Driver, DetectorsFlag and Subsystem equal DETECTOR (0), while General, GeneralFlag and
        /// Master equal GENERAL (1).
        /// </summary>
        Driver = DETECTOR,
        DetectorsFlag = DETECTOR,
        Subsystem = DETECTOR,
        General = GENERAL,
        GeneralFlag = GENERAL,
        Master = GENERAL
    }

    public enum AnalogPurpose
    {
        ANALOG_VALUE,
        DETECTORTEST
    }

    public enum PresentValue
    {
        NONE,
        NO,
        YES,
        UNKNOWN = NONE,
        // Separator rows, which are never asked; distinct from NONE.
        NOT_AVAILABLE
    }
    public enum AnalogMarker
    {
        NONE,
        ALARM_OFF,
        ALARM_ON,
        OBSERVATION_DETECTED,
        STILL_ALARM,
        NOT_SUPPORTED,
        /// <summary>
        /// ADD and Original equal NONE (0), and UNKNOWN and NotAvailable equal NOT_SUPPORTED (5).
        /// </summary>
        ADD = NONE,
        Original = NONE,
        UNKNOWN = NOT_SUPPORTED,
        NotAvailable = NOT_SUPPORTED,
    }

    public enum SortDetectorTest
    {
        FOLLOWING_NUMBER,
        ZONE
    }


    public enum LanguagePcConfig
    {
        /// <summary>
        /// The values are Windows locale identifiers, so casting gives the LCID, for example
        /// (int)Dutch is 1043.
        /// </summary>
        English = 1033,
        French = 1036,
        Dutch = 1043
    }
}
