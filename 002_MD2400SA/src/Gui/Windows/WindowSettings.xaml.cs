/*
 * A settings dialog for the serial port, the application language and the display scaling. The
 * constructor fills each combo box from the available ports, the configured languages and three
 * fixed scaling choices. It preselects the stored port, the current language and the current
 * scaling. Apply saves a changed port to the user settings and stops the serial link, then writes
 * scaling and language to PcConfig and closes.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Properties;
using MisaVia;
using MD2400SA;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowSettings.xaml
    /// </summary>
    public partial class WindowSettings : WindowLanguage
    {
        public WindowSettings()
            : base(false, false)
        {
            InitializeComponent();

            cbComport.ItemsSource = SerialProtocol.GetComPorts();
            // The stored port is selected only when it is non-empty.
            if (!string.IsNullOrEmpty(Properties.Settings.Default["comport"].ToString()))
                cbComport.SelectedItem = Properties.Settings.Default["comport"].ToString();

            cbLanguage.ItemsSource = Singleton<PcConfig>.Instance.ConfigLanguages;
            cbLanguage.DisplayMemberPath = "Name";
            cbLanguage.SelectedItem = Singleton<PcConfig>.Instance.Language;

            cbScaling.DisplayMemberPath = "Name";
            // The scaling percentages 100, 125 and 140 are paired with localized names. Apply
            // writes the chosen Value to PcConfig.Scaling.
            cbScaling.Items.Add(new ControlValue(100, Singleton<PcConfig>.Instance.GetString("default"), false));
            cbScaling.Items.Add(new ControlValue(125, Singleton<PcConfig>.Instance.GetString("medium"), false));
            cbScaling.Items.Add(new ControlValue(140, Singleton<PcConfig>.Instance.GetString("high"), false));
            // A probe item carrying only the current scaling is looked up with IndexOf. When no
            // entry equals it, IndexOf returns -1 and no scaling is selected.
            cbScaling.SelectedIndex = cbScaling.Items.IndexOf(new ControlValue(Singleton<PcConfig>.Instance.Scaling, string.Empty, true));
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("settings");
            lblComport.Content = Singleton<PcConfig>.Instance.GetString("com_port");
            lblLanguage.Content = Singleton<PcConfig>.Instance.GetString("language_application");
            lblScaling.Content = Singleton<PcConfig>.Instance.GetString("scaling");
            btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            ttComport.Content = Singleton<PcConfig>.Instance.GetString("com_port_tt");
            ttLanguage.Content = Singleton<PcConfig>.Instance.GetString("language_tt");
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // The port is saved and the serial link is stopped only when a port is selected and it
            // differs from the stored one. Reapplying the same port leaves the connection running.
            if (cbComport.SelectedItem != null && !Properties.Settings.Default["comport"].Equals(cbComport.SelectedItem.ToString()))
            {
                Properties.Settings.Default["comport"] = cbComport.SelectedItem.ToString();
                Properties.Settings.Default.Save();
                Singleton<PcConfig>.Instance.Serial.Stop();
            }
            Singleton<PcConfig>.Instance.Scaling = (cbScaling.SelectedItem as ControlValue).Value;
            // Scaling is written before the language is set.
            Singleton<PcConfig>.Instance.SetLanguage(cbLanguage.SelectedItem as ConfigLanguage);
            Close();
        }
    }
}
