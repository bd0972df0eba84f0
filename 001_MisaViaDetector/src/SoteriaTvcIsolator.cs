namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;

  [Serializable]
  public class SoteriaTvcIsolator : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x1801, XpTvc's family 0x1800.
        return 0x7801;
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
        return Localise("[SOTERIA] TVC avec isolateur", "[SOTERIA] TVC with isolator", "[SOTERIA] TVC met isolator");
      }
    }

    public SoteriaTvcIsolator()
    {
      // 003 checks the customer code for this core.
      this.CustomerCodeCheck = true;
      this.NVM = new DeviceNVM();
    }
  }
}
