/*
 * A live sensor value type exposing optical then heat, with a new list built on each read of
 * ValueKeys.
 */
using System;
using System.Collections.Generic;

namespace MisaVia.Detector.Sensor
{
  [Serializable]
  public class LiveSensorOpticalHeat : LiveSensorValue
  {
    public override List<string> ValueKeys
    {
      get
      {
        return new List<string>() { "optical", "heat" };
      }
    }
  }
}
