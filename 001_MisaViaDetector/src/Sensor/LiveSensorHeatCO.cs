/*
 * A live sensor value type exposing the keys co then heat, with a fresh list returned on every
 * read.
 */
using System;
using System.Collections.Generic;

namespace MisaVia.Detector.Sensor
{
  [Serializable]
  public class LiveSensorHeatCO : LiveSensorValue
  {
    public override List<string> ValueKeys
    {
      get
      {
        return new List<string>() { "co", "heat" };
      }
    }
  }
}
