/*
 * Seeds default values into inherited SoteriaNVM entries at construction; unlike the Io, Io2 and
 * Mcp variants, it does not assign LiveStatus.
 */
using System;

namespace MisaVia.Detector.NVM
{
  [Serializable]
  public class DeviceNVM : SoteriaNVM
  {
    // Constructors
    public DeviceNVM()
    {
      this.GetValue(0, 0x0a).SetDefault(3);

      this.GetValue(1, 1).SetDefault(0);
      this.GetValue(1, 2).SetDefault(2);

      for (int va = 0; va < SoteriaNVM.PAGE_SIZE; va++)
      {
        this.GetValue(2, va).SetDefault(0);
        this.GetValue(3, va).SetDefault(0);
      }
    }
  }
}
