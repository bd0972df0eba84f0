/*
 * Abstract base for live sensor values: subclasses supply ValueKeys, and the protected constructor
 * allows only derived instances.
 */
namespace MisaVia.Detector.Sensor
{
  using System;
  using System.Collections.Generic;

  [Serializable]
  public abstract class LiveSensorValue
  {
    public abstract List<string> ValueKeys
    {
      get;
    }

    protected LiveSensorValue()
    {
    }
  }
}
