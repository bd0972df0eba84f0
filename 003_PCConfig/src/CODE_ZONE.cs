/*
 * Zone message codes, one byte each, grouped by range: 0x01–0x03 are general replies, 0x10–0x1C
 * are status and detector queries, 0x30–0x37 are relay, LED, sounder and detector commands,
 * 0x50–0x54 are parameter upload and programming, 0x60–0x62 are reset, silence and test, and
 * 0x70–0x71 are the ASK_ALL_AN_VALUES pair. Several ASK_ codes have their answer one value higher,
 * for example CODE_Z_ASK_DET_TYPE 0x15 and CODE_Z_DET_TYPE 0x16.
 */
namespace PC_Config
{
    public enum CODE_ZONE : byte
    {
        CODE_Z_ACKN = 0x01,
        CODE_Z_REPEAT = 0x02,
        CODE_Z_ABSENT = 0x03,
        CODE_Z_ASK_STATUS = 0x10,
        CODE_Z_OK = 0x11,
        CODE_Z_DET_STATUS = 0x12,
        CODE_Z_STATUS_GEN_FAULT = 0x13,
        CODE_Z_ASK_DET_TYPE = 0x15,
        CODE_Z_DET_TYPE = 0x16,
        CODE_Z_ASK_AN_VALUE = 0x17,
        CODE_Z_AN_VALUE = 0x18,
        CODE_Z_ASK_CONFORM = 0x19,
        CODE_Z_CONFORM = 0x1A,
        CODE_Z_ASK_PRESENT = 0x1B,
        CODE_Z_VERSION = 0x1C,
        CODE_Z_ACTIVATE_RELAIS = 0x30,
        CODE_Z_DEACTIVATE_RELAIS = 0x31,
        CODE_Z_ACTIVATE_LED = 0x32,
        CODE_Z_RESET_DET = 0x33,
        CODE_Z_SYNCHRO_SOUNDER = 0x34,
        CODE_Z_START_REL_BACKUP = 0x35,
        CODE_Z_STOP_REL_BACKUP = 0x36,
        CODE_Z_DETS_BACK_IN_USE = 0x37,
        CODE_Z_UPLOAD_PARS = 0x50,
        CODE_Z_PROG_DET_PARS = 0x51,
        CODE_Z_PROG_LEVEL_PARS = 0x52,
        CODE_Z_PROG_ZONE_PARS = 0x53,
        CODE_Z_PROG_SIL_PARS = 0x54,
        CODE_Z_RESET = 0x60,
        CODE_Z_SILENCE = 0x61,
        CODE_Z_DET_TEST = 0x62,
        CODE_Z_ASK_ALL_AN_VALUES = 0x70,
        CODE_Z_ALL_AN_VALUES = 0x71,
    }
}
