/*
 * Describes the sounder controller type with the SOUNDER icon; the constructor sets Module,
 * SireneGroup and Wireless and registers two sirens in each control module list.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpSounderControlUnit : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 9216;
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
        // All three supported LCIDs give the same text; the Dutch case is tested after the switch,
        // and anything else throws NotImplementedException.
        switch (lCID)
        {
          case 1036:
            return "Sounder controller";
          case 1033:
            return "Sounder controller";
        }
        if (lCID == 1043)
        {
          return "Sounder controller";
        }
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Unlike the other siren types, this one also clears Wireless; the Add order matches
    /// XpLoopPowSoundBeacon.
    /// </summary>
    public XpSounderControlUnit()
    {
      this.Module = true;
      this.Led = false;
      this.SireneGroup = true;
      this.Wireless = false;
      base.ControlModules.Add(MisaVia.Protocol.ControlModule.SIREN_9);
      base.ControlModules.Add(MisaVia.Protocol.ControlModule.SIREN_10);
      base.ControlModulesV3.Add(MisaVia.Protocol.ControlModuleV3.SIREN_7);
      base.ControlModulesV3.Add(MisaVia.Protocol.ControlModuleV3.SIREN_8);
    }
  }
}
