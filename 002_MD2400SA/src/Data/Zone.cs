using System;
using System.Collections.Generic;
using System.Linq;
using MisaVia;

namespace MD2400SA.Data
{
    /// <summary>
    /// One detector loop of the panel (old PC_Config.Zone with its DeviceNet).
    /// </summary>
    [Serializable]
    public class Zone
    {
        public bool             Sprinkler { get; set; }
        public bool             ZoneFault { get; set; }
        public int              Number { get; private set; }
        public int              Resistance { get; set; }
        /// <summary>
        /// Number of detectors the wizard expects to find on this zone.
        /// </summary>
        public int              WizardDetector { get; set; }
        public string           Name { get; set; }
        public List<Detector>   Detectors { get; private set; }

        public string FullName
        {
            get
            {
                return string.Format("{0} {1}", Number, Name);
            }
        }

        public Zone(int number)
        {
            Number = number;
            Name = string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("zone"), number);
            // The old NetError started on.
            ZoneFault = true;
            Detectors = new List<Detector>();
        }

        /// <summary>
        /// The siren groups in use on this zone, each once; 0 means no siren group.
        /// </summary>
        public List<int> GetSireneGroups()
        {
            return Detectors.Where(d => d.SireneGroupNumber != 0).Select(d => d.SireneGroupNumber).Distinct().ToList();
        }
    }
}
