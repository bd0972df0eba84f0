using System;

namespace MD2400SA.Data
{
    /// <summary>
    /// Control name data for the picture panel
    /// </summary>
    [Serializable]
    public class ControlName
    {
        /// <summary>
        /// Control number
        /// </summary>
        public int Control { get; private set; }

        /// <summary>
        /// Associated name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="control">Control number</param>
        /// <param name="name">Name</param>
        public ControlName(int control, string name)
        {
            // Control is fixed once constructed while Name stays settable, so a name can be edited
            // without changing which control it belongs to.
            Control = control;
            Name = name;
        }
    }
}
