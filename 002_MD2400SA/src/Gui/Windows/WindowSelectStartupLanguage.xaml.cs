/*
 * A startup dialog that lists the configured languages by name and, when Apply is clicked, returns
 * the chosen one's name in ResultLanguage.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Gui.Windows;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowSelectStartupLanguage.xaml
    /// </summary>
    public partial class WindowSelectStartupLanguage : Window
    {
        public string ResultLanguage { get; set; }

        public WindowSelectStartupLanguage()
        {
            InitializeComponent();
            cbLanguage.ItemsSource = Singleton<PcConfig>.Instance.ConfigLanguages;
            cbLanguage.DisplayMemberPath = "Name";
            cbLanguage.SelectedIndex = 0;
            // This is preset to the first language's name, so ResultLanguage still holds that name
            // if the window is closed without Apply.
            ResultLanguage = Singleton<PcConfig>.Instance.ConfigLanguages[0].Name;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            ResultLanguage = (cbLanguage.SelectedItem as ConfigLanguage).Name;
            Close();
        }
    }
}
