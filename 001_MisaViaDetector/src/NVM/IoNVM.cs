/*
 * Seeds SoteriaNVM defaults at construction and forces LiveStatus to false; it is the same as
 * Io2NVM without the default at GetValue(4, 1).
 */
using System;

namespace MisaVia.Detector.NVM
{
  [Serializable]
  public class IoNVM : SoteriaNVM
  {
    // Constructors
    public IoNVM()
    {
      this.LiveStatus = false;

      this.GetValue(0, 0x0a).SetDefault(65);

      this.GetValue(1, 1).SetDefault(0);
      this.GetValue(1, 2).SetDefault(2);

      // Gives a default of 0 to each index below PAGE_SIZE under first arguments 2 and 3; a
      // PAGE_SIZE of 0 skips the loop.
      for (int va = 0; va < SoteriaNVM.PAGE_SIZE; va++)
      {
        this.GetValue(2, va).SetDefault(0);
        this.GetValue(3, va).SetDefault(0);
      }

      this.GetValue(4, 0).SetDefault(20);
      this.GetValue(4, 14).SetDefault(3);

    }
  }
}
