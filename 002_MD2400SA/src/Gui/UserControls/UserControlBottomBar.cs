/*
 * A DockPanel used as a bottom bar; construction only sets its fixed height and background colour.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    public class UserControlBottomBar : DockPanel
    {
        public UserControlBottomBar() : base()
        {
            this.Height = 40;
            // Alpha 225 of 255 leaves the background slightly see-through.
            this.Background = new SolidColorBrush(Color.FromArgb(225, 233, 243, 224));
        }
    }
}
