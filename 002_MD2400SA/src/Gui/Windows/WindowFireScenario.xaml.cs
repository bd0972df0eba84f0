using MisaVia;
using MD2400SA.Data;
using MD2400SA.Gui.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Lists the fire scenarios of the parameters (detectors and the control lines they start),
    /// narrowed by fire scenario filters. Scenarios are derived from the parameters, so they are
    /// edited there: a double click on a detector or line closes this window and opens the
    /// parameters window on it through the home screen.
    /// </summary>
    public partial class WindowFireScenario : WindowLanguage
    {
        private UserControlHome mHome;

        public WindowFireScenario(UserControlHome home) : base(false, false)
        {
            InitializeComponent();
            mHome = home;
            AddFilter();
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("fire_scenario");
            lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            ttAddFilter.Content = Singleton<PcConfig>.Instance.GetString("add_filter_tt");
        }

        private void AddFilter()
        {
            UserControlFireScenarioFilter filter = new UserControlFireScenarioFilter();
            filter.FilterChanged += Filter_FilterChanged;
            filter.Remove += Filter_Remove;
            pnlFilters.Children.Add(filter);
            // Start selects "none", which fills the values and raises FilterChanged.
            filter.Start();
        }

        private void Filter_FilterChanged(object sender)
        {
            lbScenarios.ItemsSource = Singleton<PcConfig>.Instance.Parameters.FireScenarios.Where(CheckFilter).ToList();
        }

        private void Filter_Remove(object sender)
        {
            pnlFilters.Children.Remove(sender as UserControlFireScenarioFilter);
            Filter_FilterChanged(this);
        }

        /// <summary>
        /// Same rule as the analog view: filters of different kinds must all match, filters of
        /// the same kind need one match.
        /// </summary>
        private bool CheckFilter(FireScenario scenario)
        {
            bool result = true;
            List<Tuple<int, bool>> list = new List<Tuple<int, bool>>();
            int size = 0;

            foreach (UserControlFireScenarioFilter filter in pnlFilters.Children)
            {
                size = filter.FilterSize;
                list.Add(filter.CheckValue(scenario));
            }
            for (int i = 0; i < size; i++)
            {
                if (list.Exists(t => t.Item1 == i))
                    result &= list.Exists(t => t.Item1 == i && t.Item2);
            }
            return result;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFilter();
        }

        private void Item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                object item = (sender as FrameworkElement).DataContext;
                Close();
                mHome.LoadComponent(item);
            }
        }
    }
}
