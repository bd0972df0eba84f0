/*
 * Declares the 90° thermal detector type with the DETECTOR icon, a translated name, and an empty
 * constructor that keeps DetectorType's flag values.
 */
namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpThermal90 : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 14592;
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
        // French, English (US) and Dutch each get their own text; other LCIDs throw.
        switch (lCID)
        {
          case 1036:
            return "Thermique 90°";
          case 1033:
            return "Thermical 90°";
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "Thermisch 90°";
      }
    }

    public XpThermal90()
    {
    }
  }
}
