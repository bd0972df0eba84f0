namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;

  [Serializable]
  public class SoteriaFlushIsolator : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix 0x6000 on 003 core 0xE01, the only isolator core (MODUS 3 in
        // 003) without a class of its own; a guess, as 003 names no core.
        return 0x6E01;
      }
    }

    public override DetectorTypeIcon Image
    {
      get
      {
        return DetectorTypeIcon.DETECTOR;
      }
    }

    protected override string NameIntern
    {
      get
      {
        return Localise("[SOTERIA] Isolateur encastré", "[SOTERIA] Flush isolator", "[SOTERIA] Inbouw isolator");
      }
    }

    public SoteriaFlushIsolator()
    {
      // Isolator defaults (mode 3), as 003 gives core 0xE01.
      this.NVM = new DeviceNVM();
    }
  }
}
