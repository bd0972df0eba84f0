namespace MisaVia.Detector
{
  /// <summary>
  /// Icon and test category of a detector type. Other spellings used by the callers are the same
  /// member. MCP is 2, the relay value the detector-test lines compare with; the other numbers
  /// cannot be derived and are simply distinct.
  /// </summary>
  public enum DetectorTypeIcon
  {
    UNK = 0,
    Other = UNK,
    DETECTOR_OTHER = UNK,
    // The icon converter has no DETECTOR case; BEEHIVE gives the detector icon.
    DETECTOR = 1,
    BEEHIVE = DETECTOR,
    Smoke = DETECTOR,
    DETECTOR_SMOKE = DETECTOR,
    MCP = 2,
    DETECTOR_MCP = MCP,
    PCB = 3,
    Module = PCB,
    DETECTOR_MODULE = PCB,
    SOUNDER = 4,
    Sounder = SOUNDER,
    DETECTOR_SOUNDER = SOUNDER,
    INTERFACE = 5,
    BEAM = 6
  }
}
