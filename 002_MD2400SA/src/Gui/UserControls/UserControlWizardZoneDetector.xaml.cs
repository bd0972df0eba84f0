/*
 * Wizard page that names two zones and picks a detector count from 0 to 126 for each. It also
 * hosts a UserControlParameterOptions panel built on the wizard's Parameter. Valid edits are
 * written at once into the zones numbered 1 and 2 of mWindow.Parameter. Validity of each name box
 * and of the options panel is reported through SetValidation. NextCallBack refuses to advance
 * until at least one zone has a nonzero count, and LoadControl refreshes the options panel.
 */
using MisaVia;
using MD2400SA.Data;
using System.Windows;
using MD2400SA.Gui.Windows;
using MD2400SA.Utilities;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlWizardZoneDetector.xaml
    /// </summary>
    public partial class UserControlWizardZoneDetector : UserControlWizard
    {
        private UserControlParameterOptions mOptions;

        public UserControlWizardZoneDetector(WindowWizard window) : base(window)
        {
            InitializeComponent();
            this.mOptions = new UserControlParameterOptions(mWindow.Parameter);
            // The default name is the localized word for zone, a space and the number; for
            // example, "Zone" becomes "Zone 1".
            this.tbZone1.Text = string.Concat(PcConfig.Instance.GetString("zone"), " ", 1);
            this.tbZone2.Text = string.Concat(PcConfig.Instance.GetString("zone"), " ", 2);
            this.tbZone1.MaxLength = Constants.ZONE_MAX_LENGTH;
            this.tbZone2.MaxLength = Constants.ZONE_MAX_LENGTH;

            // Adds 127 boxed ints, 0 through 126, so SelectedItem can later be cast back to int.
            for (int i = 0; i <= 126; i++)
            {
                this.cbDetectors1.Items.Add(i);
                this.cbDetectors2.Items.Add(i);
            }

            // The selection is set before the SelectionChanged handlers are attached below, so
            // this default does not overwrite the zones' WizardDetector values.
            this.cbDetectors1.SelectedItem = 0;
            this.cbDetectors2.SelectedItem = 0;

            this.mOptions.CheckValid += MOptions_CheckValid;
            this.cbDetectors1.SelectionChanged += CbDetectors1_SelectionChanged;
            this.cbDetectors2.SelectionChanged += CbDetectors2_SelectionChanged;
            this.pnlContent.Children.Add(mOptions);
        }

        /// <summary>
        /// Allows the next step when either count is above zero; only the pair 0 and 0 shows the
        /// error box and returns false. For example, counts of 0 and 5 return true with no message.
        /// </summary>
        public override bool NextCallBack()
        {
            int nb = (int)(this.cbDetectors1.SelectedItem);
            int nb2 = (int)(this.cbDetectors2.SelectedItem);

            if (nb == 0 && nb2 == 0)
            {
                MessageBox.Show(PcConfig.Instance.GetString("wizard_detector_error"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return nb > 0 || nb2 > 0;
        }

        public override void LoadControl()
        {
            this.mOptions.LoadControls();
        }

        /// <summary>
        /// Refreshes only labels and tooltips; the zone name boxes keep whatever text they hold.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            this.lblZones.Content = PcConfig.Instance.GetString("zones");
            this.lblZone1.Content = string.Concat(PcConfig.Instance.GetString("zone"), " ", 1);
            this.lblZone2.Content = string.Concat(PcConfig.Instance.GetString("zone"), " ", 2);
            this.lblDetectors1.Content = PcConfig.Instance.GetString("count_detectors");
            this.lblDetectors2.Content = PcConfig.Instance.GetString("count_detectors");
            this.ttZone1.Content = PcConfig.Instance.GetString("zone_name_tt");
            this.ttZone2.Content = PcConfig.Instance.GetString("zone_name_tt");
            this.ttInvalid1.Content = PcConfig.Instance.GetString("invalid_value");
            this.ttInvalid2.Content = PcConfig.Instance.GetString("invalid_value");
        }

        /// <summary>
        /// Reports the options panel's validity under that panel as the key, separate from the two
        /// name boxes.
        /// </summary>
        private void MOptions_CheckValid(object sender, bool i)
        {
            this.SetValidation(this.mOptions, i);
        }

        /// <summary>
        /// Swaps the template and shows the error image when the text fails validation. The name is
        /// copied into zone 1 only when valid, so invalid text leaves the previous name in the
        /// parameter. If Zones has no zone numbered 1, Find returns null and the assignment throws.
        /// </summary>
        private void tbZone1_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            bool ok = ValidationUtilities.ValidateText(this.tbZone1.Text);
            this.tbZone1.Template = FindResource(ok ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            this.imgZone1.Visibility = ok ? Visibility.Hidden : Visibility.Visible;
            this.SetValidation(this.tbZone1, ok);

            if (ok)
            {
                mWindow.Parameter.Zones.Find(z => z.Number == 1).Name = this.tbZone1.Text;
            }
        }

        /// <summary>
        /// Same rules as the zone 1 handler, applied to the zone numbered 2.
        /// </summary>
        private void tbZone2_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            bool ok = ValidationUtilities.ValidateText(this.tbZone2.Text);
            this.tbZone2.Template = FindResource(ok ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            this.imgZone2.Visibility = ok ? Visibility.Hidden : Visibility.Visible;
            this.SetValidation(this.tbZone2, ok);

            if (ok)
            {
                mWindow.Parameter.Zones.Find(z => z.Number == 2).Name = this.tbZone2.Text;
            }
        }

        /// <summary>
        /// Stores the chosen count in zone 1's WizardDetector. A zone numbered 1 must exist, or
        /// Find returns null and this throws.
        /// </summary>
        private void CbDetectors1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mWindow.Parameter.Zones.Find(z => z.Number == 1).WizardDetector = (int)(this.cbDetectors1.SelectedItem);
        }

        private void CbDetectors2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mWindow.Parameter.Zones.Find(z => z.Number == 2).WizardDetector = (int)(this.cbDetectors2.SelectedItem);
        }
    }
}
