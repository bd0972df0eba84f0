/*
 * Represents the REACH manual call point type with the MCP icon and culture-specific names; unlike
 * XpMcp and XpMcpCore, its constructor sets nothing.
 */
namespace MisaVia.Detector
{
  using System;

  [Serializable]
  public class XpMcpReach : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 212736;
      }
    }

    public override DetectorTypeIcon Image
    {
      get
      {
        return DetectorTypeIcon.MCP;
      }
    }

    protected override string NameIntern
    {
      get
      {
        int lCID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        // The French (1036), English US (1033) and Dutch (1043) names carry the [REACH] prefix;
        // any other LCID throws.
        switch (lCID)
        {
          case 1036:
            {
              return "[REACH] Bouton poussoir";
            }
          case 1033:
            {
              return "[REACH] Manual call point";
            }
        }
        if (lCID != 1043)
        {
          throw new NotImplementedException();
        }
        return "[REACH] Handbrandmelder";
      }
    }

    public XpMcpReach()
    {
    }
  }
}
