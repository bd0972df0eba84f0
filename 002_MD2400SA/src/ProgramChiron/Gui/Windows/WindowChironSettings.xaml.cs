/*
 * Lets the user pick a COM port and stores it in ChironConfig.Comport; the main window's heartbeat
 * opens that port on its next tick while the serial port is closed.
 */
using MisaVia;
using MisaVia.Protocol;
using System.Windows;

namespace MD2400SA.ProgramChiron.Gui.Windows
{
    /// <summary>
    /// Interaktionslogik für WindowChironSettings.xaml
    /// </summary>
    public partial class WindowChironSettings : WindowBaseChiron
    {
        public WindowChironSettings() : base()
        {
            InitializeComponent();
            RefreshComPorts();
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("settings");

            lblComport.Text = Singleton<PcConfig>.Instance.GetString("com_port");
            btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            ttComport.Content = Singleton<PcConfig>.Instance.GetString("com_port_tt");
        }

        private void RefreshComPorts()
        {
            // The port list is read again on every call, so the refresh button picks up ports
            // added since the window opened. The stored port is preselected only when it is set.
            cbComport.ItemsSource = SerialProtocol.GetComPorts();
            if (!string.IsNullOrEmpty(Singleton<ChironConfig>.Instance.Comport))
            {
                cbComport.SelectedItem = Singleton<ChironConfig>.Instance.Comport;
            }
        }

        private void btnRefreshComports_Click(object sender, RoutedEventArgs e)
        {
            RefreshComPorts();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the stored port stays as it is, but the window still closes.
            if (cbComport.SelectedItem != null) Singleton<ChironConfig>.Instance.Comport = cbComport.SelectedItem.ToString();

            Close();
        }
    }
}
