/*
 * Shows detector analog drift values in a list next to a panel of filter controls that the user
 * adds. Each filter added through the add button reports changes and removal requests back here.
 * On every change, each value's Visible flag is recomputed by CheckFilter against all filters in
 * the panel. Label and tooltip texts are reloaded from the configuration strings whenever the
 * language changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MisaVia;
using Delegates = MisaVia.Delegates;
using MD2400SA.Data.Gui;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlDrift.xaml
    /// </summary>
    public partial class UserControlDrift : UserControlLanguage
    {
        private ObservableCollection<DetectorAnalog> mValues;
        /// <summary>
        /// Setting binds the list to the collection and keeps it for filtering; filter events
        /// iterate this collection, so it must be set before any filter changes.
        /// </summary>
        public ObservableCollection<DetectorAnalog> Values
        {
            get
            {
                return mValues;
            }
            set
            {
                lbItems.ItemsSource = value;
                mValues = value;
            }
        }

        /// <summary>
        /// Write-only; enables or disables the whole filter panel, including filters already added.
        /// </summary>
        public bool EnableFilter
        {
            set
            {
                pnlFilters.IsEnabled = value;
            }
        }

        public UserControlDrift()
        {
            InitializeComponent();
        }

        protected override void LanguageChanged(object sender)
        {
            lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");
            // The percentage ranges are fixed here and only the level word is localized.
            lblDriftOK.Content = string.Format("{0} (0%-69%)", Singleton<PcConfig>.Instance.GetString("low"));
            lblDriftDanger.Content = string.Format("{0} (70%-99%)", Singleton<PcConfig>.Instance.GetString("medium"));
            lblDrift.Content = string.Format("{0} (100%)", Singleton<PcConfig>.Instance.GetString("high"));
            lblNotSupported.Content = Singleton<PcConfig>.Instance.GetString("not_supported_xp");
            lblSeparator.Text = Singleton<PcConfig>.Instance.GetString("separator_zones");

            ttAddFilter.Content = Singleton<PcConfig>.Instance.GetString("add_filter_tt");
        }

        public void AddFilter()
        {
            var item = new UserControlDriftFilter();
            item.FilterChanged += new Delegates.VoidGeneric(UserControlDriftFilter_FilterChanged);
            item.Remove += new Delegates.VoidGeneric(UserControlDriftFilter_Remove);
            pnlFilters.Children.Add(item);
        }

        /// <summary>
        /// Visibility is not toggled incrementally: each change re-runs every filter on every
        /// value.
        /// </summary>
        private void UserControlDriftFilter_FilterChanged(object sender)
        {
            foreach (var v in mValues)
            {
                v.Visible = CheckFilter(v);
            }
        }

        private void UserControlDriftFilter_Remove(object sender)
        {
            pnlFilters.Children.Remove(sender as UserControlDriftFilter);
            // Re-evaluating after removal lets values hidden only by the removed filter reappear.
            UserControlDriftFilter_FilterChanged(this);
        }

        public void RefreshFilter()
        {
            foreach (var c in pnlFilters.Children)
            {
                (c as UserControlDriftFilter).RefreshFilter();
            }
        }

        /// <summary>
        /// Filters reporting the same index form an OR group, and the groups are combined with AND;
        /// with no filters the loop never runs and the result is true.
        /// </summary>
        public bool CheckFilter(DetectorAnalog detectorAnalog)
        {
            bool check = true;

            int countFilters = 0;
            List<Tuple<int, bool>> results = new List<Tuple<int, bool>>();
            foreach (UserControlDriftFilter c in pnlFilters.Children)
            {
                // The index range comes from the FilterSize of the last filter in the panel.
                countFilters = c.FilterSize;
                results.Add(c.CheckValue(detectorAnalog));
            }

            for (int i = 0; i < countFilters; i++)
            {
                if (results.Exists(t => t.Item1 == i))
                {
                    // Example: results (0,false), (0,true), (1,false) make group 0 pass and group
                    // 1 fail, so the method returns false.
                    check &= results.Exists(t => t.Item1 == i && t.Item2);
                }
            }

            return check;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFilter();
        }

        private void item_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
