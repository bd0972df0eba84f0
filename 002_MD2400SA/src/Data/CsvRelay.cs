namespace MD2400SA.Data
{
    /// <summary>
    /// POCO for relay coming from the CSV interface
    /// </summary>
    public class CsvRelay
    {
        /// <summary>
        /// Relay number
        /// </summary>
        public int Relay { get; private set; }

        /// <summary>
        /// Name of the relay
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="relay">Number of the relay</param>
        /// <param name="name">Name of the relay</param>
        public CsvRelay(int relay, string name)
        {
            // Relay number and name are fixed at construction, so a change requires creating a new
            // record.
            Relay = relay;
            Name = name;
        }
    }
}
