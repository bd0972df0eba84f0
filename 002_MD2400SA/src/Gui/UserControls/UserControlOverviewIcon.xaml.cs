/*
 * Clickable tile showing an icon, a main text and an optional extra text; pressing any mouse
 * button on it raises Clicked.
 */
using System.Windows;
using System.Windows.Input;

namespace MD2400SA.Gui.UserControls
{
    public partial class UserControlOverviewIcon : System.Windows.Controls.UserControl
    {
        public event System.EventHandler Clicked;

        public string Text { get => tbText.Text; set => tbText.Text = value; }

        public string TextExtra
        {
            get => tbTextExtra.Text;
            set
            {
                // Only an exactly empty string hides the extra text; null leaves it visible.
                tbTextExtra.Visibility = value == string.Empty ? Visibility.Collapsed : Visibility.Visible;
                tbTextExtra.Text = value;
            }
        }

        public System.Windows.Media.ImageSource Source { get => imgIcon.Source; set => imgIcon.Source = value; }

        public UserControlOverviewIcon()
        {
            InitializeComponent();
            PreviewMouseDown += Event_PreviewMouseDown;
            // The extra text starts collapsed until a caller sets a non-empty value.
            TextExtra = string.Empty;
        }

        private void Event_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Clicked?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
