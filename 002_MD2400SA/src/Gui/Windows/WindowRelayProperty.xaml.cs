/*
 * Edits the name and fail-safe flag of one relay on a driver line. The constructor loads the
 * stored values for the driver's zone, address and relay. If no value is stored, it falls back to
 * an empty name and an unchecked box. Apply only closes the window, and the caller reads NameRelay
 * and FailSafe afterwards. Apply sets no DialogResult.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowRelayProperty : WindowLanguage
    {
        private int mRelay;

        public bool FailSafe
        {
            get
            {
                // An indeterminate checkbox reads as false.
                return this.cbFailSafe.IsChecked.GetValueOrDefault();
            }
        }

        public string NameRelay
        {
            get
            {
                return this.tbName.Text;
            }
        }

        public WindowRelayProperty(ParameterSA parameter, DriverLine driver, int relay)
      : base(false, false)
        {
            this.InitializeComponent();
            this.mRelay = relay;
            // Looked up by zone, address and relay number. A null result means nothing is stored
            // yet.
            ModuleValue moduleValue = parameter.Docu.GetModuleValue(driver.Zone, driver.Address, relay);
            this.tbName.Text = moduleValue == null ? string.Empty : moduleValue.Name;
            this.cbFailSafe.IsChecked = moduleValue != null && moduleValue.FailSafe;
            // The stored flag is still loaded for relay 4, but its box is disabled so the user
            // cannot change it.
            if (relay != 4)
                return;
            this.cbFailSafe.IsEnabled = false;
        }

        protected override void LanguageChanged(object sender)
        {
            // The relay number fills the placeholder in the localized title.
            this.Title = string.Format(Singleton<PcConfig>.Instance.GetString("relay_x"), this.mRelay);
            this.lblName.Content = Singleton<PcConfig>.Instance.GetString("name");
            this.lblFailSafe.Content = Singleton<PcConfig>.Instance.GetString("failsafe");
            this.btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            this.ttName.Content = Singleton<PcConfig>.Instance.GetString("relay_name_tt");
            this.ttNameFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
            this.ttFailSafe.Content = Singleton<PcConfig>.Instance.GetString("failsafe_tt");
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whenever the check fails, the error template and icon show and Apply is disabled, so
            // the window cannot be applied with a rejected name.
            bool valid = ValidationUtilities.ValidateTextEmpty(this.tbName.Text);
            this.tbName.Template = this.FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            this.imgName.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            this.btnApply.IsEnabled = valid;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
