namespace MD2400SA.Data
{
    /// <summary>
    /// Behaviour byte of a detector (page 13, byte 8). The known codes are those of the old
    /// DeviceBehaviour; the other spellings the code uses are aliases of equal value.
    /// </summary>
    public enum DetectorBehaviour : byte
    {
        DEFAULT = 0x00,
        NORMAL = DEFAULT,
        // The three EVAC_2_DET codes and SPRINKLER are unknown: they take the free codes 1, 3, 5
        // and the one after SILENCE_BUTTON.
        EVAC_2_DET_GROUP = 0x01,
        EVACUATION = 0x02,
        EVAC_2_DET_CENTRAL_START = 0x03,
        TECHNICAL_MESSAGE = 0x04,
        EVAC_2_DET_CENTRAL_NO_START = 0x05,
        ALARM_GROUP_DEP_OUT_SERVICE = 0x06,
        DEPENDANT = ALARM_GROUP_DEP_OUT_SERVICE,
        GroupDependant = ALARM_GROUP_DEP_OUT_SERVICE,
        VERY_WARNING = 0x07,
        TIME_OUT_SERVICE = VERY_WARNING,
        ServiceTimeOut = VERY_WARNING,
        EVACUATION_DELAYED = 0x08,
        SILENCE_BUTTON = 0x09,
        SPRINKLER = 0x0A,
        // The code of an empty detector slot is unknown; taken as the erased byte.
        NoResponse = 0xFF
    }
}
