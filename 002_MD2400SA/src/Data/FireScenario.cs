/*
 * A numbered fire scenario holding its driver lines and detectors; the constructor names it with
 * the localized "fire_scenario" text plus the number and starts both lists empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MisaVia;

namespace MD2400SA.Data
{
    [Serializable]
    public class FireScenario
    {
        public string              Name { get; private set; }
        public List<DriverLine>    DriverLines { get; private set; }
        public List<Detector>      Detectors { get; private set; }

        public FireScenario(int number)
        {
            Name = string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("fire_scenario"), number);
            DriverLines = new List<DriverLine>();
            Detectors = new List<Detector>();
        }
    }
}
