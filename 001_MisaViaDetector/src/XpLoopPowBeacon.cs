/*
 * Describes the loop powered beacon type with the SOUNDER icon; the constructor marks it as a
 * module without Led or Wireless and registers one flashing beacon entry per list.
 */
namespace MisaVia.Detector
{
  using MisaVia.Protocol;

  [System.Serializable]
  public class XpLoopPowBeacon : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 271360;
      }
    }

    public override DetectorTypeIcon Image
    {
      get
      {
        return DetectorTypeIcon.SOUNDER;
      }
    }

    protected override string NameIntern
    {
      get
      {
        int lCID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        switch (lCID)
        {
          case 1036:
            return "Loop powered beacon";
          case 1033:
            return "Loop powered beacon";
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "Loop powered beacon";
      }
    }

    /// <summary>
    /// This runs after DetectorType's constructor, so these values replace the base ones; both Add
    /// calls need the base lists to exist already.
    /// </summary>
    public XpLoopPowBeacon()
    {
      this.Module = true;
      this.Led = false;
      this.Wireless = false;
      base.ControlModules.Add(ControlModule.FLASHING_BEACON_8);
      base.ControlModulesV3.Add(ControlModuleV3.FLASHING_BEACON_6);
    }
  }
}
