/*
 * Shows the drift level of fire detectors: it reads the panel's zone setup, lets the user choose a
 * zone and an address range, then polls each detector over the serial link and shows the results
 * in mField. Data flows in this order: the periphery reply fills the zone list; the zone choice
 * fills the range; CheckRange turns the range into mRange; ToggleScanning builds the result rows
 * and a request queue; AskNext sends one queued request at a time. Every reply or timeout calls
 * AskNext again, and an empty queue stops the scan. On stop, the results are copied into
 * Parameters.DriftValues, which the export button prints. The heartbeat is switched off while the
 * window is open and switched back on when it closes.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Logica di interazione per WindowDrift.xaml
    /// </summary>
    public partial class WindowDrift : WindowLanguage
    {
        /// <summary>
        /// True while a scan is running. It locks the inputs and the filter, blocks closing, and
        /// makes AskNext keep sending.
        /// </summary>
        private bool mStarted;
        /// <summary>
        /// Highest detector address that can be entered; it depends on the connected panel version.
        /// </summary>
        private int mStopMax;

        /// <summary>
        /// The (zone, detector) pairs to scan. Item1 is the zone and Item2 is the detector address.
        /// </summary>
        private List<Tuple<int, int>> mRange;
        /// <summary>
        /// Requests still to be sent during a scan, dequeued one per reply or timeout.
        /// </summary>
        private Queue<AskNvmData> mScanning;
        /// <summary>
        /// Items of the zone combo box, rebuilt from the periphery reply or its timeout.
        /// </summary>
        private ObservableCollection<ZoneSelection> mZoneSelections;
        /// <summary>
        /// One row per scanned detector, shown by mField and updated in place as replies arrive.
        /// </summary>
        private ObservableCollection<DetectorAnalog> mValues;

        public WindowDrift() : base(true, false)
        {
            InitializeComponent();

            mStarted = false;
            mRange = new List<Tuple<int, int>>();
            mScanning = new Queue<AskNvmData>();
            mZoneSelections = new ObservableCollection<ZoneSelection>();
            mValues = new ObservableCollection<DetectorAnalog>();

            mField.Values = mValues;
            mField.AddFilter();
            mField.AddFilter();

            // A connected version of exactly 1.4 limits addresses to 126; any other version allows
            // 254.
            mStopMax = Singleton<PcConfig>.Instance.ConnectedVersion == 1.4 ? 126 : 254;

            cbZoneFilter.ItemsSource = mZoneSelections;
            cbZoneFilter.DisplayMemberPath = "Name";
                        
            // Asks for the periphery setup. The reply (group 85, code 84) or the timeout enables
            // the window and fills the zone list, so the window starts disabled.
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskPeriphery(0), 10, 1, TimeOutCallBackPeriphery, RetryCallBack);

            Singleton<PcConfig>.Instance.HeartBeat = false;

            IsEnabled = false;
            Closing += WindowDrift_Closing;
        }

        protected override void CentralConnected(object sender, bool i)
        {
            // The scan button is usable only while the central unit is connected. During a scan
            // the heartbeat is turned back on only while the connection is lost.
            base.CentralConnected(sender, i);

            btnScan.IsEnabled = i;

            if (mStarted)
                Singleton<PcConfig>.Instance.HeartBeat = !i;
        }

        private void WindowDrift_Closing(object sender, CancelEventArgs e)
        {
            // A running scan must be stopped first, because closing here would leave the queue
            // sending with the heartbeat off.
            if (mStarted)
            {
                e.Cancel = true;
                return;
            }
            Singleton<PcConfig>.Instance.HeartBeat = true;
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("drift");
            lblScanning.Content = Singleton<PcConfig>.Instance.GetString("scan");
            lblZone.Content = Singleton<PcConfig>.Instance.GetString("zone");
            lblFunction.Content = Singleton<PcConfig>.Instance.GetString("function");
            lblRange.Content = Singleton<PcConfig>.Instance.GetString("range");
            btnSelection.Content = Singleton<PcConfig>.Instance.GetString("selection");

            // This method also runs after each start or stop, so the scan button label follows
            // mStarted.
            btnScan.Content = Singleton<PcConfig>.Instance.GetString(mStarted ? "stop" : "start");
            btnExport.Content = Singleton<PcConfig>.Instance.GetString("export");

            ttStartScan.Content = Singleton<PcConfig>.Instance.GetString("start_scan_tt");
            ttStopScan.Content = Singleton<PcConfig>.Instance.GetString("stop_scan_tt");
            ttScan.Content = Singleton<PcConfig>.Instance.GetString("drift_scan_tt");
            ttExport.Content = Singleton<PcConfig>.Instance.GetString("export_drift_tt");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            // Only group 85 is handled. The codes 78, 71, 11 and 84 each fill a different part of
            // the window.
            IoPacket packet = new IoPacket(i.Packet);

            switch (packet.Group)
            {
                case 85:
                    switch (packet.Code)
                    {
                        case 78:
                            // Range reply: applied only if the selected zone entry has a zone and
                            // its first zone equals Body[4]. Replies for another zone are ignored.
                            if ((cbZoneFilter.SelectedItem != null) && ((cbZoneFilter.SelectedItem as ZoneSelection).Zones.Count > 0) && ((cbZoneFilter.SelectedItem as ZoneSelection).Zones[0] == packet.Body[4]))
                            {
                                Int32 start = Utils.MergeValue(packet.Body[1], packet.Body[0]);
                                Int32 stop = Utils.MergeValue(packet.Body[3], packet.Body[2]);

                                tbStartScan.Text = start.ToString();
                                tbStopScan.Text = stop.ToString();
                                // Setting the texts already fires TextChanged; this call checks
                                // the range once more with both values in place.
                                CheckRange();
                            }
                            break;
                        case 71:
                            // NVM reply: the row is found by detector address (Body[1], Body[0])
                            // and zone (Body[2]). If no row matches, the reply is dropped but the
                            // queue still moves on.
                            DetectorAnalog daNvm = mValues.FirstOrDefault(d => (d.Detector == Utils.MergeValue(packet.Body[1], packet.Body[0]) && d.Zone == packet.Body[2]));

                            if (daNvm != null)
                            {
                                Int32 nvm = Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]);
                                // An NVM value of 32639 marks the detector as not present, and the
                                // type is then looked up with 0 instead.
                                daNvm.Present = (nvm == 32639 ? PresentValue.NO : PresentValue.YES);

                                if (nvm != 32639)
                                    daNvm.DetType = Singleton<PcConfig>.Instance.GetDetectorType(nvm)[0];
                                else
                                    daNvm.DetType = Singleton<PcConfig>.Instance.GetDetectorType(0)[0];

                                daNvm.Marked = (daNvm.DetType.NVM == null ? AnalogMarker.UNKNOWN : AnalogMarker.ADD);
                                daNvm.Visible = mField.CheckFilter(daNvm);
                            }

                            // Every reply of this code moves the scan on to the next entry,
                            // whether or not a row matched.
                            AskNext();
                            break;
                        case 11:
                            DetectorAnalog da = mValues.FirstOrDefault(v => (v.Detector == Utils.MergeValue(packet.Body[1], packet.Body[0]) && v.Zone == packet.Body[2]));
                            // Drift reply: used only when Body[3] is 0x00 and Body[4] is 0x03.
                            // Body[5] gives the level in its low five bits, with bit 7 replaced by
                            // bit 0 of Body[6], and that bit becomes the drift flag.
                            if ((da != null) && (packet.Body[3] == 0x00) && (packet.Body[4] == 0x03))
                            {
                                Int32 datawhole = packet.Body[5];
                                datawhole = Utils.SetBit(datawhole, 7, Utils.CheckBit(packet.Body[6], 0));
                                da.Drift = Utils.CheckBit(datawhole, 7);
                                // For example, Body[5] = 0x2C gives level 0x2C & 0x1F = 12.
                                da.SetAnalogValueLevel((datawhole & 0x1f), 0);
                                da.Visible = mField.CheckFilter(da);
                            }

                            AskNext();
                            break;
                        case 84:
                            base.IsEnabled = true;

                            // In teoria Evac non è importante nelle periferiche da cui acquisiamo i dati
                            Byte evac = packet.Body[15];
                            // A second zone exists only when Body[18] is exactly 0x01. Otherwise
                            // only "zone 1" and "selection" are offered.
                            Boolean zone2 = (packet.Body[18] == 0x01);

                            mZoneSelections.Clear();
                            if (zone2)
                                mZoneSelections.Add(new ZoneSelection(new List<Int32>() { 1, 2 }, Singleton<PcConfig>.Instance.GetString("all")));
                            mZoneSelections.Add(new ZoneSelection(new List<Int32>() { 1 }, string.Concat(Singleton<PcConfig>.Instance.GetString("zone"), " 1")));
                            if (zone2)
                                mZoneSelections.Add(new ZoneSelection(new List<Int32>() { 2 }, string.Concat(Singleton<PcConfig>.Instance.GetString("zone"), " 2")));
                            mZoneSelections.Add(new ZoneSelection(new List<Int32>(), Singleton<PcConfig>.Instance.GetString("selection")));

                            // Selecting index 0 fires SelectionChanged. With two zones that picks
                            // "all" and the full range; with one zone it asks the device for zone
                            // 1's range.
                            cbZoneFilter.SelectedIndex = 0;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the next request that passes its CheckSend test. Entries that fail the test are
        /// skipped in the same call, so one call may use up several entries. When the queue runs
        /// empty, ToggleScanning stops the scan.
        /// </summary>
        private void AskNext()
        {
            if (mStarted)
            {
                Boolean found = false;

                while (!found)
                {
                    if (mScanning.Count == 0)
                    {
                        found = true;
                        ToggleScanning();
                    }
                    else
                    {
                        AskNvmData data = mScanning.Dequeue();
                        // The callback runs for every dequeued entry, sent or skipped; here it
                        // shows the "ask drift" status.
                        data.CallBack();

                        Boolean send = true;
                        if (data.CheckSend != null)
                            send = data.CheckSend(data.Zone, data.Detector);

                        if (send)
                        {
                            // Only one row is marked as polling: the previous one is cleared
                            // before the target row is marked.
                            DetectorAnalog v = mValues.FirstOrDefault(da => (da.Polling));
                            if (v != null)
                                v.Polling = false;

                            v = mValues.FirstOrDefault(da => (da.Detector == data.Detector && da.Zone == data.Zone && !da.Polling));
                            if (v != null)
                                v.Polling = true;

                            // The reply (code 71 or 11) or the timeout calls AskNext again, which
                            // keeps the chain going.
                            Singleton<PcConfig>.Instance.Serial.Send(data.SendPacket, 5, 1, TimeOutCallBack, RetryCallBack);

                            found = true;
                        }

                        // The progress bar counts skipped entries too, so it ends at the queue
                        // length set when the scan started.
                        pbScanning.Value++;
                    }
                }
            }
        }

        /// <summary>
        /// Checks both address boxes against 1..mStopMax, shows an error template on any box that
        /// fails, and rebuilds mRange. Only addresses that DetectorExist finds in the loaded
        /// parameters are kept.
        /// </summary>
        private void CheckRange()
        {
            Int32 start, stop;
            Boolean startOK = false, stopOK = false;

            if (Int32.TryParse(tbStartScan.Text, out start) && ((start >= 1) && (start <= mStopMax)))
                startOK = true;
            if (Int32.TryParse(tbStopScan.Text, out stop) && ((stop >= 1) && (stop <= mStopMax)))
                stopOK = true;

            tbStartScan.Template = FindResource(startOK ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            tbStopScan.Template = FindResource(stopOK ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;

            // mRange is emptied even when the input is invalid, so invalid input leaves nothing to
            // scan and start shows a warning.
            mRange.Clear();
            if ((startOK & stopOK) && (cbZoneFilter.SelectedItem != null))
            {
                // For the "selection" entry the zone list is empty, so this adds nothing and
                // mRange stays empty.
                foreach (Int32 zone in (cbZoneFilter.SelectedItem as ZoneSelection).Zones)
                    foreach (Int32 detector in GeneralUtilities.GetRange(start, stop))
                    {
                        if (Singleton<PcConfig>.Instance.Parameters.DetectorExist(zone, detector) != null)
                            mRange.Add(Tuple.Create(zone, detector));
                    }
            }
        }

        /// <summary>
        /// A missing reply is treated like an answered one: the scan moves on to the next entry.
        /// </summary>
        private void TimeOutCallBack(List<Byte> packet)
        {
            AskNext();
        }

        /// <summary>
        /// No periphery reply: the window assumes both zones and offers the full list, the same
        /// list a two-zone reply gives.
        /// </summary>
        private void TimeOutCallBackPeriphery(List<Byte> packet)
        {
            base.IsEnabled = true;

            mZoneSelections.Clear();
            mZoneSelections.Add(new ZoneSelection(new List<Int32>() { 1, 2 }, Singleton<PcConfig>.Instance.GetString("all")));
            mZoneSelections.Add(new ZoneSelection(new List<Int32>() { 1 }, string.Concat(Singleton<PcConfig>.Instance.GetString("zone"), " 1")));
            mZoneSelections.Add(new ZoneSelection(new List<Int32>() { 2 }, string.Concat(Singleton<PcConfig>.Instance.GetString("zone"), " 2")));
            mZoneSelections.Add(new ZoneSelection(new List<Int32>(), Singleton<PcConfig>.Instance.GetString("selection")));

            cbZoneFilter.SelectedIndex = 0;
        }

        private void RetryCallBack(List<Byte> packet)
        {
        }

        private void SetAskDrift()
        {
            lblStatus.Content = Singleton<PcConfig>.Instance.GetString("ask_drift");
        }

        /// <summary>
        /// Starts or stops a scan. It is also called by AskNext when the queue is empty. If every
        /// entry is skipped, that nested call stops the scan before this call returns, and the UI
        /// update at the end then sees mStarted false.
        /// </summary>
        private void ToggleScanning()
        {
            if (!mStarted)
            {
                if (mRange.Count > 0)
                {
                    // Rows and queue are rebuilt from scratch, so results from an earlier scan are
                    // lost on start.
                    mValues.Clear();
                    mScanning.Clear();

                    mStarted = true;

                    // Zone 1 rows come first, then an empty separator row only when both zones are
                    // in range, then zone 2 rows.
                    foreach (Tuple<Int32, Int32> tup in mRange.FindAll(t => t.Item1 == 1))
                    {
                        DetectorAnalog dv = new DetectorAnalog(tup.Item1, tup.Item2, Singleton<PcConfig>.Instance.Parameters.GetDetectorName(tup.Item1, tup.Item2), false);
                        Detector det = Singleton<PcConfig>.Instance.Parameters.DetectorExist(tup.Item1, tup.Item2);
                        // The type is set from the configured detector, so CheckSoteria can
                        // approve the first request before any reply arrives.
                        if (det != null)
                        {
                            dv.DetType = det.Type;
                            dv.Marked = (dv.DetType.NVM == null ? AnalogMarker.UNKNOWN : AnalogMarker.ADD);
                            dv.Visible = mField.CheckFilter(dv);
                        }

                        mValues.Add(dv);
                    }

                    if (mRange.Exists(t => t.Item1 == 1))
                    {
                        if (mRange.Exists(t => t.Item1 == 2))
                            mValues.Add(new DetectorAnalog(0, 0, string.Empty, true));
                    }

                    foreach (Tuple<Int32, Int32> tup in mRange.FindAll(t => (t.Item1 == 2)))
                    {
                        DetectorAnalog dv = new DetectorAnalog(tup.Item1, tup.Item2, Singleton<PcConfig>.Instance.Parameters.GetDetectorName(tup.Item1, tup.Item2), false);
                        Detector det = Singleton<PcConfig>.Instance.Parameters.DetectorExist(tup.Item1, tup.Item2);
                        if (det != null)
                        {
                            dv.DetType = det.Type;
                            dv.Marked = (dv.DetType.NVM == null ? AnalogMarker.UNKNOWN : AnalogMarker.ADD);
                            dv.Visible = mField.CheckFilter(dv);
                        }

                        mValues.Add(dv);
                    }

                    // The queue follows mRange order, not row order, and holds one NVM request per
                    // pair, filtered when sent by CheckSoteria.
                    foreach(Tuple<Int32,Int32> item in mRange)
                        mScanning.Enqueue(new AskNvmData(item.Item1, item.Item2, PcConfigSA.AskDeviceNvmData(item.Item2, item.Item1, 0, 3, 0), CheckSoteria, SetAskDrift));

                    pbScanning.Value = 0;
                    pbScanning.Maximum = mScanning.Count;

                    AskNext();
                }
                else
                {
                    // Returning here skips the UI update below, so nothing changes state.
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("no_address_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                mStarted = false;
                mScanning.Clear();

                // Stopping, by hand or at queue end, replaces the stored drift values. It keeps
                // only rows whose presence is known and whose type has NVM data.
                Singleton<PcConfig>.Instance.Parameters.DriftValues.Clear();
                foreach (DetectorAnalog d in mValues)
                {
                    if ((d.Present != PresentValue.UNKNOWN) && CheckSoteria(d.Zone, d.Detector))
                        Singleton<PcConfig>.Instance.Parameters.DriftValues.Add(new DetectorDriftFile(d.Zone, d.Detector, d.DriftPercentage, d.Drift, (d.Present == PresentValue.YES)));
                }
            }

            // Inputs, filter and export stay locked while a scan runs.
            lblStatus.Content = String.Empty;
            cbZoneFilter.IsEnabled = !mStarted;
            tbStartScan.IsEnabled = !mStarted;
            tbStopScan.IsEnabled = !mStarted;
            btnExport.IsEnabled = !mStarted;

            mField.EnableFilter = !mStarted;

            LanguageChanged(this);
        }

        /// <summary>
        /// True only for a row of this zone and detector whose type exists and has NVM data. It is
        /// used to decide which requests are sent and which results are stored.
        /// </summary>
        private Boolean CheckSoteria(Int32 zone, Int32 detector)
        {
            Boolean res = false;

            DetectorAnalog da = mValues.FirstOrDefault(v => (v.Zone == zone && v.Detector == detector));
            if (da != null)
            {
                if (da.DetType != null)
                {
                    if (da.DetType.NVM != null)
                        res = true;
                }
            }

            return res;
        }

        private void tbNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that contains a non-digit character, so the address boxes
            // take digits only.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            ToggleScanning();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is printed until a stopped scan has stored drift values.
            if (Singleton<PcConfig>.Instance.Parameters.DriftValues.Count > 0)
            {
                PrintParameters printParameters = new PrintParameters(null);
                List<FrameworkElement> display = new List<FrameworkElement>();

                Int32 option = 0;

                // Only the drift-value flag is set, so the print items are limited to that part of
                // the parameters.
                option = Utils.SetBit(option, (int)PrintFlag.DRIFT_VALUE, true);

                List<FrameworkElement> visual = printParameters.GetParameterGuiPrint(Singleton<PcConfig>.Instance.Parameters, null, option);

                Boolean allPlaced = false;

                Int32 c = 0;
                Double totalHeight = 0;

                // Each pass fills one page. The first item always goes in, so an item too tall for
                // a page still moves the loop on. An empty item list still gives one empty page.
                while (!allPlaced)
                {
                    StackPanel panel = new StackPanel();
                    while (c < visual.Count)
                    {
                        // The print items are split into pages whose content is under 550 units
                        // high. An item taller than that on its own gets a page to itself.
                        if ((panel.Children.Count > 0) && !(totalHeight + visual[c].Height + visual[c].Margin.Top + visual[c].Margin.Bottom < Constants.PRINT_HEIGHT_LANDSCAPE))
                            break;

                        totalHeight += visual[c].Height + visual[c].Margin.Top + visual[c].Margin.Bottom;
                        panel.Children.Add(visual[c++]);
                    }

                    // The height is reset for each new page.
                    totalHeight = 0;
                    if (c == visual.Count)
                        allPlaced = true;
                    display.Add(panel);
                }


                Singleton<PcConfig>.Instance.PrintDocumentLandscape(Singleton<PcConfig>.Instance.GetString("drift"), display);
            }
        }

        /// <summary>
        /// Any zone change drops the current range. It is rebuilt from the boxes, from the device
        /// reply, or from the selection dialog.
        /// </summary>
        private void cbZoneFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mRange.Clear();

            if (cbZoneFilter.SelectedItem != null)
            {
                ZoneSelection z = cbZoneFilter.SelectedItem as ZoneSelection;

                switch (z.Zones.Count)
                {
                    case 2: // Tutti
                        btnSelection.Visibility = Visibility.Collapsed;
                        pnlRange.Visibility = Visibility.Visible;

                        tbStartScan.Text = "1";
                        tbStopScan.Text = mStopMax.ToString();

                        CheckRange();
                        break;
                    case 1: // Zona 1 o Zona 2
                        btnSelection.Visibility = Visibility.Collapsed;
                        pnlRange.Visibility = Visibility.Visible;

                        // The boxes are filled later by the code 78 reply, which also runs
                        // CheckRange. Until then mRange stays empty.
                        Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskDetectorRange(z.Zones[0], 0));
                        break;
                    case 0: // Seleziona
                        btnSelection.Visibility = Visibility.Visible;
                        pnlRange.Visibility = Visibility.Collapsed;
                        break;
                }
            }
        }

        private void btnSelection_Click(object sender, RoutedEventArgs e)
        {
            // mRange is passed to the dialog and read again after it closes. The first zone entry
            // lists every zone the panel offers.
            WindowDetectorRange wdr = new WindowDetectorRange(mRange, Singleton<PcConfig>.Instance.Parameters, mZoneSelections[0].Zones, mStopMax);
            wdr.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wdr.ShowDialog();

            // The tooltip lists the chosen addresses per zone, with a line break after every
            // tenth. For example, 12 addresses in zone 1 give "1, …, 10" on one line and ", 11,
            // 12" on the next, because the separator is still added after the break.
            if (mRange.Count > 0)
            {
                Boolean first = false;
                Int32 ccolumn = 0;

                ToolTip tt = new ToolTip();
                StringBuilder sb = new StringBuilder();

                sb.Append(String.Concat(Singleton<PcConfig>.Instance.GetString("zone"), " 1", " : "));
                foreach (Tuple<Int32, Int32> t in mRange.FindAll(t => t.Item1 == 1))
                {
                    sb.AppendFormat("{0}{1}", (first ? ", " : String.Empty), t.Item2);
                    first = true;

                    ccolumn++;
                    if (ccolumn == 10)
                    {
                        ccolumn = 0;
                        sb.Append(Environment.NewLine);
                    }
                }

                first = false;
                ccolumn = 0;

                sb.Append(Environment.NewLine);
                sb.Append(String.Concat(Singleton<PcConfig>.Instance.GetString("zone"), " 2", " : "));
                foreach (Tuple<Int32, Int32> t in mRange.FindAll(t => t.Item1 == 2))
                {
                    sb.AppendFormat("{0}{1}", (first ? ", " : String.Empty), t.Item2);
                    first = true;

                    ccolumn++;
                    if (ccolumn == 10)
                    {
                        ccolumn = 0;
                        sb.Append(Environment.NewLine);
                    }
                }

                tt.Content = sb.ToString();
                btnSelection.ToolTip = tt;
            }
            else
                btnSelection.ToolTip = null;
        }

        private void tbStartScan_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit rechecks the range, so mRange always matches what the boxes show.
            CheckRange();
        }

        private void tbStopScan_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckRange();
        }
    }
}
