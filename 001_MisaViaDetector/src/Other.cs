namespace MisaVia.Detector
{
  using System;

  /// <summary>
  /// A code no known type has; GetDetectorType returns it so the scanned code is kept.
  /// </summary>
  [Serializable]
  public class Other : DetectorType
  {
    private readonly int mCode;

    public Other(int code)
    {
      this.mCode = code;
    }

    public override int TypeCode
    {
      get
      {
        return this.mCode;
      }
    }

    public override DetectorTypeIcon Image
    {
      get
      {
        return DetectorTypeIcon.UNK;
      }
    }

    protected override string NameIntern
    {
      get
      {
        return string.Format(Localise("Inconnu (0x{0:X4})", "Unknown (0x{0:X4})", "Onbekend (0x{0:X4})"), this.mCode);
      }
    }
  }
}
