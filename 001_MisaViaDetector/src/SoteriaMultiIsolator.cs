/*
 * Describes one detector type with a fixed type code, a detector icon and a three-language name;
 * its constructor turns on the customer-code check and gives each new instance its own DeviceNVM.
 */
namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;

  [Serializable]
  public class SoteriaMultiIsolator : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x1701, XpMulti's family 0x1700.
        return 0x7701;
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
        // The three texts are French, English and Dutch, in the same order as in the other
        // detector types.
        return Localise("[SOTERIA] Multi-sensor avec isolateur", "[SOTERIA] Multi-sensor with isolator", "[SOTERIA] Multi-sensor met isolator");
      }
    }

    public SoteriaMultiIsolator()
    {
      // 003 checks the customer code for this core.
      this.CustomerCodeCheck = true;
      this.NVM = new DeviceNVM();
    }
  }
}
