/*
 * A dialog that asks for a start and a stop number within an inclusive minimum and maximum, and on
 * Apply fills Values from them. Each text box's TextChanged handler validates its own text, swaps
 * the box template and shows or hides its error image. CheckApply then enables Apply only when
 * both error images are hidden. The click handler checks both numbers again before filling Values
 * and closing with DialogResult true.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using MisaVia;
using MD2400SA.Utilities;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowSelectRange.xaml
    /// </summary>
    public partial class WindowSelectRange : WindowLanguage
    {
        private string mTitleLanguageKey;
        private int mMin;
        private int mMax;
        /// <summary>
        /// Only a successful Apply fills this list, so it stays empty when the dialog is closed any
        /// other way.
        /// </summary>
        public List<int> Values { get; private set; }

        public WindowSelectRange(string titleLanguageKey, int minimum, int maximum, int defaultvalue)
            : base(false, false)
        {
            InitializeComponent();
            Values = new List<int>();
            mTitleLanguageKey = titleLanguageKey;
            mMin = minimum;
            mMax = maximum;

            // The handlers are attached before the default text is set. Assigning Text below
            // raises TextChanged, so the default value is validated and Apply gets its state
            // straight away.
            tbStart.TextChanged += tbStart_TextChanged;
            tbStop.TextChanged += tbStop_TextChanged;

            tbStart.Text = defaultvalue.ToString();
            tbStop.Text = defaultvalue.ToString();
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString(mTitleLanguageKey);
            lblRange.Content = Singleton<PcConfig>.Instance.GetString("range");
            btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            // The localized tooltip formats receive mMin and mMax as arguments 0 and 1.
            ttStart.Content = string.Format(Singleton<PcConfig>.Instance.GetString("start_range_tt"), mMin, mMax);
            ttStop.Content = string.Format(Singleton<PcConfig>.Instance.GetString("stop_range_tt"), mMin, mMax);
            ttStartFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
            ttStopFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
        }

        private void CheckApply()
        {
            // The error images serve as the validity flags, so Apply follows whatever the two text
            // handlers last decided.
            btnApply.IsEnabled = imgStart.Visibility == Visibility.Hidden && imgStop.Visibility == Visibility.Hidden;
        }

        private void tbStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            var val = ValidationUtilities.ValidateNumber(tbStart.Text, mMin, mMax);
            tbStart.Template = FindResource(val ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgStart.Visibility = val ? Visibility.Hidden : Visibility.Visible;
            CheckApply();
        }

        private void tbStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            var val = ValidationUtilities.ValidateNumber(tbStop.Text, mMin, mMax);
            tbStop.Template = FindResource(val ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgStop.Visibility = val ? Visibility.Hidden : Visibility.Visible;
            CheckApply();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            int start, stop;
            // The bounds are inclusive; for example, minimum 1 and maximum 10 accept start 3 and
            // stop 7. If any check fails, the click does nothing and the dialog stays open.
            if ((int.TryParse(tbStart.Text, out start) && int.TryParse(tbStop.Text, out stop)) &&
                (start >= mMin && start <= mMax) && (stop >= mMin && stop <= mMax))
            {
                // AddRange appends to Values rather than replacing its contents.
                Values.AddRange(GeneralUtilities.GetRange(start, stop));
                DialogResult = true;
                Close();
            }
        }
    }
}
