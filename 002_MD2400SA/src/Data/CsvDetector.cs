namespace MD2400SA.Data
{
    /// <summary>
    /// POCO for detector coming from the CSV interface
    /// </summary>
    public class CsvDetector
    {
        /// <summary>
        /// Detector sensor zone
        /// </summary>
        public int Zone { get; private set; }

        /// <summary>
        /// Detector number
        /// </summary>
        public int Detector { get; private set; }

        /// <summary>
        /// Detector owner group
        /// </summary>
        public int Group { get; private set; }

        /// <summary>
        /// Detector name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="zone">Zone of the detector</param>
        /// <param name="detector">Detector number</param>
        /// <param name="name">Name of the detector</param>
        /// <param name="group">Owner group of the detector</param>
        public CsvDetector(int zone, int detector, string name, int group)
        {
            // The constructor takes the name before the group, unlike the property order, so
            // positional arguments must follow this parameter order.
            Zone = zone;
            Detector = detector;
            Group = group;
            Name = name;
        }
    }
}
