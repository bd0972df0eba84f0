namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;
  using MisaVia.Protocol;

  [Serializable]
  public class SoteriaIntelIoUnitMains : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x861, the two-channel I/O unit.
        return 0x6861;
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
        return Localise("[SOTERIA] Unité I/O secteur", "[SOTERIA] Mains I/O unit", "[SOTERIA] I/O unit net");
      }
    }

    public SoteriaIntelIoUnitMains()
    {
      // Set up like XpIoUnit; two channels, as 003's defaults for core 0x861.
      this.NVM = new Io2NVM();
      this.Module = true;
      this.Led = false;
      this.Wireless = false;
      base.ControlModules.Add(ControlModule.IO_UNIT_5);
      base.ControlModulesV3.Add(ControlModuleV3.IO_UNIT_4);
    }
  }
}
