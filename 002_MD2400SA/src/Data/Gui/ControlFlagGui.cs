/*
 * Wraps one ControlFlag for a line editor: index, texts and groups pass straight through to it,
 * and the class adds a check state and a visibility that raise PropertyChanged only when their
 * value really changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace MD2400SA.Data.Gui
{
    /// <summary>
    /// A control flag as shown in a line editor, with its check state and visibility.
    /// </summary>
    public class ControlFlagGui : INotifyPropertyChanged
    {
        private ControlFlag mFlag;
        private bool mSelected;
        private bool mVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        public int      Index { get { return mFlag.Index; } }
        /// <summary>
        /// Read from the flag on every get; no PropertyChanged is raised for these, so a view shows
        /// new text only when it rereads them.
        /// </summary>
        public string   Name { get { return mFlag.Name; } }
        public string   ToolTip { get { return mFlag.ToolTip; } }
        public List<ControlFlagGroup> Groups { get { return mFlag.Groups; } }

        public bool Selected
        {
            get { return mSelected; }
            set
            {
                // An equal value raises nothing, so re-applying the same state to every flag only
                // notifies the rows that changed.
                if (mSelected != value)
                {
                    mSelected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
                }
            }
        }

        /// <summary>
        /// Shown until ParameterSA.SetControlFlags hides the flags the control may not use.
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                if (mVisible != value)
                {
                    mVisible = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Visible)));
                }
            }
        }

        public ControlFlagGui(ControlFlag flag)
        {
            // Sets the fields directly, as no handler can be attached yet; Selected starts false.
            mFlag = flag;
            mVisible = true;
        }
    }
}
