/*
 * Holds a relay's number, name, normally-open flag and remark, and compares them field by field.
 * Name and Remark start empty and NormalOpen starts true; the name-only constructor leaves Number
 * at 0.
 */
using System;

namespace PC_Config
{
    public class Relais : IEquatable<Relais>
    {
        public int Number;
        public string Name = string.Empty;
        public bool NormalOpen = true;
        public string Remark = string.Empty;

        public Relais() { }

        public Relais(string name)
        {
            Name = name;
        }

        public Relais(int number, string name)
        {
            Number = number;
            Name = name;
        }

        #region IEquatable<Relais> Members

        /// <summary>
        /// All four fields must match; the string fields compare ordinally and case-sensitively
        /// through !=.
        /// </summary>
        public bool Equals(Relais other)
        {
            bool val = true;

            if (Number != other.Number) { val = false; }
            if (Name != other.Name) { val = false; }
            if (NormalOpen != other.NormalOpen) { val = false; }
            if (Remark != other.Remark) { val = false; }

            return val;
        }

        #endregion
    }
}
