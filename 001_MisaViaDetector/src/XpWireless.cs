/*
 * Declares an interface type with the DETECTOR icon and one name for all supported cultures; its
 * constructor clears Wireless.
 */
namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpWireless : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 77824;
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
        // Reading the name under a culture outside LCIDs 1036, 1033 and 1043 throws
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            return "XPander interface";
          case 1033:
            return "XPander interface";
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "XPander interface";
      }
    }

    public XpWireless()
    {
      this.Wireless = false;
    }
  }
}
