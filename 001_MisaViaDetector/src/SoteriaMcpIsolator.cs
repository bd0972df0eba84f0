/*
 * Describes the Soteria manual call point with isolator as a detector type: its type code, MCP
 * icon and name in three languages. Each instance gets its own McpNVM to hold its NVM settings.
 */
namespace MisaVia.Detector
{
  using System;
  using MisaVia.Detector.NVM;

  [Serializable]
  public class SoteriaMcpIsolator : DetectorType
  {
    public override int TypeCode
    {
      get
      {
        // Soteria prefix on 003 core 0x1F01, the call point of XpMcp's family 0x1F00.
        return 0x7F01;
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
        return Localise("[SOTERIA] Bouton poussoir avec isolateur", "[SOTERIA] Manual call point with isolator", "[SOTERIA] Handbrandmelder met isolator");
      }
    }

    public SoteriaMcpIsolator()
    {
      // A new McpNVM per constructor call, so two detectors of this type each hold their own NVM
      // values.
      this.NVM = new McpNVM();
    }
  }
}
