using System.Windows;

namespace MD2400SA.Data
{
    /// <summary>
    /// Definition of a language
    /// </summary>
    public class ConfigLanguage
    {
        /// <summary>
        /// Culture of the language
        /// </summary>
        public int Culture { get; private set; }

        /// <summary>
        /// Name of the language
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Flag of the country, relativ path
        /// </summary>
        public string Flag { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="culture">Culture</param>
        /// <param name="name">Name</param>
        /// <param name="flag">Relativ pathm from WPF ressource to flag</param>
        public ConfigLanguage(int culture, string name, string flag)
        {
            // The culture is kept as an integer identifier, not a CultureInfo, and Flag stays a
            // relative resource path resolved by the caller.
            Culture = culture;
            Name = name;
            Flag = flag;
        }
    }
}
