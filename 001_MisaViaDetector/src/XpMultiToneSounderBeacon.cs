/*
 * Describes the multi-tone sounder beacon type with the SOUNDER icon; the constructor marks it as
 * a module in the siren group, without Led, and registers siren control modules.
 */
namespace MisaVia.Detector
{
  using MisaVia.Protocol;

  [System.Serializable]
  public class XpMultiToneSounderBeacon : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 402432;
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
        // One name serves French, English (US) and Dutch; other LCIDs throw
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            return "Multi-tone sounder beacon";
          case 1033:
            return "Multi-tone sounder beacon";
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "Multi-tone sounder beacon";
      }
    }

    /// <summary>
    /// This runs after DetectorType's constructor; the siren entries match XpLoopPowSoundBeacon
    /// exactly, and Wireless keeps the value the base sets.
    /// </summary>
    public XpMultiToneSounderBeacon()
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
