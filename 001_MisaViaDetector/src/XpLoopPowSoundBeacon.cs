/*
 * Describes the loop powered sounder beacon type with the SOUNDER icon and a single name for all
 * three supported cultures; its constructor sets SireneGroup and two siren entries per list.
 */
namespace MisaVia.Detector
{
  using MisaVia.Protocol;

  [System.Serializable]
  public class XpLoopPowSoundBeacon : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 336896;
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
        // Cultures other than LCID 1036, 1033 or 1043 throw NotImplementedException.
        switch (lCID)
        {
          case 1036:
            return "Loop powered sounder beacon";
          case 1033:
            return "Loop powered sounder beacon";
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "Loop powered sounder beacon";
      }
    }

    /// <summary>
    /// Adds two members to ControlModules and two to ControlModulesV3, in the same order as
    /// XpMultiToneSounderBeacon and XpSounderControlUnit.
    /// </summary>
    public XpLoopPowSoundBeacon()
    {
      this.Module = true;
      this.Led = false;
      this.SireneGroup = true;
      base.ControlModules.Add(ControlModule.SIREN_9);
      base.ControlModules.Add(ControlModule.SIREN_10);
      base.ControlModulesV3.Add(ControlModuleV3.SIREN_7);
      base.ControlModulesV3.Add(ControlModuleV3.SIREN_8);
    }
  }
}
