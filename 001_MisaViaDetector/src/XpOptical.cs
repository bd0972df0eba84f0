/*
 * Describes the optical detector type with the DETECTOR icon and a French, English or Dutch name;
 * the constructor sets IS true.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpOptical : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 13312;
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
        // LCID 1036 returns Optique, 1033 Optical and 1043 Optisch; every other culture throws
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "Optique";
            }
          case 1033:
            {
              return "Optical";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Optisch";
      }
    }

    public XpOptical()
    {
      this.IS = true;
    }
  }
}
