namespace MisaVia.Detector
{
  using System;
  using MisaVia.Protocol;

  [Serializable]
  public class S90Sounder : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // 003 sounder core 0x400; S90 adds no protocol prefix (a guess: 003 lists it only with XP).
        return 0x0400;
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
        return Localise("[S90] Sirène", "[S90] Sounder", "[S90] Sirene");
      }
    }

    public S90Sounder()
    {
      // A loop sounder, set up like XpLoopPowSoundBeacon without wireless (S90 has none).
      this.Module = true;
      this.Led = false;
      this.Wireless = false;
      this.SireneGroup = true;
      base.ControlModules.Add(ControlModule.SIREN_9);
      base.ControlModules.Add(ControlModule.SIREN_10);
      base.ControlModulesV3.Add(ControlModuleV3.SIREN_7);
      base.ControlModulesV3.Add(ControlModuleV3.SIREN_8);
    }
  }
}
