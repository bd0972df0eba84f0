namespace MD2400SA.Data
{
    /// <summary>
    /// POCO for Number Name combinations coming from the CSV interface
    /// </summary>
    public class CsvNumberName
    {
        /// <summary>
        /// Current number
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Current name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="number">Number to set</param>
        /// <param name="name">Name to set</param>
        public CsvNumberName(int number, string name)
        {
            // Both values are set once here and never change afterwards, so a parsed CSV entry
            // cannot be altered after import.
            Number = number;
            Name = name;
        }
    }
}
