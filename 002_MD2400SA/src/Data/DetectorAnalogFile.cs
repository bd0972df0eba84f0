using System;

namespace MD2400SA.Data
{
    /// <summary>
    /// Analog reading of one detector, kept with the parameters for printing.
    /// </summary>
    [Serializable]
    public class DetectorAnalogFile
    {
        public int      Zone { get; private set; }
        public int      Detector { get; private set; }
        public string   Analog { get; private set; }
        /// <summary>
        /// State level of the reading, 0 open to 5 short circuit.
        /// </summary>
        public int      Level { get; private set; }
        public bool     Present { get; private set; }

        public DetectorAnalogFile(int zone, int detector, string analog, int level, bool present)
        {
            Zone = zone;
            Detector = detector;
            Analog = analog;
            Level = level;
            Present = present;
        }
    }
}
