/*
 * Describes the ionisation detector type with the DETECTOR icon, a name translated per culture,
 * and constructor settings for Wireless and IS.
 */
namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpIonic : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 11264;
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
        // French, English (US) and Dutch locales (LCIDs 1036, 1033, 1043) each get their own
        // wording; any other LCID ends in NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "Detecteur ionique";
            }
          case 1033:
            {
              return "Ionisation detector";
            }
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "Ionisatie detector";
      }
    }

    public XpIonic()
    {
      this.Wireless = false;
      this.IS = true;
    }
  }
}
