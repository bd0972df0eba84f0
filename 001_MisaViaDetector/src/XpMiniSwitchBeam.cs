/*
 * Describes the beam variant of the mini switch monitor type, with the PCB icon, its own TypeCode
 * and names, and an empty constructor.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpMiniSwitchBeam : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 78080;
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
        // The names follow XpMiniSwitch with a beam suffix; LCIDs other than 1036, 1033 and 1043
        // raise NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "Encodeur simple + Beam";
            }
          case 1033:
            {
              return "Mini switch monitor beam";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Enkelvoudige inleesmodule + beam";
      }
    }

    public XpMiniSwitchBeam()
    {
    }
  }
}
