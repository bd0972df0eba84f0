/*
 * Draws a checkbox whose state lives only in which of two XAML elements, checkmark or rectangle,
 * is visible; no state field is kept. Status writes those visibilities and IsChecked reads them
 * back. A mouse press on the border flips between ON and OFF and then raises CheckedChanged, so
 * the THREE look can only be set from code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Three-state checkbox with only toggel function.
    /// </summary>
    public partial class UserControlThreeStateCheckBoxOnlyToggle : UserControl
    {
        public event RoutedEventHandler CheckedChanged;
        /// <summary>
        /// Status
        /// </summary>
        public enum ThreeStateStatus
        {
            ON,
            OFF,
            THREE,
            /// <summary>
            /// NONE is an alias of THREE, so setting either one through Status shows the rectangle.
            /// </summary>
            NONE = THREE
        }
        private bool mEnabled;

        /// <summary>
        /// Is checkbox checked
        /// </summary>
        public bool IsChecked
        {
            get
            {
                // IsVisible is WPF's computed visibility, so this also reads false while the
                // control or a parent is hidden or not yet shown, and false in the THREE state.
                return checkmark.IsVisible;
            }
        }
        /// <summary>
        /// Is checkbox enabled
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                // Only this field and the border colors change; the base UIElement.IsEnabled is
                // hidden, not set, and clicks are blocked by the mEnabled check in
                // Border_PreviewMouseDown.
                mEnabled = value;
                border.Background = new SolidColorBrush(mEnabled ? Colors.Transparent : Colors.LightGray);
                border.BorderBrush = new SolidColorBrush(mEnabled ? Colors.Gray : Colors.DarkGray);
            }
        }
        /// <summary>
        /// Checkbox text
        /// </summary>
        public string Text
        {
            get
            {
                return text.Text;
            }
            set
            {
                text.Text = value;
            }
        }
        /// <summary>
        /// Checkbox tooltip
        /// </summary>
        public string ToolTipText
        {
            set
            {
                ttText.Content = value;
            }
        }
        /// <summary>
        /// Checkbox status
        /// </summary>
        public ThreeStateStatus Status
        {
            set
            {
                switch (value)
                {
                    case ThreeStateStatus.ON:
                        checkmark.Visibility = Visibility.Visible;
                        rectangle.Visibility = Visibility.Hidden;
                        break;
                    case ThreeStateStatus.OFF:
                        checkmark.Visibility = Visibility.Hidden;
                        rectangle.Visibility = Visibility.Hidden;
                        break;
                    case ThreeStateStatus.THREE:
                        checkmark.Visibility = Visibility.Hidden;
                        rectangle.Visibility = Visibility.Visible;
                        break;
                    // Values outside the enum leave both elements unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Constructor of <see cref="UserControlThreeStateCheckBoxOnlyToggle"/>
        /// </summary>
        public UserControlThreeStateCheckBoxOnlyToggle()
        {
            InitializeComponent();
            // The field is set directly, so the border colors keep their XAML values until
            // IsEnabled is first assigned.
            mEnabled = true;
        }

        /// <summary>
        /// Checkbox click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mEnabled)
            {
                // From THREE the checkmark is hidden, so a click goes to ON, never back to THREE.
                if (IsChecked)
                {
                    Status = ThreeStateStatus.OFF;
                }
                else
                {
                    Status = ThreeStateStatus.ON;
                }
                // Raised after the new state is shown, with null event args, so handlers get the
                // new state from IsChecked.
                CheckedChanged?.Invoke(this, null);
            }
        }
    }
}
