/*
 * Holds a zone's number, name, line resistance and net-error flag, and compares them field by
 * field. The numbered constructor replaces every 'é' in the name with 'e'. The parameterless one
 * leaves Name empty and NetError true.
 */
using System;

namespace PC_Config
{
    public class Zone : IEquatable<Zone>
    {
        public int Number;
        public int LineResistance;
        public string Name = string.Empty;
        public bool NetError = true;

        public Zone() { }

        public Zone(int number, string name)
        {
            Number = number;
            // name must not be null, since Replace is called on it.
            Name = name.Replace('é', 'e');
        }

        #region IEquatable<Zone> Members

        public bool Equals(Zone other)
        {
            bool val = true;

            if (Number != other.Number) { val = false; }
            if (Name != other.Name) { val = false; }
            if (NetError != other.NetError) { val = false; }
            if (LineResistance != other.LineResistance) { val = false; }

            return val;
        }

        #endregion
    }
}
