namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;

  [Serializable]
  public class SoteriaOpticalIsolator : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x1401, XpOptical's family 0x1400.
        return 0x7401;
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
        return Localise("[SOTERIA] Optique avec isolateur", "[SOTERIA] Optical with isolator", "[SOTERIA] Optisch met isolator");
      }
    }

    public SoteriaOpticalIsolator()
    {
      // 003 checks the customer code for this core.
      this.CustomerCodeCheck = true;
      this.NVM = new DeviceNVM();
    }
  }
}
