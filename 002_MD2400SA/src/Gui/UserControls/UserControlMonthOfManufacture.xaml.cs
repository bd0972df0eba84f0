/*
 * Shows a list of analog detector items beside a user-built stack of filter controls. Each time a
 * filter changes or is removed, every item's Visible flag is recomputed. CheckFilter combines the
 * filters' results: inside one group index any match passes, and every group present must pass.
 * Label texts are reloaded from the shared PcConfig strings whenever the language changes.
 */
using MisaVia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlMonthOfManufacture.xaml
    /// </summary>
    public partial class UserControlMonthOfManufacture : UserControlLanguage
    {
        public UserControlMonthOfManufacture() : base()
        {
            InitializeComponent();
        }
        public ObservableCollection<Data.Gui.DetectorAnalog>?  Values
        {
            get
            {
                return mValues;
            }

            // Binds the list to the same collection whose Visible flags the filters later set, so
            // filtering shows up in the list.
            set
            {
                lbItems.ItemsSource = value as ObservableCollection<Data.Gui.DetectorAnalog>;
                mValues = value;
            }
        }

        ObservableCollection<Data.Gui.DetectorAnalog>? mValues;

        protected override void LanguageChanged(object sender)
        {  
            lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");
            ttAddFilter.Content = Singleton<PcConfig>.Instance.GetString("add_filter_tt");
            lblNotSupported.Content = Singleton<PcConfig>.Instance.GetString("not_supported_xp");

            lblSeparator.Text = Singleton<PcConfig>.Instance.GetString("separator_zones");
        }

        public void AddFilter()
        {
            UserControlMonthOfManufactureFilter filter = new();
            filter.FilterChanged += UserControlMonthOfManufactureFilter_FilterChanged;
            filter.Remove += UserControlMonthOfManufactureFilter_Remove;
            pnlFilters.Children.Add(filter);
        }

        /// <summary>
        /// Walks mValues, so Values must be set before any filter reports a change.
        /// </summary>
        private void UserControlMonthOfManufactureFilter_FilterChanged(object sender)
        {
            foreach (Data.Gui.DetectorAnalog da in mValues)
                da.Visible = CheckFilter(da);
        }

        private void UserControlMonthOfManufactureFilter_Remove(object sender)
        {
            pnlFilters.Children.Remove(sender as UserControlMonthOfManufactureFilter);
            // Recomputes visibility so items hidden only by the removed filter appear again.
            UserControlMonthOfManufactureFilter_FilterChanged(this);
        }

        public void RefreshFilter()
        {
            foreach (UserControlMonthOfManufactureFilter filter in pnlFilters.Children)
                filter.RefreshFilter();
        }

        public bool CheckFilter(Data.Gui.DetectorAnalog detectorAnalog)
        {
            bool result = true;

            // Taken from the last filter in the panel, and groups at or above it are ignored; with
            // no filters it stays 0 and every item passes.
            int size = 0;

            List<Tuple<int, bool>> filters = new();

            foreach (UserControlMonthOfManufactureFilter filter in pnlFilters.Children)
            {
                size = filter.FilterSize;
                filters.Add(filter.CheckValue(detectorAnalog));
            }

            // Example: results (0,false), (0,true), (1,false) with size 2 give group 0 passing and
            // group 1 failing, so the result is false.
            for (int i = 0; i < size; i++)
            {
                if (filters.Exists(t => t.Item1 == i))
                    result &= filters.Exists(t => t.Item1 == i && t.Item2 == true);
            }

            return result;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFilter();
        }
    }
}
