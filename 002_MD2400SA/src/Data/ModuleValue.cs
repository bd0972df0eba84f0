/*
 * Name and fail-safe flag for one module pointer at a zone and address. Docu identifies an entry
 * by those three values, which is why they are fixed after construction; note that the constructor
 * takes address before zone.
 */
using System;

namespace MD2400SA.Data
{
    [Serializable]
    public class ModuleValue
    {
        public int           Address { get; private set; }
        public int           Zone { get; private set; }
        public int           ModulePointer { get; private set; }
        public string        Name { get; set; }
        public bool          FailSafe { get; set; }

        public ModuleValue(int address, int zone, int modulePointer, string name, bool failsafe)
        {
            Address = address;
            Zone = zone;
            ModulePointer = modulePointer;
            Name = name;
            FailSafe = failsafe;
        }
    }
}
