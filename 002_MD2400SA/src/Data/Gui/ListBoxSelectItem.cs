/*
 * Wraps any object with a tick state for a check-box list, telling bound views when the tick
 * changes.
 */
using System.ComponentModel;

namespace MD2400SA.Data.Gui
{
    public class ListBoxSelectItem : INotifyPropertyChanged
    {
        // Is the box ticked.
        private bool mSelected;
        public bool Selected
        {
            get
            {
                return this.mSelected;
            }
            set
            {
                // Raises the event only on a real change, so setting the same value again does not
                // refresh the view.
                if (this.mSelected != value)
                {
                    this.mSelected = value;
                    OnPropertyChanged("Selected");
                }
            }
        }

        // Item data in list box.
        public object Item { get; set; }

        // Update GUI.
        public event PropertyChangedEventHandler PropertyChanged;

        public ListBoxSelectItem(object item, bool selected)
        {
            this.Item = item;
            // Set through the property, but no handler can be attached during construction, so no
            // event is seen.
            this.Selected = selected;
        }

        // Update GUI.
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
