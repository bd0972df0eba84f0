using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// One printed page: the header with the title on top, the page number at the bottom and one
    /// body element in between, cut off at ContentHeight.
    /// </summary>
    public partial class UserControlPrintPage : UserControl
    {
        public string Title { set { ucHeader.Title = value; } }

        public int Number { set { ucFooter.Number = value; } }

        public double ContentHeight
        {
            get { return bdContent.Height; }
            set { bdContent.Height = value; }
        }

        public UserControlPrintPage()
        {
            InitializeComponent();
        }

        public void SetContent(UIElement content)
        {
            bdContent.Child = content;
        }
    }
}
