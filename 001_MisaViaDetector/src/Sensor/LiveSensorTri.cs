/*
 * A live sensor value type listing four keys in order: optical, heat, co, co_life_safety; each
 * read returns a new list.
 */
using System;
using System.Collections.Generic;

namespace MisaVia.Detector.Sensor
{
  [Serializable]
  public class LiveSensorTri : LiveSensorValue
  {
    public override List<string> ValueKeys
    {
      get
      {
        return new List<string>() { "optical", "heat", "co", "co_life_safety" };
      }
    }
  }
}
