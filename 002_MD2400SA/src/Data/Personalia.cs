using System;
using System.Collections.Generic;

namespace MD2400SA.Data
{
    /// <summary>
    /// Contact details of the customer or the installer (old PC_Config.PersonalInfo, without fax).
    /// </summary>
    [Serializable]
    public class Personalia
    {
        public string       AddressLine1 { get; set; }
        public string       AddressLine2 { get; set; }
        public string       Email { get; set; }
        public string       Location { get; set; }
        public string       Phone { get; set; }
        public List<string> Contacts { get; private set; }

        /// <summary>
        /// The two address lines joined by a line break, so the text always holds two lines.
        /// Setting it splits at the first line break; the rest goes to the second line.
        /// </summary>
        public string Address
        {
            get
            {
                return AddressLine1 + Environment.NewLine + AddressLine2;
            }
            set
            {
                string[] lines = value.Split(new[] { Environment.NewLine }, 2, StringSplitOptions.None);
                AddressLine1 = lines[0];
                AddressLine2 = lines.Length > 1 ? lines[1] : string.Empty;
            }
        }

        public Personalia()
        {
            AddressLine1 = string.Empty;
            AddressLine2 = string.Empty;
            Email = string.Empty;
            Location = string.Empty;
            Phone = string.Empty;
            Contacts = new List<string>();
        }
    }
}
