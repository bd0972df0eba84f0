/*
 * A live sensor value type whose ValueKeys holds only optical; each read builds a new list, so
 * callers may change it freely.
 */
using System;
using System.Collections.Generic;

namespace MisaVia.Detector.Sensor
{
  [Serializable]
  public class LiveSensorOptical : LiveSensorValue
  {
    public override List<string> ValueKeys
    {
      get
      {
        return new List<string>() { "optical" };
      }
    }
  }
}
