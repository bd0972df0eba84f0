/*
 * Describes the I/O unit detector type with a fixed TypeCode, the PCB icon and a culture-dependent
 * name, while its constructor sets module flags and one control module in each list.
 */
using MisaVia.Protocol;

namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpIoUnit : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 75776;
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
        int lCID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        // LCIDs 1036, 1033 and 1043 are French (France), English (US) and Dutch (Netherlands), and
        // all three yield the same text; any other culture, such as en-GB at 2057, throws.
        switch (lCID)
        {
          case 1036:
            {
              return "I/O unit";
            }
          case 1033:
            {
              return "I/O unit";
            }
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "I/O unit";
      }
    }

    public XpIoUnit()
    {
      this.Module = true;
      this.Led = false;
      this.Wireless = false;
      base.ControlModules.Add(ControlModule.IO_UNIT_5);
      base.ControlModulesV3.Add(ControlModuleV3.IO_UNIT_4);
    }
  }
}
