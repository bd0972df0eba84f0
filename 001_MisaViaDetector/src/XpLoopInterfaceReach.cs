/*
 * Declares a loop interface module type shown with the PCB icon; its name is the same text in all
 * three supported cultures, and Wireless is cleared on construction.
 */
namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpLoopInterfaceReach : DetectorType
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
        return DetectorTypeIcon.PCB;
      }
    }

    protected override string NameIntern
    {
      get
      {
        int lCID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        // Only LCIDs 1036, 1033 and 1043 return a name; a thread on any other culture, en-GB for
        // instance, gets NotImplementedException.
        switch (lCID)
        {
          case 1036:
            return "[REACH] Loop interface module";
          case 1033:
            return "[REACH] Loop interface module";
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "[REACH] Loop interface module";
      }
    }

    public XpLoopInterfaceReach()
    {
      this.Wireless = false;
    }
  }
}
