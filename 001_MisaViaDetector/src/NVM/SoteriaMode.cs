/*
 * A serializable holder that pairs an integer Value with an Enable flag and a Name.
 */
namespace MisaVia.Detector.NVM
{
  using System;

  [Serializable]
  public class SoteriaMode
  {
    // Properties
    public int Value { get; set; }
    public bool Enable { get; set; }
    public string Name { get; set; }

    // Constructors
    public SoteriaMode()
    {
    }

    /// <summary>
    /// Name becomes the empty string here, whereas the parameterless constructor leaves it null.
    /// </summary>
    public SoteriaMode(int value, bool enable)
    {
      this.Value = value;
      this.Name = string.Empty;
      this.Enable = enable;
    }
  }
}
