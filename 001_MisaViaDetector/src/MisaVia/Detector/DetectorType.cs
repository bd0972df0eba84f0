namespace MisaVia.Detector
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using MisaVia.Detector.NVM;
  using MisaVia.Protocol;

  /// <summary>
  /// A loop device type. TypeCode is (sub-type &lt;&lt; 16) | Apollo code, where the Apollo code is
  /// 003's core ID with its protocol prefix (XP 0x2000, Soteria 0x6000, S90 none). Instances are
  /// cloned and saved with BinaryFormatter, so every field must stay serializable.
  /// </summary>
  [Serializable]
  public abstract class DetectorType
  {
    protected DetectorType()
    {
      this.Wireless = true;
      this.Led = true;
      this.ControlModules = new List<ControlModule>();
      this.ControlModulesV3 = new List<ControlModuleV3>();
    }

    public abstract int TypeCode { get; }

    public abstract DetectorTypeIcon Image { get; }

    /// <summary>Read on every access, so the name follows the current thread culture.</summary>
    protected abstract string NameIntern { get; }

    public string Name
    {
      get
      {
        return this.NameIntern;
      }
    }

    /// <summary>The 16-bit code the panel reports for a scanned device.</summary>
    public int ApolloFullCode
    {
      get
      {
        return this.TypeCode & 0xFFFF;
      }
    }

    /// <summary>The sub-type the panel sends beside the code in a download.</summary>
    public int WeldenixCode
    {
      get
      {
        return this.TypeCode >> 16;
      }
    }

    // Not derivable from the callers. They assume that equal ApolloCodes share one
    // ApolloFullCode, so it is taken to be that code.
    public int ApolloCode
    {
      get
      {
        return this.ApolloFullCode;
      }
    }

    public bool IS { get; protected set; }

    public bool Wireless { get; protected set; }

    public bool Led { get; protected set; }

    public bool Module { get; protected set; }

    public bool SireneGroup { get; protected set; }

    public bool CustomerCodeCheck { get; protected set; }

    public List<ControlModule> ControlModules { get; private set; }

    public List<ControlModuleV3> ControlModulesV3 { get; private set; }

    /// <summary>NVM image of a Soteria device; null for the other protocols.</summary>
    public SoteriaNVM NVM { get; protected set; }

    public bool Soteria
    {
      get
      {
        return this.NVM != null;
      }
    }

    /// <summary>
    /// The modes of the 4-bit mode field, so the list index is the mode; empty without NVM.
    /// </summary>
    public List<SoteriaMode> SoteriaModes
    {
      get
      {
        return this.NVM == null
          ? new List<SoteriaMode>()
          : Enumerable.Range(0, SoteriaNVM.MODES).Select(m => new SoteriaMode(m, true)).ToList();
      }
    }

    /// <summary>
    /// The name for the current culture (1036, 1033 or 1043); others throw, as in the Xp types.
    /// </summary>
    protected static string Localise(string french, string english, string dutch)
    {
      switch (System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
      {
        case 1036:
          return french;
        case 1033:
          return english;
        case 1043:
          return dutch;
      }
      throw new NotImplementedException();
    }
  }
}
