using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    public partial class UserControlFooter : UserControl
    {
        /// <summary>
        /// Write-only; each assignment replaces the label's displayed content, and the value cannot
        /// be read back.
        /// </summary>
        public int Number { set { lblNumber.Content = value; } }

        public UserControlFooter()
        {
            // Builds the XAML-defined controls, so lblNumber exists before Number is assigned.
            InitializeComponent();
        }
    }
}
