namespace MD2400SA.Data
{
    /// <summary>
    /// POCO for errors and warnings out of the CSV interface
    /// </summary>
    public class CsvErrorWarning
    {
        /// <summary>
        /// Error is true, warning otherwise
        /// </summary>
        public bool Error { get; private set; }

        /// <summary>
        /// The string value of the error or warning
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="val">Error or warning text</param>
        /// <param name="error">true if it is an error, false by default</param>
        public CsvErrorWarning(string val, bool error = true)
        {
            // The default of true means an entry counts as an error unless the caller explicitly
            // passes false for a warning.
            Error = error;
            Value = val;
        }
    }
}
