namespace MD2400SA.Data.Gui
{
    /// <summary>
    /// A number with its display name, for combo boxes. Two values are equal when their numbers
    /// are, so a probe built from a number finds the listed item.
    /// </summary>
    public class ControlValue
    {
        public int      Value { get; private set; }
        public string   Name { get; private set; }

        /// <summary>
        /// Callers pass true for the "none" entry and for probes; nothing reads it back.
        /// </summary>
        public ControlValue(int value, string name, bool none)
        {
            Value = value;
            Name = name;
        }

        public override bool Equals(object obj)
        {
            return (obj is ControlValue other) && (other.Value == Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
