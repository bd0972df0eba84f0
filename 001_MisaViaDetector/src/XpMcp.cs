/*
 * Represents the manual call point type with the MCP icon and a French, English or Dutch name
 * chosen at read time; IS is set true on construction.
 */
namespace MisaVia.Detector
{
  [System.Serializable]
  public class XpMcp : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        return 147200;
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
        // The LCID is read on every access, so changing the thread culture changes the next name
        // returned; unsupported LCIDs throw.
        switch (lCID)
        {
          case 1036:
            {
              return "Bouton poussoir";
            }
          case 1033:
            {
              return "Manual call point";
            }
        }
        if (lCID != 1043)
        {
          throw new System.NotImplementedException();
        }
        return "Handbrandmelder";
      }
    }

    public XpMcp()
    {
      this.IS = true;
    }
  }
}
