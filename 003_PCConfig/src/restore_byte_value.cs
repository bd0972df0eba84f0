/*
 * Restore options; 0x03 is 0x01 | 0x02, which combines both clear actions.
 */
namespace PC_Config
{
    public enum RESTORE_BYTE_VALUE : byte
    {
        CLEAR_GROUP_RESET_BEHAV_DATA = 0x01,
        RESET_CONFIG_DATA = 0x02,
        CLEAR_GROUP_RESET_BEHAV_AND_CONFIG_DATA = 0x03,
        FACTORY_DEFAULTS = 0xFF
    }
}
