/*
 * Supply-check message codes, one byte each. Values 0x01–0x08 match the relay set, but 0x09 and
 * 0x10 mean something different here.
 */
namespace PC_Config
{
    public enum CODE_SUPPLYCHECK : byte
    {
        CODE_SC_ACKN = 0x01,
        CODE_SC_REPEAT = 0x02,
        CODE_SC_OK = 0x05,
        CODE_SC_START_UP = 0x06,
        CODE_SC_RESTARTED = 0x08,
        CODE_SC_STATUS = 0x09,
        CODE_SC_RESET = 0x10,
        CODE_SC_ASK_VERSION = 0x20,
        CODE_SC_VERSION = 0x21,
        CODE_SC_START_BAT_TEST = 0x30
    }
}
