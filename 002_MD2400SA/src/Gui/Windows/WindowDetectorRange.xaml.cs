using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Lets the user build a list of address ranges per zone. Apply writes every configured
    /// detector inside them into the caller's list as (zone, detector); Cancel leaves it as it was.
    /// </summary>
    public partial class WindowDetectorRange : WindowLanguage
    {
        private List<Tuple<int, int>> mRange;
        private ParameterSA mParameters;
        private int mStopMax;
        /// <summary>
        /// Chosen ranges as (zone, start, stop).
        /// </summary>
        private ObservableCollection<Tuple<int, int, int>> mRanges;

        public WindowDetectorRange(List<Tuple<int, int>> range, ParameterSA parameters, List<int> zones, int stopMax)
            : base(false, false)
        {
            InitializeComponent();
            mRange = range;
            mParameters = parameters;
            mStopMax = stopMax;
            mRanges = new ObservableCollection<Tuple<int, int, int>>();
            lbRanges.ItemsSource = mRanges;

            foreach (int zone in zones)
                cbZone.Items.Add(new ZoneSelection(new List<int>() { zone }, string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("zone"), zone)));
            cbZone.SelectedIndex = 0;

            tbStart.Text = "1";
            tbStop.Text = stopMax.ToString();
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("selection");
            lblZone.Content = Singleton<PcConfig>.Instance.GetString("zone");
            lblRange.Content = Singleton<PcConfig>.Instance.GetString("range");
            btnAdd.Content = Singleton<PcConfig>.Instance.GetString("add_range");
            btnRemove.Content = Singleton<PcConfig>.Instance.GetString("remove_range");
            btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            btnCancel.Content = Singleton<PcConfig>.Instance.GetString("cancel");
            ttStart.Content = string.Format(Singleton<PcConfig>.Instance.GetString("start_range_tt"), 1, mStopMax);
            ttStop.Content = string.Format(Singleton<PcConfig>.Instance.GetString("stop_range_tt"), 1, mStopMax);
            ttRemove.Content = Singleton<PcConfig>.Instance.GetString("remove_detector_range_tt");
        }

        private void tbRange_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool start = ValidationUtilities.ValidateNumber(tbStart.Text, 1, mStopMax);
            bool stop = ValidationUtilities.ValidateNumber(tbStop.Text, 1, mStopMax);
            tbStart.Template = FindResource(start ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            tbStop.Template = FindResource(stop ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            btnAdd.IsEnabled = start && stop;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            int start = int.Parse(tbStart.Text);
            int stop = int.Parse(tbStop.Text);
            // Stored low to high, so a range typed backwards reads the same in the list.
            mRanges.Add(Tuple.Create((cbZone.SelectedItem as ZoneSelection).Zones[0], Math.Min(start, stop), Math.Max(start, stop)));
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lbRanges.SelectedItem != null)
                mRanges.Remove(lbRanges.SelectedItem as Tuple<int, int, int>);
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // As in the windows' own range check, only detectors present in the parameters are
            // taken. Overlapping ranges add each address once; the list is sorted by zone, then
            // address.
            mRange.Clear();
            foreach (Tuple<int, int, int> r in mRanges)
                foreach (int detector in GeneralUtilities.GetRange(r.Item2, r.Item3))
                {
                    Tuple<int, int> t = Tuple.Create(r.Item1, detector);
                    if (mParameters.DetectorExist(r.Item1, detector) != null && !mRange.Contains(t))
                        mRange.Add(t);
                }
            mRange.Sort();
            DialogResult = true;
        }
    }
}
