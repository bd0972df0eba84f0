/*
 * A live sensor value type whose ValueKeys holds the single key heat, built as a new list on each
 * read.
 */
using System;
using System.Collections.Generic;

namespace MisaVia.Detector.Sensor
{
  [Serializable]
  public class LiveSensorHeat : LiveSensorValue
  {
    public override List<string> ValueKeys
    {
      get
      {
        return new List<string>() { "heat" };
      }
    }
  }
}
