/*
 * Represents the zone monitor unit type with the PCB icon and a single name for all supported
 * cultures; the constructor only clears Wireless.
 */
using MisaVia.Protocol;

namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpZoneMonitor : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 12288;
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
        // LCIDs 1036, 1033 and 1043 share one text; any other, en-GB at 2057 for instance, throws.
        switch (lCID)
        {
          case 1036:
            {
              return "Zone monitor unit";
            }
          case 1033:
            {
              return "Zone monitor unit";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Zone monitor unit";
      }
    }

    public XpZoneMonitor()
    {
      this.Wireless = false;
    }
  }
}
