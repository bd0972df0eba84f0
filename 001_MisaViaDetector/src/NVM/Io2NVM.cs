/*
 * Seeds SoteriaNVM defaults at construction and forces LiveStatus to false; it matches IoNVM
 * except for the extra default of 20 at GetValue(4, 1).
 */
using System;

namespace MisaVia.Detector.NVM
{
  [Serializable]
  public class Io2NVM : SoteriaNVM
  {
    // Constructors
    public Io2NVM()
    {
      this.LiveStatus = false;

      this.GetValue(0, 0x0a).SetDefault(65);

      this.GetValue(1, 1).SetDefault(0);
      this.GetValue(1, 2).SetDefault(2);

      for (int va = 0; va < SoteriaNVM.PAGE_SIZE; va++)
      {
        this.GetValue(2, va).SetDefault(0);
        this.GetValue(3, va).SetDefault(0);
      }

      this.GetValue(4, 0).SetDefault(20);
      this.GetValue(4, 1).SetDefault(20);
      this.GetValue(4, 14).SetDefault(3);

    }
  }
}
