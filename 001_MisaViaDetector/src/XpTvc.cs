/*
 * Represents the TVC detector type with the DETECTOR icon and the same name in every supported
 * culture; the constructor sets IS true.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpTvc : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 14336;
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
        // Even though the text is identical, LCIDs other than 1036, 1033 and 1043 throw
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "TVC";
            }
          case 1033:
            {
              return "TVC";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "TVC";
      }
    }

    public XpTvc()
    {
      this.IS = true;
    }
  }
}
