using System.Collections.Generic;
using MisaVia;

namespace MD2400SA.Data.Gui
{
    /// <summary>
    /// An event of a control line: Index is its bit in DriverLine.Flags, Groups the kinds of
    /// control (general or detector) that may use it. Texts are translated on every read.
    /// </summary>
    public class ControlFlag
    {
        private string mNameKey;
        private string mToolTipKey;

        public int                      Index { get; private set; }
        public List<ControlFlagGroup>   Groups { get; private set; }

        public string Name
        {
            get
            {
                return Singleton<PcConfig>.Instance.GetString(mNameKey);
            }
        }

        public string ToolTip
        {
            get
            {
                return Singleton<PcConfig>.Instance.GetString(mToolTipKey);
            }
        }

        public ControlFlag(int index, string nameKey, string toolTipKey, List<ControlFlagGroup> groups)
        {
            Index = index;
            mNameKey = nameKey;
            mToolTipKey = toolTipKey;
            Groups = groups;
        }
    }
}
