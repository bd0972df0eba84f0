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
        // One name for all three cultures; other LCIDs throw NotImplementedException.
        int num = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        switch (num)
        {
          case 1036:
            return "XPander interface";
          case 1033:
            return "XPander interface";
        }
        if (num != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "XPander interface";
      }
    }

    public XpWireless()
    {
      // Wireless is off for this interface entry, which uses the DETECTOR icon rather than PCB.
      this.Wireless = false;
    }
  }
}
