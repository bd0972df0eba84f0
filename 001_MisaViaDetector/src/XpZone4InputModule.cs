/*
 * Describes the four channel input module type with the PCB icon and translated names; the
 * constructor clears Led and Wireless but, unlike XpZone4IoModule, adds no control modules.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpZone4InputModule : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 11520;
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
        // LCIDs 1036, 1033 and 1043 give French, English and Dutch names; any other LCID throws.
        switch (lCID)
        {
          case 1036:
            {
              return "Encodeur à 4 entrées";
            }
          case 1033:
            {
              return "Four channel input module";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Viervoudige inleesmodule";
      }
    }

    public XpZone4InputModule()
    {
      this.Led = false;
      this.Wireless = false;
    }
  }
}
