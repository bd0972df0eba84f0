namespace PC_Config
{
    /// <summary>
    /// These values go onto the wire as bytes, so renumbering one changes the protocol. The value 6
    /// is not assigned.
    /// </summary>
    public enum PARAM_CODE : byte
    {
        PARAM_CODE_START = 1,
        PARAM_CODE_STOP = 2,
        PARAM_CODE_DRIVERS = 3,
        PARAM_CODE_FAILSAFE = 4,
        PARAM_CODE_NAMES = 5,
        PARAM_CODE_EXTENSIONS = 7,
        PARAM_CODE_SECURITY = 8,
        PARAM_CODE_EVAC = 9,
        PARAM_CODE_ZONE = 10,
        PARAM_CODE_GROUP = 11,
        PARAM_CODE_DET_LVL = 12,
        PARAM_CODE_DETECTOR = 13,
        PARAM_CODE_DOSSIER = 14,
        PARAM_CODE_DOSSIER_CORRUPT = 15,
        PARAM_CODE_NVM = 16,
        PARAM_CODE_ASK_SERVICE_STATUS = 17,
        PARAM_CODE_SERVICE_STATUS = 18,
        PARAM_CODE_SET_SERVICE_STATUS = 19
    }

    /// <summary>
    /// Each group selects which command table, such as CODE_ZONE, CODE_RELAIS or CODE_PC_CONFIG,
    /// gives meaning to a code byte. Groups marked "No packets" have no command codes of their own
    /// here.
    /// </summary>
    public enum CODE_GROUPS : byte
    {
        GENERAL = 0,
        CENTRAL_DEBUG = 1,
        ZONE = 7,
        PRINTER = 9,
        CONTROL_PANEL = 17,       //No packets.
        POWER_SUPPLY_GUARD = 19,
        RELAIS = 20,
        REDUNDACY = 21,
        ESPA = 22,           //No packets.
        TOKEN_RING = 82,       //No packets.
        PC_CONFIG = 85,
        TOKEN_RING_EXT = 86       //No packets.
    }

    /// <summary>
    /// Byte values sent within the CENTRAL_DEBUG group. They must keep their numbers.
    /// </summary>
    public enum CODE_CENTRAL_DEBUG : byte
    {
        CODE_CENTRAL_DEBUG_START = 1,
        CODE_CENTRAL_DEBUG_STOP = 2,
        CODE_CENTRAL_DEBUG_CONTENT = 3
    }


    public enum CODE_GENERAL : byte
    {
        CODE_GEN_TIME = 0x10,               //Tijd
    }

    /// <summary>
    /// Command bytes for the PC_CONFIG group. The codes come in ask and answer pairs, where the
    /// answer is the ask code plus one (for example 0x30 and 0x31, or 0x34 and 0x35). Keep that
    /// pairing when adding codes.
    /// </summary>
    public enum CODE_PC_CONFIG : byte
    {
        CODE_ACKN = 0x01,               //Algemene bevestiging
        CODE_REPEAT = 0x02,               //Algemene bedoeling te herhalen
        CODE_ABORT = 0x03,               //Algemeen afbreken van een ongeldige code
        CODE_STOP = 0x04,               //Algemeen stop (come later)
        CODE_OK = 0x05,               //Algemeen ok
        CODE_ABSENT = 0x06,               //Geeft aan dat het apparaat / signaal afwezig is
        CODE_NOT_LOCAL = 0x07,               // geeft aan dat de instructie naar de verkeerde afdeling is gegaan. Migraat er dit uiteindelijk naar de juiste plaats.
        CODE_SIMULATE_ALARM = 0x09,               //Zone alarm maken of wissen (gereserveerd voor de toekomst, zie concept pagina 20)

        CODE_ASK_DEVICE_NVM_DATA = 0x0A,               //Vraag om de gegevens van het geselecteerde apparaat NVM (zoals 0x13)
        CODE_DEVICE_NVM_DATA = 0x0B,               //Apparaat NVM gegevens en gegevens aanvraag antwoord
        CODE_DEVICE_NVM_DATA_PAGE = 0x0C,               //Apparaat NVM paginagegevens

        CODE_UNLOCK = 0x10,               //Unlock de instellingskaart
        CODE_FACTORY_SETTINGS = 0x11,               //Zet alle parameters op de fabriek (dit is niet de locaties van het logboek).
        CODE_LOG_STOP = 0x12,               //Het afsluiten van het systeem: log 1 gebeurtenis, verzenden 'E_LOGSTOP' in majeure evenementen met 'EXT' bron, dan wacht 10 seconden.

        CODE_UPLOAD = 0x20,               //Upload van de hele set door de MRB naar de pc
        CODE_DOWNLOAD = 0x21,               //Download van de hele set door PC naar MRB (het begin van de stream)
        CODE_DOWNLOAD_INFO = 0x22,               //Download informatie naar MRB (header en zones uploaden)
        CODE_PAR_DATA = 0x23,               //Download de gegevens van de set naar MRB
        CODE_REQUEST_PARAM_DOWNLOAD = 0x24,               //Vraag paneel om alle set informatie
        CODE_ASK_PROG_PERIPH_PAR = 0x25,               //Vraag de Programmeerbare periferie instellingsparameters
        CODE_PROG_PERIF_STATUS = 0x26,               //Hele programmeerbare perifere instelling
        CODE_ASK_ZONE_STATUS = 0x27,
        CODE_DOCU_UPLOAD = 0x28,               //Voer gedeeltelijke dossierinformatie in.
        CODE_DOCU_DOWNLOAD = 0x29,               //Download documenten bestand delen

        CODE_ASK_CENTRAL_ID = 0x30,               //Vraag unieke centrale ID
        CODE_CENTRAL_ID = 0x31,               //Unieke centrale ID

        CODE_ASK_DET_NAME = 0x32,               //Vraag de verificatie van de detector-naam
        CODE_DET_NAME = 0x33,               //Detector naam

        CODE_ASK_ZONE_NAME = 0x34,               //Vraag naam zone
        CODE_ZONE_NAME = 0x35,               //Naam zone

        CODE_ASK_GROUP_NAME = 0x36,               //Vraag naam groep
        CODE_GROUP_NAME = 0x37,               //Naam groep

        CODE_RESET = 0x3F,               //Boord Reset
        CODE_SILENCE = 0x40,               //Board stilte
        CODE_SET_SYSTEM_TIME = 0x41,               //Stel de systeemtijd in.
        CODE_ASK_SYSTEM_TIME = 0x42,               //Vraag systeemtijd
        CODE_SYSTEM_TIME = 0x43,               //Antwoord systeemtijd
        CODE_ASK_AN_VAL = 0x44,               //Vraag Detector analoge waarde
        CODE_AN_VAL = 0x45,               //Detector analoog
        CODE_ASK_DETECTOR_TYPE = 0x46,               //Vraag welk type detectoren op het apparaat met het adres
        CODE_DETECTOR_TYPE = 0x47,               //Detector type
        CODE_ZONE_DET_TEST = 0x48,               //Met dit pakket geeft men een testalarm aan detector van zone (Zone 1 - 4)
        /// <summary>
        /// The old comment refers to 0x4A as the stop, but 0x4A is CODE_IN_OUT_ST here. Check
        /// against the panel before relying on it.
        /// </summary>
        CODE_AN_VAL_START_STOP = 0x49,               //[stuur analoge waarden naar pc totdat 0x4A wordt gestopt]. Stuurt het stopcommando naar de PC
        CODE_IN_OUT_ST = 0x4A,
        CODE_BLOCK_AN_VALUES = 0x4B,
        CODE_PRINTER_CNTRL = 0x4C,               //Printerbesturing
        CODE_ASK_DETECTOR_RANGE = 0x4D,
        CODE_DETECTOR_RANGE = 0x4E,
        CODE_SET_DET_ALARM = 0x4F,
        CODE_SET_LOGB_PERIOD = 0x50,
        CODE_ASK_LOGBOOK = 0x51,
        CODE_LOGBOOK = 0x52,
        CODE_ASK_PERIPH = 0x53,
        CODE_PERIPH = 0x54,
        CODE_ASK_LANGUAGE = 0x55,
        CODE_LANGUAGE = 0x56,
        CODE_SET_LANGUAGE = 0x57,
        CODE_ASK_VERSION = 0x58,
        CODE_VERSION = 0x59,               //Board versie

        CODE_ACT_CONTROL = 0x5A,               //Bestuurder controle
        CODE_TECHNICIAN_CNTRL = 0x5B,               //Technisch bestuur
        CODE_ACT_ACTION = 0x5C,               //Stuurprogramma actie

        CODE_DRIVER_TEST = 0x5D,
        CODE_DRIVER_ASK_STATUS = 0x5E,               //Vraag bestuurder status
        CODE_DRIVER_STATUS = 0x5F,               //Stuurprogramma status

        CODE_ASK_GRP_IN_USE = 0x60,
        CODE_GRP_IN_USE = 0x61,
        CODE_SET_GRP_IN_USE = 0x62,

        CODE_BLOCK_DET_TEST = 0x64,
        CODE_DRIVER_TEST_EVENT = 0x65,
        CODE_START_DRIVER_TEST = 0x66,

        CODE_ASK_PIN_CODE = 0x68,
        CODE_PIN_CODE = 0x69,

        CODE_PARAMETER_CORRUPT = 0x6A,               //Foutieve gegevens / huidige instellingen corrupt.
        CODE_DETECTORS_ALARM_STATUS = 0x6B,               //Algemene detectoren alarm status.
        CODE_DETECTOR_LED = 0x6C,               //Detector LED.
        CODE_ASK_DETECTORS_ALARM_STATUS = 0x6D,               //Detector alarm status vragen.
        CODE_ASK_DETECTORS_PRESENT = 0x6E,               //Vragen welke detectoren aanwezig zijn.
        CODE_DETECTORS_PRESENT = 0x6F,               //Status van gedetecteerde detector.
        CODE_ASK_TECHNICIAN_MODE = 0x70,
        CODE_DETECTOR_TEST_ALARM_ON = 0x71,
        CODE_DETECTOR_TEST_ALARM_OFF = 0x72,

        CODE_ASK_MEM_CHECKSUM = 0x73,
        CODE_MEM_CHECKSUM = 0x74

    }

    /// <summary>
    /// Signature for handlers that receive packet events carrying a COMEventArgs.
    /// </summary>
    public delegate void PacketDelegate(COMEventArgs e);

    /// <summary>
    /// Outcome reported for one packet exchange on the serial link.
    /// </summary>
    public enum PacketEventStatus
    {
        PACKET_ARRIVED,
        CRC_MISMATCH,
        SPLIT_PACKET,
        CORRUPT_PACKET,
        COM_ERROR,
        IDLE,
        WRONG_REPLY,
        NO_REPLY,
        PACKET_SENT
    }

    /// <summary>
    /// Predicate on a Device, for example to filter devices.
    /// </summary>
    public delegate bool DeviceBooleanDelegate(Device device);

    public delegate void DeviceDelegate(Device device);
}
