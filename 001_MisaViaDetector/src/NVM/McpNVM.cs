/*
 * Seeds fewer SoteriaNVM defaults than the Io variants, with no PAGE_SIZE loop, and sets
 * LiveStatus to false.
 */
using System;

namespace MisaVia.Detector.NVM
{
  [Serializable]
  public class McpNVM : SoteriaNVM
  {
    // Constructors
    public McpNVM()
    {
      this.LiveStatus = false;

      this.GetValue(0, 0x0a).SetDefault(15);

      this.GetValue(1, 1).SetDefault(0);
      this.GetValue(1, 2).SetDefault(2);
    }
  }
}
