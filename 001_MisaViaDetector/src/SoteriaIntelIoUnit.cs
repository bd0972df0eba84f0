namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;
  using MisaVia.Protocol;

  [Serializable]
  public class SoteriaIntelIoUnit : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x821, the one-channel I/O unit.
        return 0x6821;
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
        return Localise("[SOTERIA] Unité I/O", "[SOTERIA] I/O unit", "[SOTERIA] I/O unit");
      }
    }

    public SoteriaIntelIoUnit()
    {
      // Set up like XpIoUnit; one channel, as 003's defaults for core 0x821.
      this.NVM = new IoNVM();
      this.Module = true;
      this.Led = false;
      this.Wireless = false;
      base.ControlModules.Add(ControlModule.IO_UNIT_5);
      base.ControlModulesV3.Add(ControlModuleV3.IO_UNIT_4);
    }
  }
}
