namespace MisaVia.Protocol
{
    /// <summary>
    /// Body[0] of code 0x5B. The windows spell the same three modes several ways.
    /// </summary>
    public enum TechnicianModeSA : byte
    {
        Off = 0,
        OFF = Off,
        Out = Off,
        INTERN = Off,
        Local = 1,
        LOCAL = Local,
        BASIC = Local,
        Sprinkler = 2,
        ADVANCED = Sprinkler
    }

    /// <summary>
    /// Response: the reply codes of the SendValue are awaited (UserControlAnalog).
    /// </summary>
    public enum PacketType
    {
        Response
    }

    public enum IoGroup : byte
    {
        PcConfig = 0x55
    }

    public enum IoFuncGroup : byte
    {
        BUCKET_BRIGADE = 0x55
    }

    /// <summary>
    /// Normal is the destination of packets to the panel (003 CentralID 0). ExReport is 003's
    /// CODE_LOGBOOK. Clear, the end of the logbook, is not in 003's table: taken as CODE_STOP.
    /// </summary>
    public enum IoCode : byte
    {
        Normal = 0x00,
        Clear = 0x04,
        ExReport = 0x52
    }

    /// <summary>
    /// Status byte of a code 0x54 entry; OK = 1 as WindowDrift reads loop 2. The other values are
    /// taken in order.
    /// </summary>
    public enum AskPeripheryStatus : byte
    {
        NOT_SCANNED = 0,
        OK = 1,
        NOK = 2,
        NotAvailable = 3
    }

    /// <summary>
    /// In the order of WindowSetLanguage's list, whose index is the byte sent.
    /// </summary>
    public enum LanguageCentralSA : byte
    {
        Dutch = 0,
        French = 1,
        English = 2
    }

    // Values in the order of UserControlAnalog's buttons; not derivable.
    public enum ChangeStateAction : byte
    {
        INSERVICE = 0,
        OUTSERVICE = 1,
        INTEST = 2,
        OUTTEST = 3
    }

    /// <summary>
    /// Bit numbers in the LED byte of an analog value reply; bit 0 is "present"
    /// (WindowDetectortest). The order of the others is not derivable.
    /// </summary>
    public enum DetectorLeds
    {
        ABSENT_PROGRAM = 1,
        ISOLATOR_OPEN = 2,
        DRIFT = 3,
        IN_ALARM = 4,
        TEST_ALARM = 5
    }

    /// <summary>
    /// Activation type of a siren line, stored in RelayValues[0]; 0 is no choice yet. The two
    /// spellings come from the two copies of UserControlDriverLineSirene. The values are the
    /// old RelaisValue SirenPuls/SirenContinue, as DriverLine and the print read them.
    /// </summary>
    public enum ControlModuleValue : byte
    {
        Pulso = 5,
        Acionado = Pulso,
        Continuo = 6,
        SirenContinuousOperation = Continuo
    }
}
