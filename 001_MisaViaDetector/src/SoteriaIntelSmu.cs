namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;

  [Serializable]
  public class SoteriaIntelSmu : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x1121, input-only in the switch-monitor family
        // 0x1100 of XpMiniSwitch.
        return 0x7121;
      }
    }

    public override DetectorTypeIcon Image
    {
      get
      {
        return DetectorTypeIcon.PCB;
      }
    }

    protected override string NameIntern
    {
      get
      {
        return Localise("[SOTERIA] Encodeur", "[SOTERIA] Switch monitor unit", "[SOTERIA] Inleesmodule");
      }
    }

    public SoteriaIntelSmu()
    {
      // Input only, like XpMiniSwitch. 003 gives core 0x1121 the I/O mode (FAULT_LEDS + MODUS 1),
      // the defaults of IoNVM.
      this.NVM = new IoNVM();
    }
  }
}
