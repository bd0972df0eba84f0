/*
 * Represents the REACH open area sounder type with the SOUNDER icon and a single prefixed name for
 * the three supported cultures; the constructor marks it as a module.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpOpenAreaSounderReach : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 467968;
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
        // Unsupported LCIDs throw NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "[REACH] Open area sounder";
            }
          case 1033:
            {
              return "[REACH] Open area sounder";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "[REACH] Open area sounder";
      }
    }

    /// <summary>
    /// Registers only one siren per list, SIREN_9 and SIREN_7, where the sounder beacon types add
    /// two each; Led is cleared.
    /// </summary>
    public XpOpenAreaSounderReach()
    {
      base.Module = true;
      base.Led = false;
      base.ControlModules.Add(MisaVia.Protocol.ControlModule.SIREN_9);
      base.ControlModulesV3.Add(MisaVia.Protocol.ControlModuleV3.SIREN_7);
    }
  }
}
