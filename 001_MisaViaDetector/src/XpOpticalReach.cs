/*
 * Describes the REACH optical detector type with its own TypeCode and the DETECTOR icon; the
 * constructor is empty, so IS is not set as it is in XpOptical.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpOpticalReach : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 78848;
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
        int lCID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        // Each supported LCID returns the translated optical name with a [REACH] prefix; all
        // others throw.
        switch (lCID)
        {
          case 1036:
            {
              return "[REACH] Optique";
            }
          case 1033:
            {
              return "[REACH] Optical";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "[REACH] Optisch";
      }
    }

    public XpOpticalReach()
    {
    }
  }
}
