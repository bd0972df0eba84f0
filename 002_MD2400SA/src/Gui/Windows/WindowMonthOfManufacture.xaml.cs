/*
 * Lets the user pick a zone and detector range, asks the control panel for each detector's
 * manufacture-month data over the serial link, and shows and prints the results. The constructor
 * asks for the periphery setup, and the reply, or its timeout, fills the zone choices. Choosing a
 * zone or a range fills mRange with (zone, detector) pairs that exist in the parameters.
 * ToggleScanning turns mRange into a queue of NVM asks. Each reply or timeout calls AskNext, which
 * sends the next ask. When the queue runs out, the scan stops and the results are saved for
 * export.
 */
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Logica di interazione per WindowMonthOfManufacture.xaml
    /// </summary>
    public partial class WindowMonthOfManufacture : WindowLanguage
    {
        /// <summary>
        /// True while a scan is running; AskNext does nothing while it is false, so late replies
        /// after a stop are ignored.
        /// </summary>
        private bool mStarted;
        /// <summary>
        /// Highest valid detector address for the connected panel version; it bounds both range
        /// boxes.
        /// </summary>
        private int mStopMax;
        /// <summary>
        /// (zone, detector) pairs to scan; it is cleared and rebuilt on every zone or range change,
        /// or filled by the selection dialog.
        /// </summary>
        private List<Tuple<int, int>> mRange;
        /// <summary>
        /// Pending NVM asks, two per detector, taken one at a time by AskNext.
        /// </summary>
        private Queue<AskNvmData> mScanning;
        /// <summary>
        /// Items for the zone combo box; an entry with no zones stands for manual selection.
        /// </summary>
        private ObservableCollection<ZoneSelection> mZoneSelections;
        /// <summary>
        /// Rows shown in mField; replies are matched to rows by zone and detector.
        /// </summary>
        private ObservableCollection<DetectorAnalog> mValues;

        /// <summary>
        ///  Costruttore
        /// </summary>
        public WindowMonthOfManufacture() : base(true, false)
        {
            InitializeComponent();
            mStarted = false;
            mRange = new();
            mScanning = new();
            mZoneSelections = new();
            mValues = new();
            // The field control shows mValues itself, so rows added or changed later appear
            // without rebinding.
            mField.Values = mValues;
            mField.AddFilter();
            mField.AddFilter();
            // Version 1.4 uses ParameterSA.MAX_ADDRESS; any other version uses the SORTERIA limit.
            mStopMax = PcConfig.Instance.ConnectedVersion == 1.4 ? ParameterSA.MAX_ADDRESS : ParameterSA.MAX_ADDRESS_SOTERIA;
            cbZoneFilter.ItemsSource = mZoneSelections;
            cbZoneFilter.DisplayMemberPath = nameof(ZoneSelection.Name);
            // The window stays disabled until the periphery reply (code 84) or
            // TimeOutCallBackPeriphery fills the zone list and enables it.
            PcConfig.Instance.Serial.Send(PcConfigSA.AskPeriphery(), 10, 1, TimeOutCallBackPeriphery, RetryCallBack);
            // Heartbeat is paused while this window is open and turned back on in the Closing
            // handler.
            PcConfig.Instance.HeartBeat = false;
            IsEnabled = false;
            Closing += WindowDrift_Closing;
        }

        /// <summary>
        /// Chiamato quando avviene un cambiamento di connessione della centrale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="i"></param>
        protected override void CentralConnected(object sender, bool i)
        {
            base.CentralConnected(sender, i);
            // Scanning is possible only while the panel is connected.
            btnScan.IsEnabled = i;
            if (mStarted)
            {
                // During a scan, heartbeat stays off while connected and comes back on if the
                // connection drops.
                PcConfig.Instance.HeartBeat = !i;
            }
        }

        /// <summary>
        /// Chiamato quando la finestra viene chiusa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowDrift_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Restores the heartbeat that the constructor switched off.
            PcConfig.Instance.HeartBeat = true;
        }

        /// <summary>
        /// Chiamato quando avviene un cambiamento di lingua
        /// </summary>
        /// <param name="sender"></param>
        protected override void LanguageChanged(object sender)
        {
            Title = PcConfig.Instance.GetString("month_of_manufacture");
            lblScanning.Content = PcConfig.Instance.GetString("scan");
            lblZone.Content = PcConfig.Instance.GetString("zone");
            lblFunction.Content = PcConfig.Instance.GetString("function");
            lblRange.Content = PcConfig.Instance.GetString("range");
            btnSelection.Content = PcConfig.Instance.GetString("selection");
            // The scan button label follows mStarted, which is why ToggleScanning calls this
            // method after each toggle.
            btnScan.Content = PcConfig.Instance.GetString(mStarted ? "stop" : "start");
            btnExport.Content = PcConfig.Instance.GetString("export");
            ttStartScan.Content = PcConfig.Instance.GetString("start_scan_tt");
            ttStopScan.Content = PcConfig.Instance.GetString("stop_scan_tt");
            ttScan.Content = PcConfig.Instance.GetString("month_of_manufacture_scan_tt");
            ttExport.Content = PcConfig.Instance.GetString("month_of_manufacture_export_tt");
        }

        /// <summary>
        /// Chiamato quando viene ricevuto un pacchetto seriale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="i"></param>
        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            // Only PcConfig group packets are handled; codes 78, 11, 71 and 84 each drive a
            // different step of the window.
            IoPacket packet = new IoPacket(i.Packet);
            if (packet.Group == (byte)IoGroup.PcConfig)
            {
                switch (packet.Code)
                {
                    // Code 78 is the detector range of one zone, asked for in
                    // cbZoneFilter_SelectionChanged; it is used only if it belongs to the zone
                    // still selected.
                    case 78:
                        {
                            if (cbZoneFilter.SelectedItem != null)
                            {
                                ZoneSelection zoneSelection = cbZoneFilter.SelectedItem as ZoneSelection;
                                if (zoneSelection.Zones.Count > 0 && zoneSelection.Zones[0] == packet.Body[4])
                                {
                                    // Body[0..1] hold the start address and Body[2..3] the stop
                                    // address; setting Text also raises TextChanged, which runs
                                    // CheckRange again.
                                    tbStartScan.Text = Utils.MergeValue(packet.Body[1], packet.Body[0]).ToString();
                                    tbStopScan.Text = Utils.MergeValue(packet.Body[3], packet.Body[2]).ToString();
                                    CheckRange();
                                }
                            }
                            break;
                        }
                    case 11:
                        {
                            // Code 11 is an NVM reply: the detector number is merged from
                            // Body[0..1] and the zone is in Body[2]; a reply matching no row still
                            // moves the scan on.
                            var da = mValues.FirstOrDefault(da => da.Detector == Utils.MergeValue(packet.Body[1], packet.Body[0]) && da.Zone == packet.Body[2]);
                            if (da != null)
                            {
                                da.Visible = mField.CheckFilter(da);
                                // The data byte is Body[5], with bit 7 replaced by bit 0 of
                                // Body[6].
                                int monthOfManufactureData = packet.Body[5];
                                monthOfManufactureData = Utils.SetBit(monthOfManufactureData, 7, Utils.CheckBit(packet.Body[6], 0));
                                // Body[3..4] give the NVM location that was asked; 0/1 and 0/7
                                // match the two asks queued per detector in ToggleScanning.
                                if (packet.Body[3] == 0x00 && packet.Body[4] == 0x01)
                                {
                                    da.MonthOfManufactureData1 = monthOfManufactureData;
                                }
                                if (packet.Body[3] == 0x00 && packet.Body[4] == 0x07)
                                {
                                    da.MonthOfManufactureData2 = monthOfManufactureData;
                                }
                            }
                            AskNext();
                            break;
                        }
                    case 71:
                        // A device that is not there answers the NVM ask with its type (as in
                        // WindowDrift); that reply ends the wait, so the scan goes on here.
                        AskNext();
                        break;
                    // Code 84 is the periphery reply; Body[18] equal to 1 makes zone 2 available,
                    // so the "all" and "zone 2" entries are added only then.
                    case 84:
                        {
                            IsEnabled = true;
                            bool alrm = packet.Body[18] == 1;
                            mZoneSelections.Clear();
                            if (alrm)
                            {
                                mZoneSelections.Add(new ZoneSelection(new List<int>() { 1, 2 }, PcConfig.Instance.GetString("all")));
                            }
                            mZoneSelections.Add(new ZoneSelection(new List<int>() { 1 }, $"{PcConfig.Instance.GetString("zone")} 1"));
                            if (alrm)
                            {
                                mZoneSelections.Add(new ZoneSelection(new List<int>() { 2 }, $"{PcConfig.Instance.GetString("zone")} 2"));
                            }
                            mZoneSelections.Add(new ZoneSelection(new List<int>(), PcConfig.Instance.GetString("selection")));
                            // Selecting the first entry raises SelectionChanged, which builds
                            // mRange for that choice.
                            cbZoneFilter.SelectedIndex = 0;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Invia la chiamata successiva
        /// </summary>
        private void AskNext()
        {
            // Both replies and timeouts end up here, so each answered or timed-out ask sends the
            // next one.
            if (mStarted)
            {
                bool loop = false;
                while (!loop)
                {
                    // When the queue is empty, the polling marker is cleared and ToggleScanning
                    // runs; since mStarted is true, that stops the scan and saves the results.
                    if (mScanning.Count == 0)
                    {
                        var polling = mValues.FirstOrDefault(v => v.Polling);
                        if (polling != null)
                        {
                            polling.Polling = false;
                        }
                        loop = true;
                        ToggleScanning();
                    }
                    else
                    {
                        var data = mScanning.Dequeue();
                        // The callback updates the status label before the check, so the label
                        // changes even for asks that are skipped.
                        data.CallBack.Invoke();
                        bool send = true;
                        if (data.CheckSend != null)
                        {
                            // Asks for detectors whose type has no NVM are skipped without
                            // sending, and the loop moves on to the next item at once.
                            send = data.CheckSend.Invoke(data.Zone, data.Detector);
                        }
                        if (send)
                        {
                            var polling = mValues.FirstOrDefault(v => v.Polling);
                            if (polling != null)
                            {
                                polling.Polling = false;
                            }
                            // The polling marker moves to the row being asked; rows are matched on
                            // zone and detector.
                            polling = mValues.FirstOrDefault(v => v.Detector == data.Detector && v.Zone == data.Zone && v.Polling == false);
                            if (polling != null)
                            {
                                polling.Polling = true;
                            }
                            // A reply goes through PacketReceived and a timeout goes through
                            // TimeOutCallBack; each path calls AskNext again.
                            PcConfig.Instance.Serial.Send(data.SendPacket, 5, 1, TimeOutCallBack, RetryCallBack);
                            loop = true;
                        }
                        // The bar grows for sent and skipped items alike, so it reaches Maximum
                        // when the queue is empty. For example, with 3 detectors the bar's maximum
                        // is 6; if one has no NVM, its two asks are skipped and the bar jumps by 2
                        // without waiting.
                        pbScanning.Value++;
                    }
                }
            }
        }

        /// <summary>
        /// Controlla il range di ricerca
        /// </summary>
        private void CheckRange()
        {
            int start, stop;
            bool validStart = false;
            bool validStop = false;
            // A box is valid only when it holds an integer from 1 to mStopMax; start may be
            // greater than stop here.
            if (int.TryParse(tbStartScan.Text, out start) && start >= 1 && start <= mStopMax)
            {
                validStart = true;
            }
            if (int.TryParse(tbStopScan.Text, out stop) && stop >= 1 && stop <= mStopMax)
            {
                validStop = true;
            }
            tbStartScan.Template = FindResource(validStart ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            tbStopScan.Template = FindResource(validStop ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            // mRange is emptied even when input is invalid, so a bad value leaves nothing to scan
            // and ToggleScanning shows its warning.
            mRange.Clear();
            // Builds each zone × address pair and keeps only detectors that exist. For example,
            // start 1 and stop 3 with zones {1, 2} give at most 6 pairs.
            if (validStart & validStop && cbZoneFilter.SelectedItem != null)
            {
                foreach (var zone in (cbZoneFilter.SelectedItem as ZoneSelection).Zones)
                {
                    foreach (var detector in GeneralUtilities.GetRange(start, stop))
                    {
                        var d = PcConfig.Instance.Parameters.DetectorExist(zone, detector);
                        if (d != null)
                        {
                            mRange.Add(Tuple.Create(zone, detector));
                        }
                    }
                }
            }
        }

        #region CallBacks

        /// <summary>
        /// A timeout on an NVM ask moves on to the next item, so one silent detector cannot stall
        /// the scan.
        /// </summary>
        private void TimeOutCallBack(List<byte> packet)
        {
            AskNext();
        }

        /// <summary>
        /// With no periphery reply, both zones are offered, the same as a reply with Body[18] equal
        /// to 1.
        /// </summary>
        private void TimeOutCallBackPeriphery(List<byte> packet)
        {
            IsEnabled = true;
            mZoneSelections.Clear();
            mZoneSelections.Add(new ZoneSelection(new List<int>() { 1, 2 }, PcConfig.Instance.GetString("all")));
            mZoneSelections.Add(new ZoneSelection(new List<int>() { 1 }, $"{PcConfig.Instance.GetString("zone")} 1"));
            mZoneSelections.Add(new ZoneSelection(new List<int>() { 2 }, $"{PcConfig.Instance.GetString("zone")} 2"));
            mZoneSelections.Add(new ZoneSelection(new List<int>(), PcConfig.Instance.GetString("selection")));
            cbZoneFilter.SelectedIndex = 0;
        }

        private void RetryCallBack(List<byte> packet)
        {

        }

        /// <summary>
        /// Runs as the callback of each queued ask, just before it is checked and sent.
        /// </summary>
        private void SetAskMonthOfManufacture()
        {
            lblStatus.Content = PcConfig.Instance.GetString("ask_month_of_manufacture");
        }

        #endregion

        /// <summary>
        /// Alterna lo stato della ricerca della data di fabbricazione
        /// </summary>
        private void ToggleScanning()
        {
            // Starting needs a non-empty mRange; otherwise a warning is shown and the method
            // returns before any control state changes.
            if (!mStarted)
            {
                if (mRange.Count > 0)
                {
                    // Rows and queue are rebuilt from scratch, so results of an earlier scan are
                    // dropped from the view.
                    mValues.Clear();
                    mScanning.Clear();
                    mStarted = true;
                    // Zone 1 rows come first, then zone 2 rows; a row for a detector with no NVM
                    // type is marked NotAvailable.
                    foreach (var i in mRange.FindAll(t => t.Item1 == 1))
                    {
                        DetectorAnalog detectorAnalog = new(i.Item1, i.Item2, PcConfig.Instance.Parameters.GetDetectorName(i.Item1, i.Item2), false);
                        var d = PcConfig.Instance.Parameters.DetectorExist(i.Item1, i.Item2);
                        if (d != null)
                        {
                            detectorAnalog.DetType = d.Type;
                            detectorAnalog.Marked = detectorAnalog.DetType.NVM == null ? AnalogMarker.NotAvailable : AnalogMarker.Original;
                            detectorAnalog.Visible = mField.CheckFilter(detectorAnalog);
                        }
                        mValues.Add(detectorAnalog);
                    }
                    // A separator row (zone 0, detector 0) goes between the zones only when both
                    // zones are in the range.
                    if (mRange.Exists(t => t.Item1 == 1))
                    {
                        if (mRange.Exists(t => t.Item1 == 2))
                        {
                            mValues.Add(new DetectorAnalog(0, 0, string.Empty, true));
                        }
                    }
                    foreach (var i in mRange.FindAll(t => t.Item1 == 2))
                    {
                        DetectorAnalog detectorAnalog = new(i.Item1, i.Item2, PcConfig.Instance.Parameters.GetDetectorName(i.Item1, i.Item2), false);
                        var d = PcConfig.Instance.Parameters.DetectorExist(i.Item1, i.Item2);
                        if (d != null)
                        {
                            detectorAnalog.DetType = d.Type;
                            detectorAnalog.Marked = detectorAnalog.DetType.NVM == null ? AnalogMarker.NotAvailable : AnalogMarker.Original;
                            detectorAnalog.Visible = mField.CheckFilter(detectorAnalog);
                        }
                        mValues.Add(detectorAnalog);
                    }
                    // Create packet
                    foreach (var i in mRange)
                    {
                        // Each detector gets two asks, for NVM locations 0/1 and 0/7; the detector
                        // is passed before the zone here.
                        mScanning.Enqueue(new AskNvmData(i.Item1, i.Item2, PcConfigSA.AskDeviceNvmData(i.Item2, i.Item1, 0, 1), CheckSoteria, SetAskMonthOfManufacture));
                        mScanning.Enqueue(new AskNvmData(i.Item1, i.Item2, PcConfigSA.AskDeviceNvmData(i.Item2, i.Item1, 0, 7), CheckSoteria, SetAskMonthOfManufacture));
                    }
                    // The bar's maximum is the total number of asks, twice the size of mRange.
                    pbScanning.Value = 0;
                    pbScanning.Maximum = mScanning.Count;
                    // Sends the first ask; the rest follow one reply or timeout at a time.
                    AskNext();
                }
                else
                {
                    MessageBox.Show(PcConfig.Instance.GetString("no_address_warning"), PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                // Stopping clears the queue, so a reply still in flight updates its row but
                // AskNext sends nothing more.
                mStarted = false;
                mScanning.Clear();
                // The saved list is replaced with every row that has a manufacture month;
                // btnExport prints from this list.
                PcConfig.Instance.Parameters.MonthOfManufactures.Clear();
                foreach (var i in mValues)
                {
                    if (!string.IsNullOrEmpty(i.MonthOfManufacture))
                    {
                        PcConfig.Instance.Parameters.MonthOfManufactures.Add(new DetectorMonthOfManufactureFile(i.Zone, i.Detector, i.MonthOfManufacture));
                    }
                }
            }
            // These steps run after both start and stop: controls are locked during a scan and the
            // button label is refreshed.
            lblStatus.Content = null;
            cbZoneFilter.IsEnabled = !mStarted;
            tbStartScan.IsEnabled = !mStarted;
            tbStopScan.IsEnabled = !mStarted;
            btnExport.IsEnabled = !mStarted;
            LanguageChanged(this);
        }

        /// <summary>
        /// Controlla se il rilevatore in oggetto è abilitato al supporto della data di fabbricazione
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="detector"></param>
        /// <returns></returns>
        private bool CheckSoteria(int zone, int detector)
        {
            // Returns true only for a detector that exists and whose type has NVM; AskNext uses it
            // to skip the others.
            bool r = false;
            Detector det = PcConfig.Instance.Parameters.DetectorExist(zone, detector);
            if (det != null && det.Type.NVM != null)
            {
                r = true;
            }
            return r;
        }

        private void tbNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed text that holds a non-digit is rejected, so only digits reach the range
            // boxes.
            System.Text.RegularExpressions.Regex regex = new("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            ToggleScanning();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is printed until a scan has stopped and saved at least one result.
            if (PcConfig.Instance.Parameters.MonthOfManufactures.Count > 0)
            {
                PrintParameters p = new PrintParameters(null);
                List<FrameworkElement> pages = new List<FrameworkElement>();
                int mask = 0;
                // The mask has only the MONTH_OF_MANUFACTURE bit set, so only that part of the
                // parameters is rendered.
                mask = Utils.SetBit(mask, (int)PrintFlag.MONTH_OF_MANUFACTURE, true);
                List<FrameworkElement> fe = p.GetParameterGuiPrint(PcConfig.Instance.Parameters, null, mask);
                bool finished = false;
                int i = 0;
                double height = 0;
                // Example with elements 200 high, margins included: the first two total 400, and
                // adding the third would give 600, so it starts page two.
                while (!finished)
                {
                    var sp = new StackPanel();
                    while (i < fe.Count)
                    {
                        // Elements are packed onto a page while the total height, including top
                        // and bottom margins, stays below 550. The next element starts a new page;
                        // one taller than that gets a page to itself.
                        if (sp.Children.Count == 0 || height + fe[i].Height + fe[i].Margin.Top + fe[i].Margin.Bottom < Constants.PRINT_HEIGHT_LANDSCAPE)
                        {
                            height += fe[i].Height + fe[i].Margin.Top + fe[i].Margin.Bottom;
                            sp.Children.Add(fe[i]);
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Height restarts for each page; if fe is empty, one empty page is added and
                    // the loop ends.
                    height = 0;
                    if (i == fe.Count)
                    {
                        finished = true;
                    }
                    pages.Add(sp);
                }
                PcConfig.Instance.PrintDocumentLandscape(PcConfig.Instance.GetString("month_of_manufacture"), pages);
            }
        }

        private void cbZoneFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any zone change discards the previous range; it is rebuilt below, by a code 78
            // reply, or by the selection dialog.
            mRange.Clear();
            if (cbZoneFilter.SelectedItem != null)
            {
                ZoneSelection zoneSelection = cbZoneFilter.SelectedItem as ZoneSelection;
                switch (zoneSelection.Zones.Count)
                {
                    case 2:
                        {
                            btnSelection.Visibility = Visibility.Collapsed;
                            pnlRange.Visibility = Visibility.Visible;
                            // With both zones selected, the range is the full 1 to mStopMax;
                            // CheckRange is also called directly, since TextChanged does not fire
                            // when the text is already the same.
                            tbStartScan.Text = "1";
                            tbStopScan.Text = mStopMax.ToString();
                            CheckRange();
                            break;
                        }
                    case 1:
                        {
                            btnSelection.Visibility = Visibility.Collapsed;
                            pnlRange.Visibility = Visibility.Visible;
                            // For one zone, the panel's configured range is asked for; the code 78
                            // reply fills the boxes, and mRange stays empty until then.
                            PcConfig.Instance.Serial.Send(PcConfigSA.AskDetectorRange(zoneSelection.Zones[0]));
                            break;
                        }
                    case 0:
                        {
                            // With no zones, the range boxes are hidden and mRange is filled only
                            // through the selection dialog.
                            btnSelection.Visibility = Visibility.Visible;
                            pnlRange.Visibility = Visibility.Collapsed;
                            break;
                        }
                }
            }
        }

        private void btnSelection_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets mRange itself and the zones of the first combo entry, which is "all"
            // when zone 2 exists and zone 1 otherwise; mRange is read again after the dialog
            // closes.
            WindowDetectorRange windowDetectorRange = new WindowDetectorRange(mRange, PcConfig.Instance.Parameters, mZoneSelections[0].Zones, mStopMax);
            windowDetectorRange.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            windowDetectorRange.ShowDialog();
            // The tooltip lists the chosen detectors by zone, ten numbers per line; the zone 2
            // heading is written even when zone 2 is empty.
            if (mRange.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                bool comma = false;
                int countRow = 0;
                ToolTip tt = new ToolTip();
                sb.Append($"{PcConfig.Instance.GetString("zone")} 1 : ");
                foreach (var i in mRange.FindAll(t => t.Item1 == 1))
                {
                    sb.Append($"{(comma ? ", " : string.Empty)}{i.Item2}");
                    comma = true;
                    countRow++;
                    // After every tenth number a line break is added and the count starts again.
                    if (countRow == 10)
                    {
                        countRow = 0;
                        sb.Append(Environment.NewLine);
                    }
                }
                comma = false;
                countRow = 0;
                sb.Append(Environment.NewLine);
                sb.Append($"{PcConfig.Instance.GetString("zone")} 2 : ");
                foreach (var i in mRange.FindAll(t => t.Item1 == 2))
                {
                    sb.Append($"{(comma ? ", " : string.Empty)}{i.Item2}");
                    comma = true;
                    countRow++;
                    if (countRow == 10)
                    {
                        countRow = 0;
                        sb.Append(Environment.NewLine);
                    }
                }
                tt.Content = sb.ToString();
                btnSelection.ToolTip = tt;
            }
            else
            {
                btnSelection.ToolTip = null;
            }
        }

        private void tbStartScan_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit re-validates the box and rebuilds mRange from both boxes.
            CheckRange();
        }

        private void tbStopScan_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckRange();
        }
    }
}
