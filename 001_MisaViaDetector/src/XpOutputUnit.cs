/*
 * Declares the output unit type with the PCB icon; the constructor marks it as a module without
 * Led and registers a relay entry in each control module list.
 */
namespace MisaVia.Detector
{
  using System;
  using MisaVia.Protocol;

  [Serializable]
  public class XpOutputUnit : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 10240;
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
        // Here the Dutch case returns directly and the throw comes last, which gives the same
        // result as the siblings: any LCID other than 1036, 1033 or 1043 throws.
        switch (lCID)
        {
          case 1036:
            return "Output unit";
          case 1033:
            return "Output unit";
        }
        if (lCID == 1043)
        {
          return "Output unit";
        }
        throw new NotImplementedException();
      }
    }

    public XpOutputUnit()
    {
      this.Module = true;
      this.Led = false;
      base.ControlModules.Add(ControlModule.RELAY_4);
      base.ControlModulesV3.Add(ControlModuleV3.RELAY_3);
    }
  }
}
