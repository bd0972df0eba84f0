/*
 * Describes the four channel I/O module type with the PCB icon and translated names; the
 * constructor marks it as a module and registers one relay entry per list.
 */
using MisaVia.Protocol;

namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpZone4IoModule : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 77056;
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
        // French, English (US) and Dutch each have separate wording; unsupported LCIDs throw
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "Module I/O à 4 entrées/sorties";
            }
          case 1033:
            {
              return "Four channel I/O module";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "Viervoudige I/O module";
      }
    }

    /// <summary>
    /// This runs after DetectorType's constructor, so these values replace the base ones before the
    /// relay entries are added.
    /// </summary>
    public XpZone4IoModule()
    {
      this.Module = true;
      this.Led = false;
      this.Wireless = false;
      base.ControlModules.Add(ControlModule.RELAY_7);
      base.ControlModulesV3.Add(ControlModuleV3.RELAY_9);
    }
  }
}
