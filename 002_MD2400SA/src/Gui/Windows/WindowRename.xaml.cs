/*
 * Generic rename dialog. The caller supplies the title, the starting text and a validator. Each
 * edit runs the validator, which switches the error template and icon and enables or disables
 * Apply. Apply sets DialogResult to true, and the caller then reads NameValue.
 */
using MisaVia;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowRename : Window
    {
        /// <summary>
        /// Called on every text change without a null check, so the caller must always pass a
        /// validator.
        /// </summary>
        private Func<string, bool> mValidation;

        public string NameValue
        {
            get
            {
                return this.tbName.Text;
            }
        }

        public WindowRename(string title, string initial, Func<string, bool> validation)
        {
            this.InitializeComponent();
            this.mValidation = validation;
            this.Title = title;
            this.tbName.Text = initial;
            // In WPF, MaxLength limits only what the user types. Starting text longer than 28
            // characters set above is not cut.
            this.tbName.MaxLength = 28;
            this.lblName.Content = Singleton<PcConfig>.Instance.GetString("name");
            this.btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            this.ttName.Content = Singleton<PcConfig>.Instance.GetString("name_tt");
            this.ttNameFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The validator alone decides validity; the dialog has no rule of its own.
            bool valid = this.mValidation.Invoke(this.tbName.Text);
            this.tbName.Template = this.FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            this.imgName.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            this.btnApply.IsEnabled = valid;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and marks it accepted.
            this.DialogResult = true;
        }
    }
}
