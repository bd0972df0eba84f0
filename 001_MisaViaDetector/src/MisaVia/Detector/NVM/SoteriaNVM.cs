namespace MisaVia.Detector.NVM
{
  using System;

  /// <summary>
  /// NVM image of a Soteria device: PAGES pages of PAGE_SIZE words, cell (page, index) being
  /// 003's memory[page * PAGE_SIZE + index]. The mode is the low nibble of word (0, 10), 003's
  /// MODUS; the high nibble holds other flags.
  /// </summary>
  [Serializable]
  public abstract class SoteriaNVM
  {
    public const int PAGES = 8;
    public const int PAGE_SIZE = 16;
    public const int MODES = 16;
    private const int MODE_PAGE = 0;
    private const int MODE_INDEX = 0x0a;

    private readonly SoteriaNVMValue[] mValues;

    protected SoteriaNVM()
    {
      this.LiveStatus = true;
      this.mValues = new SoteriaNVMValue[PAGES * PAGE_SIZE];
      for (int i = 0; i < this.mValues.Length; i++)
      {
        this.mValues[i] = new SoteriaNVMValue();
      }
    }

    public bool LiveStatus { get; set; }

    public int Mode
    {
      get
      {
        return this.GetValue(MODE_PAGE, MODE_INDEX).Value & 0x0f;
      }
      set
      {
        this.SetValue(MODE_PAGE, MODE_INDEX, value & 0x0f, 0xf0);
      }
    }

    public int ModeDefault
    {
      get
      {
        return this.GetValue(MODE_PAGE, MODE_INDEX).Default & 0x0f;
      }
    }

    public SoteriaNVMValue GetValue(int page, int index)
    {
      return this.mValues[(page * PAGE_SIZE) + index];
    }

    /// <summary>
    /// Sets the bits of a word outside keepMask (0 replaces the whole word).
    /// </summary>
    public void SetValue(int page, int index, int value, int keepMask)
    {
      SoteriaNVMValue cell = this.GetValue(page, index);
      cell.Value = (cell.Value & keepMask) | (value & ~keepMask);
    }
  }

  [Serializable]
  public class SoteriaNVMValue
  {
    public int Value { get; set; }

    public int Default { get; private set; }

    /// <summary>Sets the default and makes it the current value too.</summary>
    public void SetDefault(int value)
    {
      this.Default = value;
      this.Value = value;
    }
  }
}
