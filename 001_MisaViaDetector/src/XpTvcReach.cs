/*
 * Represents the REACH TVC type with its own TypeCode and the DETECTOR icon; its constructor is
 * empty, so unlike XpTvc it does not set IS.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpTvcReach : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 79872;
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
        // The [REACH] TVC name is returned for the three supported LCIDs; other cultures throw.
        switch (lCID)
        {
          case 1036:
            {
              return "[REACH] TVC";
            }
          case 1033:
            {
              return "[REACH] TVC";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "[REACH] TVC";
      }
    }

    public XpTvcReach()
    {
    }
  }
}
