/*
 * A numbered group with a control value and an evacuation-delay flag; its name defaults to the
 * localized "group" label plus the number.
 */
using System;
using System.Text;
using MisaVia;

namespace MD2400SA.Data
{
    [Serializable]
    public class Group
    {
        public bool     EvacDelayed { get; set; }
        public int      Control { get; set; }
        public int      Number { get; private set; }
        public string   Name { get; set; }
        /// <summary>
        /// Number 0 shows the bare name; group 3 named Kitchen shows "3 Kitchen".
        /// </summary>
        public string   FullName
        {
            get
            {
                if (Number == 0)
                {
                    return Name;
                }
                else
                {
                    return string.Format("{0} {1}", Number, Name);
                }
            }
        } 

        public Group(int number)
        {
            Number = number;
            Control = 0;
            Name = string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("group"), number);
            EvacDelayed = true;
        }
    }
}
