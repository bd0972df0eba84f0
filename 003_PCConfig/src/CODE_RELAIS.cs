/*
 * Relay message codes, each one byte: 0x01–0x09 are replies and state reports, 0x10–0x21 are
 * acknowledgement, presence and version, 0x30–0x33 are commands, and 0x40–0x41 are programming
 * requests.
 */
namespace PC_Config
{
    public enum CODE_RELAIS : byte
    {
        CODE_REL_ACKN = 0x01,
        CODE_REL_REPEAT = 0x02,
        CODE_REL_OK = 0x05,
        CODE_REL_START_UP = 0x06,
        CODE_REL_RESTARTED = 0x08,
        CODE_REL_FAILURE = 0x09,
        CODE_ACKN_WITH_STATUS = 0x10,
        CODE_ASK_PRESENT = 0x20,
        CODE_VERSION = 0x21,
        CODE_ACTIVATE_RELAIS = 0x30,
        CODE_DEACTIVATE_RELAIS = 0x31,
        CODE_SILENCE = 0x32,
        CODE_RESET = 0x33,
        CODE_PROG_SILENCE = 0x40,
        CODE_SET_REL_STATE = 0x41
    }
}
