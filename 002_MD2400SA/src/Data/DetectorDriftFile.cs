using System;

namespace MD2400SA.Data
{
    /// <summary>
    /// Drift reading of one detector, kept with the parameters for printing.
    /// </summary>
    [Serializable]
    public class DetectorDriftFile
    {
        public int      Zone { get; private set; }
        public int      Detector { get; private set; }
        /// <summary>
        /// Drift in percent; -1 when the detector gave no reading.
        /// </summary>
        public double   DriftValue { get; private set; }
        public bool     Drift { get; private set; }
        public bool     Present { get; private set; }

        public DetectorDriftFile(int zone, int detector, double driftValue, bool drift, bool present)
        {
            Zone = zone;
            Detector = detector;
            DriftValue = driftValue;
            Drift = drift;
            Present = present;
        }
    }
}
