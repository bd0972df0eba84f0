/*
 * Describes the mini switch monitor type with the PCB icon and a translated name; the empty
 * constructor leaves every flag as DetectorType sets it.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpMiniSwitch : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 12544;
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
        // Each of the three supported LCIDs returns different wording; a culture such as en-GB
        // (2057) falls through to the throw.
        switch (lCID)
        {
          case 1036:
            {
              return "Encodeur simple";
            }
          case 1033:
            {
              return "Mini switch monitor";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Enkelvoudige inleesmodule";
      }
    }

    public XpMiniSwitch()
    {
    }
  }
}
