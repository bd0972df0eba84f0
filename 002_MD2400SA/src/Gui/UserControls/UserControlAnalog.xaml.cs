/*
 * Displays a list of detector analog readings, lets the user narrow it with stacked filter
 * controls, and sends change-state requests for the selected detectors. The Purpose setter decides
 * which legend borders are shown and whether the status-change panel stays. Selecting items copies
 * them into mSelection, which the four state buttons read through SetStatus. SetStatus sends one
 * packet per zone that has a selected detector, disables the clicked button and records how many
 * replies it awaits. PacketReceived counts those replies down and, at zero, reruns the selection
 * handler, while a timeout only drops the pending state.
 */
using MisaVia;
using MisaVia.Delegates;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlAnalog.xaml
    /// </summary>
    public partial class UserControlAnalog : UserControlLanguage
    {
        /// <summary>
        /// Set only through Purpose; decides whether double-clicking an item opens the detail
        /// window.
        /// </summary>
        private AnalogPurpose mPurpose;

        /// <summary>
        /// Same collection bound to lbItems; filtering changes each item's Visible flag rather than
        /// removing items.
        /// </summary>
        private ObservableCollection<DetectorAnalog> mValues;
        /// <summary>
        /// Snapshot of the list box selection, refilled on every selection change and read by
        /// SetStatus.
        /// </summary>
        private List<DetectorAnalog> mSelection;

        /// <summary>
        /// Button whose change-state request is still awaiting replies; its Tag holds the count of
        /// replies left. Null when nothing is pending, which makes PacketReceived ignore replies.
        /// </summary>
        private Button mStatusButton;

        /// <summary>
        /// Write-only; the text goes straight to lblScanning.
        /// </summary>
        public string Scanning
        {
            set
            {
                lblScanning.Text = value;
            }
        }


        public AnalogPurpose Purpose
        {
            get { return mPurpose; }
            set
            {
                // Only the two listed purposes change the layout; any other value is stored
                // without touching visibility. Panels are removed from the tree rather than
                // hidden, and nothing here adds them back.
                switch (value)
                {
                    case AnalogPurpose.ANALOG_VALUE:
                        borderObservation.Visibility = Visibility.Visible;
                        // A connection reporting version 1.4 loses the status-change panel even in
                        // analog-value mode.
                        if (Singleton<PcConfig>.Instance.ConnectedVersion == 1.4)
                        {
                            pnlStatusParent.Children.Remove(pnlStatus);
                        }
                        break;
                    case AnalogPurpose.DETECTORTEST:
                        borderDetectorAlarm.Visibility = Visibility.Visible;
                        borderDetectorRest.Visibility = Visibility.Visible;
                        pnlStatusParent.Children.Remove(pnlStatus);
                        break;
                }
                mPurpose = value;
            }
        }

        public ObservableCollection<DetectorAnalog> Values
        {
            get { return mValues; }
            // Replaces both the list box source and the collection used by the filter pass and the
            // detail window; existing filters are not reapplied to the new items here.
            set
            {
                lbItems.ItemsSource = value;
                mValues = value;
            }
        }

        public UserControlAnalog()
        {
            InitializeComponent();
            mSelection = new List<DetectorAnalog>();
            mStatusButton = null;
            // The level legend labels take their colours from Constants, set in code after the
            // XAML is loaded.
            lblLevelShort.Foreground = new SolidColorBrush(Constants.OpenColor);
            lblLevelAlarm.Foreground = new SolidColorBrush(Constants.Alarm1Color);
            lblLevelPreAlarm.Foreground = new SolidColorBrush(Constants.PreAlarmColor);
            lblLevelRest.Foreground = new SolidColorBrush(Constants.RestColor);
        }

        protected override void LanguageChanged(object sender)
        {
            // Every caption and tooltip is reloaded from PcConfig by key, so the control follows a
            // language switch without being rebuilt.
            lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");

            lblStatus.Content = Singleton<PcConfig>.Instance.GetString("change_state");
            btnOutService.Content = Singleton<PcConfig>.Instance.GetString("out_service");
            ttOutService.Content = Singleton<PcConfig>.Instance.GetString("detectors_out_service_tt");
            btnInService.Content = Singleton<PcConfig>.Instance.GetString("in_service");
            ttInService.Content = Singleton<PcConfig>.Instance.GetString("detectors_in_service_tt");
            btnInTest.Content = Singleton<PcConfig>.Instance.GetString("in_test");
            ttInTest.Content = Singleton<PcConfig>.Instance.GetString("detectors_in_test_tt");
            btnOutTest.Content = Singleton<PcConfig>.Instance.GetString("out_test");
            ttOutTest.Content = Singleton<PcConfig>.Instance.GetString("detectors_out_test_tt");

            lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");

            lblLevel.Content = Singleton<PcConfig>.Instance.GetString("level");
            lblLevelShort.Content = Singleton<PcConfig>.Instance.GetString("fault");
            lblLevelAlarm.Content = Singleton<PcConfig>.Instance.GetString("alarm");
            lblLevelPreAlarm.Content = Singleton<PcConfig>.Instance.GetString("prealarm");
            lblLevelRest.Content = Singleton<PcConfig>.Instance.GetString("rest");

            lblObservation.Content = Singleton<PcConfig>.Instance.GetString("observation");


            lblDetectorRest.Content = Singleton<PcConfig>.Instance.GetString("detector_rest");
            lblDetectorAlarm.Content = Singleton<PcConfig>.Instance.GetString("detector_alarm");

            lblOutService.Content = Singleton<PcConfig>.Instance.GetString("out_service");
            lblInTest.Content = Singleton<PcConfig>.Instance.GetString("in_test");
            lblDrift.Content = Singleton<PcConfig>.Instance.GetString("drift");
            lblIsolator.Content = Singleton<PcConfig>.Instance.GetString("isolator");

            ttAddFilter.Content = Singleton<PcConfig>.Instance.GetString("add_filter_tt");

            lblNotRespond.Content = Singleton<PcConfig>.Instance.GetString("no_response");

            lblSeparator.Text = Singleton<PcConfig>.Instance.GetString("separator_zones");
        }


        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            var packet = new IoPacket(i.Packet);
            // Only a PcConfig-group reply with code 1 and this first body byte counts as an
            // acknowledgement, and only while a button is waiting. Example: after SetStatus sent
            // two zone packets, Tag is 2; the first reply leaves 1, the second reaches 0.
            if (packet.Group == (byte)IoGroup.PcConfig && packet.Code == 1 && packet.Body[0] == 0x4A && mStatusButton != null)
            {
                int hide = (int)mStatusButton.Tag;

                hide = hide - 1;

                if (hide == 0)
                {
                    // Last expected reply: rerunning the selection handler re-enables the four
                    // buttons according to the current selection, then the pending state is
                    // cleared.
                    lbItems_SelectionChanged(this, null);
                    mStatusButton.Tag = null;
                    mStatusButton = null;
                }
                else
                {
                    mStatusButton.Tag = hide;
                }
            }
        }

        private void UserControlAnalogFilter_FilterChanged(object sender)
        {
            // Re-evaluates every detector against all current filters; only each item's Visible
            // flag is updated.
            foreach (DetectorAnalog b in Values)
            {
                b.Visible = CheckFilter(b);
            }
        }

        private void UserControlAnalogFilter_Remove(object sender)
        {
            // Removing the control and then rerunning the filter pass lets detectors hidden only
            // by that filter reappear.
            pnlFilters.Children.Remove(sender as UserControlAnalogFilter);
            UserControlAnalogFilter_FilterChanged(this);
        }

        public void AddFilter()
        {
            UserControlAnalogFilter filter = new UserControlAnalogFilter();
            // Both events are wired before the control is added; CheckFilter picks up the new
            // filter because it walks pnlFilters.Children.
            filter.FilterChanged += UserControlAnalogFilter_FilterChanged;
            filter.Remove += UserControlAnalogFilter_Remove;
            pnlFilters.Children.Add(filter);
        }

        public void RefreshFilter()
        {
            // Every child of pnlFilters is cast to UserControlAnalogFilter, so the panel must hold
            // only filter controls; CheckFilter relies on the same.
            foreach (UserControlAnalogFilter filter in pnlFilters.Children)
            {
                filter.RefreshFilter();
            }
        }


        private void SetStatus(ChangeStateAction action, Button button)
        {
            // Counts packets sent, one per zone that has at least one selected detector, so at
            // most two.
            int sent = 0;

            for(int zone = 1; zone <= 2; zone++)
            {
                if(mSelection.Exists((DetectorAnalog d) => { return d.Zone == zone; }))
                {
                    List<int> list = new List<int>();

                    // Builds a bitmap of the zone's selected detectors, seven per int: bit l of
                    // entry k marks detector number 7k+l+1. Example: detector 9 is index 8, which
                    // falls in entry 1 at bit 1. The outer test runs only between groups of seven,
                    // so the list grows to 74 entries.
                    for(int detector = 0; detector < 512; )
                    {
                        int b = 0;
                        for (int l = 0; l < 7; l++)
                        {
                            if (mSelection.Exists((DetectorAnalog d) => { return d.Zone == zone && d.Detector == detector+1; }))
                            {
                                b = Utils.SetBit(b, l, true);
                            }
                            // The counter advances inside the inner loop; the outer for has no
                            // step expression.
                            detector = detector + 1;
                        }
                        list.Add(b);
                    }
                    sent += 1;
                    // The zone number, the requested action, the bitmap list and a trailing 0 go
                    // to PcConfigSA.ChangeState; replies and timeouts come back through
                    // PacketReceived and TimeOutCallBack.
                    Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.ChangeState(zone, action, list, 0), PacketType.Response, 3, TimeOutCallBack, RetryCallBack);
                }
            }
            // With nothing selected in either zone no packet is sent and the button keeps its
            // state.
            if(sent > 0)
            {
                // Tag carries the number of replies still expected; PacketReceived decrements it.
                button.Tag = sent;
                button.IsEnabled = false;
                mStatusButton = button;
            }
        }


        private void RetryCallBack(List<byte> packet)
        {
        }

        private void TimeOutCallBack(List<byte> packet)
        {
            // Drops the pending state so later replies are ignored; the button's IsEnabled is left
            // as it is.
            if (mStatusButton != null)
            {
                mStatusButton.Tag = null;
                mStatusButton = null;
            }
        }

        public bool CheckFilter(DetectorAnalog detectorAnalog)
        {
            // Filters returning the same index from CheckValue are OR-ed, different indices are
            // AND-ed. With no filters countFilter stays 0 and the detector stays visible.
            bool g = true;

            int countFilter = 0;

            List<Tuple<int, bool>> list = new List<Tuple<int, bool>>();

            foreach (UserControlAnalogFilter filter in pnlFilters.Children)
            {
                // Overwritten on each pass, so the last filter's FilterSize sets how many indices
                // are checked; results with Item1 at or above it are ignored.
                countFilter = filter.FilterSize;
                list.Add(filter.CheckValue(detectorAnalog));
            }

            for (int i = 0; i < countFilter; i++)
            {
                // An index no filter uses is skipped. Example: filters at index 0 returning true
                // and false plus one at index 1 returning true give true for both indices, so g
                // stays true.
                if (list.Exists((Tuple<int, bool> t) => { return t.Item1 == i; }))
                {
                    g &= list.Exists((Tuple<int, bool> t) => { return t.Item1 == i && t.Item2 == true; });
                }
            }

            return g;
        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFilter();
        }

        private void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double-click opens details only in analog-value mode and only for items not marked
            // AbsentProgram; the item comes from the clicked Border's DataContext.
            if (mPurpose == AnalogPurpose.ANALOG_VALUE && e.ClickCount == 2 && !(((sender as Border).DataContext as DetectorAnalog).AbsentProgram))
            {
                // The whole collection is passed along with the clicked detector; ShowDialog
                // blocks until the window closes.
                WindowDetectorDetail windowDetectorDetail = new WindowDetectorDetail((sender as Border).DataContext as DetectorAnalog, mValues);
                windowDetectorDetail.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                windowDetectorDetail.ShowDialog();
            }
        }

        private void btnOutService_Click(object sender, RoutedEventArgs e)
        {
            SetStatus(ChangeStateAction.OUTSERVICE, sender as Button);
        }

        private void btnInService_Click(object sender, RoutedEventArgs e)
        {
            SetStatus(ChangeStateAction.INSERVICE, sender as Button);
        }

        private void btnInTest_Click(object sender, RoutedEventArgs e)
        {
            SetStatus(ChangeStateAction.INTEST, sender as Button);
        }

        private void btnOutTest_Click(object sender, RoutedEventArgs e)
        {
            SetStatus(ChangeStateAction.OUTTEST, sender as Button);
        }

        private void lbItems_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void lbItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also called from PacketReceived with null arguments, so it must not use e.
            var list = lbItems.SelectedItems.Cast<DetectorAnalog>().ToList();
            mSelection.Clear();
            mSelection.AddRange(list);
            // All four buttons share one rule: enabled when any selected detector has at least one
            // history entry; an empty selection disables them.
            btnOutService.IsEnabled = list.Count((DetectorAnalog d) => { return d.History.List().Count > 0; }) > 0;
            btnInService.IsEnabled = list.Count((DetectorAnalog d) => { return d.History.List().Count > 0; }) > 0;
            btnOutTest.IsEnabled = list.Count((DetectorAnalog d) => { return d.History.List().Count > 0; }) > 0;
            btnInTest.IsEnabled = list.Count((DetectorAnalog d) => { return d.History.List().Count > 0; }) > 0;
        }
    }
}
