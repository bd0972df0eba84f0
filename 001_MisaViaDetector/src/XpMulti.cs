/*
 * Declares the multi-sensor detector type with the DETECTOR icon; its name is identical in all
 * supported cultures, and the constructor changes no flags.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpMulti : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 14080;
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
        // Every branch returns the same text, but an LCID outside 1036, 1033 and 1043 still throws
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "Multi-sensor";
            }
          case 1033:
            {
              return "Multi-sensor";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Multi-sensor";
      }
    }

    public XpMulti()
    {
    }
  }
}
