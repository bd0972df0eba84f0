/*
 * Bundles a label, a border and a user control so these three WPF elements of one panel are passed
 * around together.
 */
using System.Windows.Controls;
namespace MD2400SA.Data.Gui
{
    public class SelectPanel
    {
        public Label Label { get; private set; }
        public Border Border { get; private set; }
        public UserControl Control { get; private set; }
        public SelectPanel(Label lbl, Border border, UserControl control)
        {
            Label = lbl;
            Border = border;
            Control = control;
        }
    }
}
