using System.Windows.Controls;

namespace MD2400SA.Gui.Pages
{
    /// <summary>
    /// Interaction logic for PageMachineSA44V.xaml
    /// </summary>
    public partial class PageMachineSA44V : Page
    {
        public PageMachineSA44V()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
