/*
 * Represents the CORE variant of the manual call point type, with its own TypeCode, the MCP icon,
 * prefixed translated names, and IS set on construction.
 */
namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpMcpCore : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 81664;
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
        // 1036 gives French, 1033 English and 1043 Dutch, each with the [CORE] prefix; other LCIDs
        // throw NotImplementedException.
        switch (lCID)
        {
          case 1036:
            {
              return "[CORE] Bouton poussoir CORE";
            }
          case 1033:
            {
              return "[CORE] Manual call point CORE";
            }
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "[CORE] Handbrandmelder";
      }
    }

    public XpMcpCore()
    {
      this.IS = true;
    }
  }
}
