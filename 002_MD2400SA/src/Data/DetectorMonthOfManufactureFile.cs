using System;

namespace MD2400SA.Data
{
    /// <summary>
    /// Month of manufacture of one detector as shown, kept with the parameters for printing.
    /// </summary>
    [Serializable]
    public class DetectorMonthOfManufactureFile
    {
        public int      Zone { get; private set; }
        public int      Detector { get; private set; }
        public string   Value { get; private set; }

        public DetectorMonthOfManufactureFile(int zone, int detector, string value)
        {
            Zone = zone;
            Detector = detector;
            Value = value;
        }
    }
}
