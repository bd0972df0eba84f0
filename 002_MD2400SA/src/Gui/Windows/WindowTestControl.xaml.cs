/*
 * Runs a manual test of driver lines. The user filters and selects lines, then starts a test that
 * queues one driver-test message per key pair, and later stops it by queueing a zeroed message for
 * each of the same pairs. Messages are never sent from the button directly. A background worker
 * that only sleeps 50 ms acts as a timer, and its completion handler sends the next queued message
 * once the serial link has no packet outstanding. mStart, mSendValues and mNonRelaisSet are shared
 * by the start/stop button, that handler, the timeout callback and the closing check.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowTestControl.xaml
    /// </summary>
    public partial class WindowTestControl : WindowLanguage
    {
        /// <summary>
        /// True between a successful start and a stop. The button text and the enabled state of the
        /// selection controls follow it.
        /// </summary>
        private bool mStart;
        private BackgroundWorker mWorker;
        private List<DriverLine> mValues;
        /// <summary>
        /// Key pairs sent by the last start, kept so the stop can send a zeroed test message to
        /// each of them.
        /// </summary>
        private List<Tuple<int, int>> mNonRelaisSet;
        /// <summary>
        /// Messages waiting to go out. MWorker_RunWorkerCompleted drains it one at a time and
        /// TimeoutCallBack empties it.
        /// </summary>
        private Queue<SendValue> mSendValues;
        private UserControlDriverGrouping mGrouping;

        public WindowTestControl() : base(true, false, true)
        {
            InitializeComponent();

            mStart = false;
            mWorker = new BackgroundWorker();
            mWorker.WorkerSupportsCancellation = true;
            mWorker.DoWork += MWorker_DoWork;
            mWorker.RunWorkerCompleted += MWorker_RunWorkerCompleted;
            mValues = new List<DriverLine>();
            mNonRelaisSet = new List<Tuple<int, int>>();
            mSendValues = new Queue<SendValue>();
            // The window works on the shared driver objects, so the Selected and Visible flags it
            // sets remain on them after closing unless the closing handler resets them.
            mValues.AddRange(Singleton<PcConfig>.Instance.Parameters.Drivers);
            mGrouping = new UserControlDriverGrouping(mValues);
            mGrouping.RefreshItems();

            pnlItems.Children.Add(mGrouping);

            AddFilter();

            // Starts a 50 ms polling loop. RunWorkerCompleted restarts the worker after every
            // pass, until closing the window cancels it.
            mWorker.RunWorkerAsync();
            Closing += WindowTestControl_Closing;
            Closed += (s, args) => mWorker.CancelAsync();
        }

        protected override void CentralConnected(object sender, bool i)
        {
            base.CentralConnected(sender, i);
            // Starting or stopping a test is only possible while connected.
            btnTest.IsEnabled = i;
        }

        private void WindowTestControl_Closing(object sender, CancelEventArgs e)
        {
            // An unsent queue or a running test blocks closing while connected. While disconnected
            // the user may confirm closing anyway, and in that case the line flags are left as
            // they are.
            if (mSendValues.Count > 0 || mStart)
            {
                if (Singleton<PcConfig>.Instance.Connected)
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_driver_busy"), Singleton<PcConfig>.Instance.GetString("error"),
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Cancel = true;
                    return;
                }
                else if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_controls_busy"), Singleton<PcConfig>.Instance.GetString("warning"),
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                foreach (DriverLine line in mValues)
                {
                    line.Selected = false;
                    line.Visible = true;
                }
            }
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("test_control");
            lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            lblLines.Content = Singleton<PcConfig>.Instance.GetString("control_line");
            btnTest.Content = Singleton<PcConfig>.Instance.GetString("start");
            btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");
            btnDeSelectAll.Content = Singleton<PcConfig>.Instance.GetString("clear_selection");
            ttAddFilter.Content = Singleton<PcConfig>.Instance.GetString("add_filter_tt");
            ttSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all_lines_tt");
            ttDeSelectAll.Content = Singleton<PcConfig>.Instance.GetString("clear_selection_tt");
            ttTest.Content = Singleton<PcConfig>.Instance.GetString("test_control_tt");
        }

        /// <summary>
        /// Each filter reports a group index and whether the line matches. Filters in one group are
        /// combined with OR, groups with AND, and group indexes without any filter are ignored. For
        /// example, results (0,false), (0,true), (1,false) make group 0 pass and group 1 fail, so
        /// the line is hidden. With no filters n stays 0 and every line is visible.
        /// </summary>
        public bool CheckFilter(DriverLine line)
        {
            bool visible = true;
            int n = 0;
            List<Tuple<int, bool>> filterResults = new List<Tuple<int, bool>>();

            foreach (UserControlDriverLineFilter ucdlf in pnlFilters.Children)
            {
                // The group count comes from the last filter, so all filters are expected to
                // report the same FilterSize.
                n = ucdlf.FilterSize;
                filterResults.Add(ucdlf.CheckValue(line));
            }

            for (int i = 0; i < n; i++)
            {
                // Check filter group
                if (filterResults.Exists(t => t.Item1 == i))
                {
                    visible &= filterResults.Exists(t => t.Item1 == i && t.Item2);
                }
            }

            return visible;
        }

        private void MWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs on the UI thread, so the queue and the serial link are only touched there.
            // A pass that ended just before the window closed does not start another.
            if (!e.Cancelled && !mWorker.CancellationPending)
            {
                // If control message has been answered, send next.
                if (Singleton<PcConfig>.Instance.Serial.PacketCount == 0)
                {
                    if (mSendValues.Count > 0)
                    {
                        Singleton<PcConfig>.Instance.Serial.Send(mSendValues.Dequeue(), TimeoutCallBack);
                    }
                }
                mWorker.RunWorkerAsync();
            }
        }

        private void MWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread, and the sleep only paces the send loop.
            Thread.Sleep(50);
            e.Cancel = mWorker.CancellationPending;
        }

        private void AddFilter()
        {
            UserControlDriverLineFilter ucf = new UserControlDriverLineFilter();

            ucf.FilterChanged += UserControlDriverLineFilter_FilterChanged;
            ucf.Remove += UserControlDriverLineFilter_Remove;
            pnlFilters.Children.Add(ucf);
        }

        private void TimeoutCallBack(List<byte> data)
        {
            MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_action"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            // Dropping the rest of the queue stops the remaining messages of the sequence. A
            // running test still needs the stop button to queue its zeroed messages.
            mSendValues.Clear();
        }

        private void UserControlDriverLineFilter_FilterChanged(object sender)
        {
            foreach (DriverLine line in mValues)
            {
                line.Visible = CheckFilter(line);
                // Selection is cleared on every filter change so that no hidden line stays
                // selected for a test.
                line.Selected = false;
            }

            mGrouping.RefreshItems();
        }

        private void UserControlDriverLineFilter_Remove(object sender)
        {
            pnlFilters.Children.Remove(sender as UserControlDriverLineFilter);
            UserControlDriverLineFilter_FilterChanged(this);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFilter();
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            mGrouping.SelectAll();
        }

        private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
        {
            mGrouping.ClearAll();
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            if (mStart)
            {
                // Stop is only allowed once every start message has gone out. Each pair recorded
                // at start then gets a message with four zero flags.
                if (mSendValues.Count == 0)
                {
                    mSendValues.Clear();
                    foreach (Tuple<int, int> nrs in mNonRelaisSet)
                    {
                        mSendValues.Enqueue(PcConfigSA.DriverTest(nrs.Item1, nrs.Item2, new List<int> { 0, 0, 0, 0 }));
                    }
                }
                else
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_driver_busy"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
            {
                // Start builds the test data from the selected lines. A fault or an empty result
                // shows an error and returns before the toggle below, so the window stays stopped.
                var tcTask = GeneralUtilities.GetTestControl(mValues.FindAll(dl => dl.Selected), true);

                if (tcTask.Fault)
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_driver"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (tcTask.Data.Count == 0)
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_driver_empty"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                mNonRelaisSet.Clear();
                foreach (var kvp in tcTask.Data)
                {
                    mSendValues.Enqueue(PcConfigSA.DriverTest(kvp.Key.Item1, kvp.Key.Item2, kvp.Value.Flags));
                    mNonRelaisSet.Add(Tuple.Create(kvp.Key.Item1, kvp.Key.Item2));
                }
            }

            // mStart still holds the old state here. Starting disables selection, filters and the
            // add button, stopping re-enables them, and only afterwards is the flag flipped.
            btnSelectAll.IsEnabled = mStart;
            btnDeSelectAll.IsEnabled = mStart;
            mGrouping.EnableAll(mStart);
            pnlFilters.IsEnabled = mStart;
            btnAdd.IsEnabled = mStart;

            btnTest.Content = Singleton<PcConfig>.Instance.GetString(mStart ? "start" : "stop");
            mStart = !mStart;
        }
    }
}
