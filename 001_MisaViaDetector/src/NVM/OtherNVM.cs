/*
 * A SoteriaNVM subclass that adds no defaults of its own, because its constructor is empty.
 */
using System;

namespace MisaVia.Detector.NVM
{
  [Serializable]
  public class OtherNVM : SoteriaNVM
  {
    public OtherNVM()
    {
    }
  }
}
