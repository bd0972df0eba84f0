/*
 * Declares the REACH multi-sensor type with its own TypeCode and the DETECTOR icon; the name
 * carries a [REACH] prefix and the constructor is empty.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpMultiReach : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 79616;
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
        // The same prefixed text is returned for LCIDs 1036, 1033 and 1043; any other current
        // culture throws.
        switch (lCID)
        {
          case 1036:
            {
              return "[REACH] Multi-sensor";
            }
          case 1033:
            {
              return "[REACH] Multi-sensor";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "[REACH] Multi-sensor";
      }
    }

    public XpMultiReach()
    {
    }
  }
}
