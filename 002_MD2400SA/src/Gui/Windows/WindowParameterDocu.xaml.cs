/*
 * Shows a filtered preview of a parameter set and prints it as landscape pages. Each filter
 * checkbox keeps a bit index in its Tag. Toggling a checkbox sets or clears that bit in the filter
 * mask and rebuilds the preview from PrintParameters under the new mask. Printing asks
 * PrintParameters for the elements again under the same mask, splits them by summed height into
 * StackPanel pages, and passes the pages to the landscape print routine.
 */
using MisaVia;
using MD2400SA.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowParameterDocu : WindowLanguage
    {
        private ParameterSA mParameter;
        private PrintParameters mPrint;
        /// <summary>
        /// Bit mask handed to GetParameterGuiPrint. Each checkbox's bit is changed in place, so
        /// bits no checkbox owns keep their starting value.
        /// </summary>
        private int mFilter;

        public WindowParameterDocu(ParameterSA parameter)
          : base(false, false)
        {
            InitializeComponent();
            this.mPrint = new PrintParameters(null);
            this.mParameter = parameter;
            // Sets all 16 low bits, and every checkbox below is created checked.
            this.mFilter = ushort.MaxValue;
            this.AddFilterValue(string.Format("{0} 1", Singleton<PcConfig>.Instance.GetString("zone")), (int)PrintFlag.ZONE_1);
            this.AddFilterValue(string.Format("{0} 2", Singleton<PcConfig>.Instance.GetString("zone")), (int)PrintFlag.ZONE_2);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("detector_type"), (int)PrintFlag.DETECTOR_TYPES);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("analog_values"), (int)PrintFlag.ANALOG_VALUE);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("drift"), (int)PrintFlag.DRIFT_VALUE);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("month_of_manufacture"), (int)PrintFlag.MONTH_OF_MANUFACTURE);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("group"), (int)PrintFlag.GROUPS);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("level"), (int)PrintFlag.LEVELS);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("fire_scenario"), (int)PrintFlag.FIRE_SCENARIO);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("control"), (int)PrintFlag.CONTROL);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("options"), (int)PrintFlag.GENERAL);
            this.AddFilterValue(Singleton<PcConfig>.Instance.GetString("docu"), (int)PrintFlag.DOCU);
            // Builds the first preview only after all filters exist, under the full starting mask.
            this.FillParameters();
        }

        protected override void LanguageChanged(object sender)
        {
            this.Title = Singleton<PcConfig>.Instance.GetString("parameter_docu");
            this.btnPrint.Content = Singleton<PcConfig>.Instance.GetString("print");
            this.lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            this.lblParameterDocu.Content = Singleton<PcConfig>.Instance.GetString("parameter_docu");
        }

        /// <summary>
        /// Tag holds the bit index that CheckBox_CheckedChanged reads back. Checkboxes appear in
        /// pnlFilter in the order of the calls.
        /// </summary>
        private void AddFilterValue(string name, int index)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Content = name;
            checkBox.Tag = index;
            checkBox.Width = 150.0;
            checkBox.Margin = new Thickness(0.0, 0.0, 0.0, 10.0);
            // Set before the handlers are attached, so creating a checkbox does not trigger a
            // rebuild.
            checkBox.IsChecked = true;
            checkBox.Checked += new RoutedEventHandler(this.CheckBox_CheckedChanged);
            checkBox.Unchecked += new RoutedEventHandler(this.CheckBox_CheckedChanged);
            this.pnlFilter.Children.Add(checkBox);
        }

        private void FillParameters()
        {
            // Old elements are removed first; without this each toggle would stack a second copy
            // of the preview under the first.
            this.pnlContent.Children.Clear();
            foreach (FrameworkElement frameworkElement in this.mPrint.GetParameterGuiPrint(this.mParameter, this.pnlContent, this.mFilter))
                this.pnlContent.Children.Add(frameworkElement);
        }

        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Both Checked and Unchecked come here. An indeterminate (null) IsChecked counts as
            // false and goes to SetBit the same way as unchecked. The Tag is unboxed back to the
            // int stored by AddFilterValue.
            this.mFilter = Utils.SetBit(this.mFilter, (int) (sender as CheckBox).Tag, (sender as CheckBox).IsChecked.GetValueOrDefault());
            this.FillParameters();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            List<FrameworkElement> docu = new List<FrameworkElement>();
            // Fetched again with a null panel instead of pnlContent, under whatever mask the
            // checkboxes give at click time.
            List<FrameworkElement> parameterGuiPrint = this.mPrint.GetParameterGuiPrint(this.mParameter, null, this.mFilter);
            bool lastPage = false;
            int index = 0;
            double pageHeight = 0.0;
            // Each pass builds one page. If the list is empty, the inner loop adds nothing, index
            // already equals Count, and one empty page is still printed.
            while (!lastPage)
            {
                StackPanel stackPanel = new StackPanel();
                // An element goes on the page only while the running total of Height plus top and
                // bottom margin stays below 550. For example, elements of 100 with margins 5 and 5
                // take 110 each, so four fit (440), since a fifth would reach 550. An element
                // taller than that gets a page to itself.
                while (index < parameterGuiPrint.Count && (stackPanel.Children.Count == 0 || pageHeight + parameterGuiPrint[index].Height + parameterGuiPrint[index].Margin.Top + parameterGuiPrint[index].Margin.Bottom < Constants.PRINT_HEIGHT_LANDSCAPE))
                {
                    pageHeight += parameterGuiPrint[index].Height + parameterGuiPrint[index].Margin.Top + parameterGuiPrint[index].Margin.Bottom;
                    stackPanel.Children.Add(parameterGuiPrint[index++]);
                }
                // The height total starts again for the next page.
                pageHeight = 0.0;
                if (index == parameterGuiPrint.Count)
                    lastPage = true;
                docu.Add(stackPanel);
            }
            // The pages go out in order with the localized title.
            Singleton<PcConfig>.Instance.PrintDocumentLandscape(Singleton<PcConfig>.Instance.GetString("parameter_docu"), docu);
        }
    }
}
