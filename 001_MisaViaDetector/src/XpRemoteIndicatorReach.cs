/*
 * Represents the REACH remote indicator type with the PCB icon and one name for all supported
 * cultures; its constructor registers relay control modules only.
 */
using MisaVia.Protocol;

namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpRemoteIndicatorReach : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 206848;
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
        // LCIDs 1036, 1033 and 1043 return the same prefixed text; others throw
        // NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "[REACH] Remote indicator";
            }
          case 1033:
            {
              return "[REACH] Remote indicator";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "[REACH] Remote indicator";
      }
    }

    /// <summary>
    /// Adds the same relay members as XpOutputUnit but leaves Module and Led at their base values.
    /// </summary>
    public XpRemoteIndicatorReach()
    {
      base.ControlModules.Add(ControlModule.RELAY_4);
      base.ControlModulesV3.Add(ControlModuleV3.RELAY_3);
    }
  }
}
