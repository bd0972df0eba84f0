/*
 * Builds the detector lists of the first two zones for a wizard step, either by querying the
 * central over the serial link or by adding and removing address ranges by hand. A scan fills
 * mScanning with (zone, address) pairs; ScanDetector sends one type request for the front pair,
 * PacketReceived stores the reply and calls ScanDetector again, and an empty queue, a timeout or a
 * failed add ends the scan through SetScanning(false). The detector list is driven by three
 * ValueFilter entries, whose delegates fill the value combo box, turn its selection into an int
 * key and return the matching detectors. The manual add, remove and retype handlers edit the
 * shared Parameter and then refresh the list and the found/expected counters. NextCallBack checks
 * these counters before the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using MisaVia;
using Detector = MisaVia.Detector;
using Protocol = MisaVia.Protocol;

namespace MD2400SA.Gui.UserControls
{
    public partial class UserControlWizardScanning : UserControlWizard
    {
        /// <summary>
        /// True only while lbDetectors_SelectionChanged sets the type combo box, so
        /// cbDetectorType_DropDownClosed does not retype detectors during that update.
        /// </summary>
        private bool mLoading;
        /// <summary>
        /// True from a started scan until SetScanning(false); it locks the editing controls and
        /// disables the specify-type button.
        /// </summary>
        private bool mIsScanning;
        /// <summary>
        /// Pending scan requests as (zone number, address), taken from index 0. SetScanning fills
        /// it zone by zone, so all entries of one zone are contiguous.
        /// </summary>
        private List<Tuple<int, int>> mScanning;

        /// <summary>
        /// Held by ScanDetector and btnNextZone_Click while they read or change mScanning.
        /// </summary>
        private System.Threading.Mutex mMutex;

        public UserControlWizardScanning(Windows.WindowWizard window) : base(window)
        {
            InitializeComponent();

            this.mLoading = false;
            this.mIsScanning = false;
            this.mScanning = new List<Tuple<int, int>>();

            this.mMutex = new System.Threading.Mutex();

            cbFilterDetector.DisplayMemberPath = "Name";
            // Each filter's three delegates are used together: FillFilter fills cbFilterValue,
            // GetValue turns its selected item into the int key, FillValue returns the detectors
            // for that key.
            cbFilterDetector.Items.Add(new Data.Gui.ValueFilter<Data.Detector, int>("none")
            {
                FillFilter = FillNone,
                FillValue = GetDetector,
                GetValue = GetValueNone
            });
            cbFilterDetector.Items.Add(new Data.Gui.ValueFilter<Data.Detector, int>("zone")
            {
                FillFilter = FillZone,
                FillValue = GetDetectorZone,
                GetValue = GetValueZone
            });
            cbFilterDetector.Items.Add(new Data.Gui.ValueFilter<Data.Detector, int>("type")
            {
                FillFilter = FillType,
                FillValue = GetDetectorType,
                GetValue = GetValueType
            });
            // Selecting the first filter runs cbFilterDetector_SelectionChanged, which calls
            // FillNone; its selection of "---" in turn rebuilds the list with every detector.
            cbFilterDetector.SelectedIndex = 0;

            cbZoneFilter.DisplayMemberPath = "Name";
            RefreshZoneValuesScanning();

            // Three digits are enough for the 1..MAX_ADDRESS_SOTERIA range that the add and scan
            // handlers check after parsing.
            this.tbStartAdd.MaxLength = 3;
            this.tbStopAdd.MaxLength = 3;
            this.tbStartScan.MaxLength = 3;
            this.tbStopScan.MaxLength = 3;

            this.tbStartScan.Text = "1";
            this.tbStopScan.Text = "254";

            this.cbAddSelection.DisplayMemberPath = "FullName";
            foreach (Data.Zone zone in this.mWindow.Parameter.Zones)
            {
                this.cbAddSelection.Items.Add(zone);
            }
            this.cbAddSelection.SelectedIndex = 0;

            this.cbDetectorType.DisplayMemberPath = "Name";
            foreach (Detector.DetectorType detectorType in Singleton<PcConfig>.Instance.Detectors)
            {
                this.cbDetectorType.Items.Add(detectorType);
            }

            // Starts in the idle state: editing controls enabled, queue cleared and the detector
            // list rebuilt.
            this.SetScanning(false);
        }

        protected override void CentralConnected(object sender, bool i)
        {
            // A scan can only be started while the connection flag is set.
            this.btnScan.IsEnabled = i;
        }

        public override void LoadControl()
        {
            // Zone names and detector counts may have changed on earlier wizard steps, so both the
            // counters and the zone choices are rebuilt on each load.
            this.RefreshZoneValue();
            this.RefreshZoneValuesScanning();
        }

        protected override void LanguageChanged(object sender)
        {
            // Every label and tooltip is reloaded from the string table; the scan button text is
            // also set by SetScanning, which picks "stop" or "scan" from the current state.
            this.lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");
            this.lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            this.btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");
            this.lblScanning.Content = Singleton<PcConfig>.Instance.GetString("scan");
            this.lblRange.Content = Singleton<PcConfig>.Instance.GetString("range");
            this.lblRange2.Content = Singleton<PcConfig>.Instance.GetString("range");
            this.lblFunction.Content = Singleton<PcConfig>.Instance.GetString("function");
            this.lblFunction2.Content = Singleton<PcConfig>.Instance.GetString("function");
            this.lblScanProgress.Content = Singleton<PcConfig>.Instance.GetString("scan_progress");
            this.lblChange.Content = Singleton<PcConfig>.Instance.GetString("change");
            this.lblType2.Content = Singleton<PcConfig>.Instance.GetString("type");
            this.lblZone.Content = Singleton<PcConfig>.Instance.GetString("zone");
            this.lblZoneBis.Content = Singleton<PcConfig>.Instance.GetString("zone");
            this.lblDetector.Content = Singleton<PcConfig>.Instance.GetString("detector");
            this.btnNextZone.Content = Singleton<PcConfig>.Instance.GetString("next_zone");
            this.btnScan.Content = Singleton<PcConfig>.Instance.GetString("scan");
            this.lblManual.Content = Singleton<PcConfig>.Instance.GetString("manual");
            this.btnAddText.Text = Singleton<PcConfig>.Instance.GetString("add_range");
            this.btnRemoveRangeText.Text = Singleton<PcConfig>.Instance.GetString("remove_range");
            this.btnRemoveText.Text = Singleton<PcConfig>.Instance.GetString("remove");
            this.lblDetectorType.Content = Singleton<PcConfig>.Instance.GetString("type");
            this.lblStatus.Content = Singleton<PcConfig>.Instance.GetString("status");
            this.lblZone1.Content = string.Format("{0} 1", Singleton<PcConfig>.Instance.GetString("zone"));
            this.lblZone2.Content = string.Format("{0} 2", Singleton<PcConfig>.Instance.GetString("zone"));
            this.btnSpecifyScanned.Content = Singleton<PcConfig>.Instance.GetString("specify_scanned_type");
            this.ttSpecifyScanned.Content = Singleton<PcConfig>.Instance.GetString("specify_scanned_type_tt");
            this.ttFilterName.Content = Singleton<PcConfig>.Instance.GetString("filter_name_tt");
            this.ttFilterValue.Content = Singleton<PcConfig>.Instance.GetString("filter_value_tt");
            this.ttStartScan.Content = Singleton<PcConfig>.Instance.GetString("start_scan_tt");
            this.ttStopScan.Content = Singleton<PcConfig>.Instance.GetString("stop_scan_tt");
            this.ttScan.Content = Singleton<PcConfig>.Instance.GetString("zone_scan_tt");
            this.ttScanNextZone.Content = Singleton<PcConfig>.Instance.GetString("next_zone_tt");
            this.ttStartAdd.Content = Singleton<PcConfig>.Instance.GetString("start_selection_tt");
            this.ttStopAdd.Content = Singleton<PcConfig>.Instance.GetString("stop_selection_tt");
            this.ttAdd.Content = Singleton<PcConfig>.Instance.GetString("add_detector_tt");
            this.ttRemoveRange.Content = Singleton<PcConfig>.Instance.GetString("remove_detector_range_tt");
            this.ttRemove.Content = Singleton<PcConfig>.Instance.GetString("remove_detector_tt");
            this.ttDetectorType.Content = Singleton<PcConfig>.Instance.GetString("detector_type_selection_tt");
            this.ttSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all_detector_tt");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            Protocol.IoPacket packet = new Protocol.IoPacket(i.Packet);

            // Only replies with this group and code are handled. In the body, bytes 0 and 1 form
            // the address, byte 2 the zone number and bytes 3 to 6 the nibbles of the type code.
            if (packet.Group == (byte)Protocol.IoGroup.PcConfig && packet.Code == 0x47)
            {
                bool res = true;

                // Any code other than 0x7F7F is looked up as a detector type and stored; 0x7F7F
                // takes the branch that marks an already listed detector at that zone and address
                // as ABSENT.
                if (Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]) != 0x7F7F)
                {
                    List<Data.Detector> detectors = new List<Data.Detector>();
                    List<Detector.DetectorType> detectorTypes = Singleton<PcConfig>.Instance.GetDetectorType(Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]), false, 0);
                    // The first matching type is assigned. When more than one configured type
                    // matches the code, the detector is marked MULTI so the user must pick one
                    // later through the specify-type dialog.
                    detectors.Add(new Data.Detector(Utils.MergeValue(packet.Body[1], packet.Body[0]), packet.Body[2])
                    {
                        Group = 0,
                        Type = detectorTypes[0],
                        CustomerCodeDetection = detectorTypes[0].CustomerCodeCheck,
                        Scanned = detectorTypes.Count > 1 ? Data.ScannedStatus.MULTI : Data.ScannedStatus.UNIQUE
                    });

                    // A false result ends the scan below; the absent branch leaves res true, so
                    // scanning goes on.
                    res = this.mWindow.Parameter.AddDetectors(packet.Body[2], detectors, true, true, true);
                }
                else
                {
                    Data.Zone zone = this.mWindow.Parameter.Zones.FirstOrDefault(z => z.Number == packet.Body[2]);
                    if (zone != null)
                    {
                        Data.Detector detector = zone.Detectors.FirstOrDefault(d => d.Address == Utils.MergeValue(packet.Body[1], packet.Body[0]));
                        if (detector != null)
                        {
                            detector.Scanned = Data.ScannedStatus.ABSENT;
                        }
                    }
                }

                this.RefreshZoneValue();

                if (res)
                {
                    // Each handled reply sends the next queued request, so the scan advances one
                    // reply at a time.
                    this.ScanDetector();
                }
                else
                {
                    this.SetScanning(false);
                }
            }
        }

        public override bool NextCallBack()
        {
            bool res = true;
            
            // Blocking cases: no detectors at all, or detectors only in zone 2 while zone 1 is
            // empty. Both index the first two zones directly.
            if (this.mWindow.Parameter.Zones[0].Detectors.Count == 0 && this.mWindow.Parameter.Zones[1].Detectors.Count == 0)
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("wizard_detector_scan_error"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                res = false;
            }
            else if (this.mWindow.Parameter.Zones[0].Detectors.Count == 0 && this.mWindow.Parameter.Zones[1].Detectors.Count > 0)
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("wizard_detector_scan_error_zone"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                res = false;
            }

            if (res)
            {
                List<string> errors = new List<string>();
                
                // These are warnings only: the user may continue with Yes. For example, 5
                // detectors in zone 1 against an expected 6 adds the scanning warning.
                if (this.mWindow.Parameter.Zones[0].Detectors.Count != this.mWindow.Parameter.Zones[0].WizardDetector || this.mWindow.Parameter.Zones[1].Detectors.Count != this.mWindow.Parameter.Zones[1].WizardDetector)
                {
                    errors.Add(Singleton<PcConfig>.Instance.GetString("scanning_warning"));
                }
                if (this.mWindow.Parameter.Zones[0].Detectors.Exists(d => d.Scanned == Data.ScannedStatus.MULTI) || this.mWindow.Parameter.Zones[1].Detectors.Exists(d => d.Scanned == Data.ScannedStatus.MULTI))
                {
                    errors.Add(Singleton<PcConfig>.Instance.GetString("wizard_detector_scan_type_error"));
                }
                if (this.mWindow.Parameter.Zones[0].Detectors.Exists(d => d.Scanned == Data.ScannedStatus.ABSENT) || this.mWindow.Parameter.Zones[1].Detectors.Exists(d => d.Scanned == Data.ScannedStatus.ABSENT))
                {
                    errors.Add(Singleton<PcConfig>.Instance.GetString("wizard_detector_scan_absent_error"));
                }
                
                if (errors.Count > 0)
                {
                    // The question line is appended last, so the message lists every problem
                    // before asking whether to continue.
                    errors.Add(Singleton<PcConfig>.Instance.GetString("warning_continue_wizard"));
                    if (MessageBox.Show(string.Join(Environment.NewLine, errors), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    {
                        res = false;
                    }
                }
            }

            return res;
        }

        private void CheckSpecifyScannedEnable()
        {
            List<Data.Detector> selectedDetectors = this.lbDetectors.SelectedItems.Cast<Data.Detector>().ToList();
            // Enabled only when not scanning, at least one detector is selected, all of them are
            // MULTI and all share the first one's ApolloCode. With nothing selected the Any
            // predicate is never called, so selectedDetectors[0] is not read.
            this.btnSpecifyScanned.IsEnabled = !this.mIsScanning && selectedDetectors.Count(d => d.Scanned == Data.ScannedStatus.MULTI) == selectedDetectors.Count && !selectedDetectors.Any(d => d.Type.ApolloCode != selectedDetectors[0].Type.ApolloCode) && selectedDetectors.Count > 0;
        }

        #region Filter Detector Type
        private void FillNone()
        {
            // The single placeholder gives the combo box a selected item; GetValueNone ignores it
            // and returns 0.
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = string.Empty;
            this.cbFilterValue.Items.Add("---");
            this.cbFilterValue.SelectedIndex = 0;
        }

        private void FillZone()
        {
            this.cbFilterValue.Items.Clear();
            // Items are Zone objects, so GetValueZone can read the Number of the selected one.
            this.cbFilterValue.DisplayMemberPath = "FullName";
            foreach (Data.Zone zone in this.mWindow.Parameter.Zones)
            {
                this.cbFilterValue.Items.Add(zone);
            }
            this.cbFilterValue.SelectedIndex = 0;
        }

        private void FillType()
        {
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = "Name";
            // Collects the type codes of all detectors in every zone, then lists only the
            // configured types whose TypeCode is among them, in configuration order. With no
            // detectors the list stays empty and nothing is selected.
            List<int> typeCodes = new List<int>();
            foreach (Data.Zone zone in this.mWindow.Parameter.Zones)
            {
                foreach (Data.Detector detector in zone.Detectors)
                {
                    typeCodes.Add(detector.Type.TypeCode);
                }
            }
            foreach (Detector.DetectorType detectorType in Singleton<PcConfig>.Instance.Detectors.FindAll(d => typeCodes.Distinct().Contains(d.TypeCode)))
            {
                this.cbFilterValue.Items.Add(detectorType);
            }
            this.cbFilterValue.SelectedIndex = 0;
        }

        private void cbFilterDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // FillFilter then sets cbFilterValue.SelectedIndex, which runs
            // cbFilterValue_SelectionChanged and rebuilds the list.
            if (this.cbFilterDetector.SelectedIndex != -1)
            {
                (this.cbFilterDetector.SelectedItem as Data.Gui.ValueFilter<Data.Detector, int>).FillFilter();
            }
        }

        private void cbFilterValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbFilterDetector.SelectedIndex != -1)
            {
                // The key is a zone number or a type code, depending on the filter; with nothing
                // selected it stays 0. This happens during the -1 step of the reselect pattern
                // used elsewhere.
                int zone = 0;
                if (this.cbFilterValue.SelectedItem != null)
                {
                    zone = (this.cbFilterDetector.SelectedItem as Data.Gui.ValueFilter<Data.Detector, int>).GetValue(this.cbFilterValue.SelectedItem);
                }

                this.lbDetectors.Items.Clear();
                // The first argument is 0 and is ignored by all three FillValue methods; only the
                // key selects detectors.
                foreach (Data.Detector detector in (this.cbFilterDetector.SelectedItem as Data.Gui.ValueFilter<Data.Detector, int>).FillValue(0, zone))
                {
                    this.lbDetectors.Items.Add(detector);
                }

                // While scanning, SetScanning keeps select-all disabled, so a list rebuilt during
                // a scan does not re-enable it.
                if (!this.mIsScanning)
                {
                    this.btnSelectAll.IsEnabled = this.lbDetectors.Items.Count > 0;
                }
            }
        }

        private void lbDetectors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised while the type combo box is set below, so cbDetectorType_DropDownClosed does
            // not treat it as a user choice.
            this.mLoading = true;
            List<Data.Detector> selectedDetectors = this.lbDetectors.SelectedItems.Cast<Data.Detector>().ToList();
            this.btnRemove.IsEnabled = selectedDetectors.Count > 0;
            this.cbDetectorType.IsEnabled = selectedDetectors.Count > 0;
            // Shows the shared type as its index in the configured list, or no selection (-1) when
            // nothing is selected or the TypeCodes differ. Two detectors with the same TypeCode
            // show that type; one with another code clears the box.
            this.cbDetectorType.SelectedIndex = selectedDetectors.Any(d => d.Type.TypeCode != selectedDetectors[0].Type.TypeCode) || selectedDetectors.Count == 0 ? -1 : Singleton<PcConfig>.Instance.Detectors.IndexOf(Singleton<PcConfig>.Instance.Detectors.Find(dt => dt.TypeCode == selectedDetectors[0].Type.TypeCode));

            this.CheckSpecifyScannedEnable();
            this.mLoading = false;
        }

        private void DetectorScanned_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked status image is bound to its row's detector, which is selected first so
            // the list matches the dialog.
            Data.Detector detector = ((sender as Image).DataContext as Data.Detector);
            this.lbDetectors.SelectedItem = detector;

            if (detector.Scanned == Data.ScannedStatus.MULTI)
            {
                // The dialog offers the types that match this detector's ApolloFullCode and
                // applies to this single detector. Refresh then redraws the rows so any change
                // made in the dialog shows.
                Windows.WindowSelectDetectorType window = new Windows.WindowSelectDetectorType(this.mWindow.Parameter, Singleton<PcConfig>.Instance.GetDetectorType(detector.Type.ApolloFullCode, false, 0), new List<Data.Detector> {detector })
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                window.ShowDialog();
                this.lbDetectors.Items.Refresh();
            }
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.lbDetectors.SelectAll();
        }
        #endregion

        #region Zone Scanning
        private void tbNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input containing any non-digit is marked handled and so rejected; "12" passes, "1a"
            // is dropped.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void SetScanning(bool on)
        {
            if (on)
            {
                int start, stop;
                // A scan starts only if both fields parse and no requests are queued; otherwise
                // the method returns and changes no state.
                if (int.TryParse(this.tbStartScan.Text, out start) && int.TryParse(this.tbStopScan.Text, out stop) && this.mScanning.Count == 0)
                {
                    // Out-of-range addresses show a warning and return before any control changes.
                    if (start >= 1 && start <= Data.ParameterSA.MAX_ADDRESS_SOTERIA && stop >= 1 && stop <= Data.ParameterSA.MAX_ADDRESS_SOTERIA)
                    {
                        Data.Gui.ZoneSelection zoneSelection = this.cbZoneFilter.SelectedItem as Data.Gui.ZoneSelection;
                        if (zoneSelection != null)
                        {
                            // The queue is zone-major. Zones {1, 2} with addresses 1 to 3 give
                            // (1,1),(1,2),(1,3),(2,1),(2,2),(2,3), so the progress maximum is 6.
                            foreach (int zone in zoneSelection.Zones)
                            {
                                foreach (int address in Utilities.GeneralUtilities.GetRange(start, stop))
                                {
                                    this.mScanning.Add(new Tuple<int, int>(zone, address));
                                }
                            }
                            this.pbScanning.Maximum = this.mScanning.Count;
                            this.pbScanning.Value = 0;

                            // Sends the first request. The control states below are applied after
                            // that request is already sent.
                            this.ScanDetector();
                        }
                    }
                    else
                    {
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("start_stop_address_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Setting the index to -1 and back raises SelectionChanged twice, which rebuilds
                // the detector list from the current data. The same pattern follows every add or
                // remove.
                int index = this.cbFilterValue.SelectedIndex;
                this.cbFilterValue.SelectedIndex = -1;
                this.cbFilterValue.SelectedIndex = index;

                this.mScanning.Clear();
            }

            this.lblScanInfo.Content = string.Empty;

            this.mIsScanning = on;
            this.btnScan.Content = Singleton<PcConfig>.Instance.GetString(on ? "stop" : "scan");
            // Always cleared here; during a scan ScanDetector sets it again on each request.
            this.btnNextZone.IsEnabled = false;
            this.cbZoneFilter.IsEnabled = !on;
            this.cbAddSelection.IsEnabled = !on;
            this.cbFilterDetector.IsEnabled = !on;
            this.tbStartScan.IsEnabled = !on;
            this.tbStopScan.IsEnabled = !on;
            this.cbFilterValue.IsEnabled = !on;
            this.lbDetectors.IsEnabled = !on;
            this.tbStartAdd.IsEnabled = !on;
            this.tbStopAdd.IsEnabled = !on;
            this.btnAdd.IsEnabled = !on;
            this.btnRemoveRange.IsEnabled = !on;
            this.btnSelectAll.IsEnabled = !on;
            this.cbFilterDetector.IsEnabled = !on;
            this.cbFilterValue.IsEnabled = !on;
            this.mWindow.EnableButtons(!on);
            // The type combo box is only forced off when scanning starts; when scanning stops it
            // stays off until lbDetectors_SelectionChanged enables it for a selection.
            if (on)
            {
                this.cbDetectorType.IsEnabled = !on;
            }
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            // While a scan runs the button reads "stop", so the same click ends it and clears the
            // queue.
            this.SetScanning(!this.mIsScanning);
        }

        private void RefreshZoneValue()
        {
            // Shows found/expected, such as "4/6", next to each of the first two zones.
            this.lblZone1Status.Content = string.Format("{0}/{1}", this.mWindow.Parameter.Zones[0].Detectors.Count, this.mWindow.Parameter.Zones[0].WizardDetector);
            this.lblZone1Status.Foreground = new SolidColorBrush(this.GetColorFromZoneValue(this.mWindow.Parameter.Zones[0].Detectors.Count, this.mWindow.Parameter.Zones[0].WizardDetector));

            this.lblZone2Status.Content = string.Format("{0}/{1}", this.mWindow.Parameter.Zones[1].Detectors.Count, this.mWindow.Parameter.Zones[1].WizardDetector);
            this.lblZone2Status.Foreground = new SolidColorBrush(this.GetColorFromZoneValue(this.mWindow.Parameter.Zones[1].Detectors.Count, this.mWindow.Parameter.Zones[1].WizardDetector));
        }

        private void RefreshZoneValuesScanning()
        {
            this.cbZoneFilter.Items.Clear();
            // The three choices scan both zones, zone 1 only or zone 2 only. The numbers 1 and 2
            // are fixed, while the names come from the first two entries of Zones.
            this.cbZoneFilter.Items.Add(new Data.Gui.ZoneSelection(new List<int> { 1, 2 }, string.Format("{0} & {1}", this.mWindow.Parameter.Zones[0].FullName, this.mWindow.Parameter.Zones[1].FullName)));
            this.cbZoneFilter.Items.Add(new Data.Gui.ZoneSelection(new List<int> { 1 }, this.mWindow.Parameter.Zones[0].FullName));
            this.cbZoneFilter.Items.Add(new Data.Gui.ZoneSelection(new List<int> { 2 }, this.mWindow.Parameter.Zones[1].FullName));
            this.cbZoneFilter.SelectedIndex = 0;
        }

        private Color GetColorFromZoneValue(int current, int setted)
        {
            // Equal counts are dark green, more than expected is dark red and fewer is orange: 6/6
            // green, 7/6 red, 4/6 orange.
            return current == setted ? Colors.DarkGreen : current > setted ? Colors.DarkRed : Colors.Orange;
        }

        private void ScanDetector()
        {
            this.mMutex.WaitOne();
            if (this.mScanning.Count > 0)
            {
                // The progress bar counts requests sent, so it reaches its maximum when the last
                // request is sent.
                this.pbScanning.Value++;
                Tuple<int, int> tuple = this.mScanning[0];
                this.mScanning.RemoveAt(0);
                // Skipping zone 1 is offered only while zone 1 requests are still queued and it
                // already holds at least its expected count of detectors.
                this.btnNextZone.IsEnabled = this.mWindow.Parameter.Zones[0].Detectors.Count >= this.mWindow.Parameter.Zones[0].WizardDetector && this.mScanning.Count > 0 && this.mScanning[0].Item1 == 1;
                this.lblScanInfo.Content = string.Format("{0} > {1} {2} {3} {4}", Singleton<PcConfig>.Instance.GetString("scan"), Singleton<PcConfig>.Instance.GetString("zone"), tuple.Item1, Singleton<PcConfig>.Instance.GetString("detector"), tuple.Item2);
                // Asks the central for the type at this zone and address. The reply reaches
                // PacketReceived; on timeout the scan stops through TimeoutCallBack.
                Singleton<PcConfig>.Instance.Serial.Send(Protocol.PcConfigSA.AskDetectorType(tuple.Item1, tuple.Item2, 0), 0x05, 0x02, this.TimeoutCallBack, this.RetryCallBack);
            }
            else
            {
                // An empty queue means all requests were answered or skipped, so the scan ends and
                // the list is rebuilt.
                this.SetScanning(false);
            }
            this.mMutex.ReleaseMutex();
        }

        private void RetryCallBack(List<byte> data)
        {
        }

        private void TimeoutCallBack(List<byte> data)
        {
            // Stopping first clears the queue and restores the controls before the blocking error
            // message.
            this.SetScanning(false);
            MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_scanning_timeout"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private int GetValueNone(object b)
        {
            return 0;
        }

        private int GetValueZone(object b)
        {
            // The selected item is a Zone from FillZone; its Number is the key GetDetectorZone
            // matches.
            return (b as Data.Zone).Number;
        }

        private int GetValueType(object b)
        {
            // The selected item is a DetectorType from FillType; its TypeCode is the key
            // GetDetectorType matches.
            return (b as Detector.DetectorType).TypeCode;
        }

        private List<Data.Detector> GetDetector(object o, int dummy)
        {
            // Both parameters are ignored: all detectors of every zone are returned, in zone
            // order.
            List<Data.Detector> detectors = new List<Data.Detector>();

            foreach (Data.Zone zone in this.mWindow.Parameter.Zones)
            {
                detectors.AddRange(zone.Detectors);
            }

            return detectors;
        }

        private List<Data.Detector> GetDetectorZone(object o, int zone)
        {
            List<Data.Detector> detectors = new List<Data.Detector>();

            // An unknown zone number, including the key 0 used when nothing is selected, gives an
            // empty list.
            if (this.mWindow.Parameter.Zones.Exists(z => z.Number == zone))
            {
                detectors.AddRange(this.mWindow.Parameter.Zones.Find(z => z.Number == zone).Detectors);
            }
            return detectors;
        }

        private List<Data.Detector> GetDetectorType(object o, int type)
        {
            List<Data.Detector> detectors = new List<Data.Detector>();

            foreach (Data.Zone zone in this.mWindow.Parameter.Zones)
            {
                // Detectors of every zone whose TypeCode equals the key.
                detectors.AddRange(zone.Detectors.FindAll(d => d.Type.TypeCode == type));
            }
            return detectors;
        }

        private void btnNextZone_Click(object sender, RoutedEventArgs e)
        {
            this.mMutex.WaitOne();
            if (this.mScanning.Count > 0)
            {
                int zone = this.mScanning[0].Item1;
                // Drops every queued request for the zone at the front. Because the queue is
                // zone-major, this skips the rest of that zone. The bar is advanced by the number
                // removed so it still ends at its maximum. For example, scanning 1 to 254 in both
                // zones while at zone 1 address 10 removes 244 entries, and the next reply
                // continues with zone 2.
                int j = this.mScanning.RemoveAll(tu => tu.Item1 == zone);
                pbScanning.Value += j;

                this.btnNextZone.IsEnabled = false;
            }
            this.mMutex.ReleaseMutex();
        }

        private void btnSpecifyScanned_Click(object sender, RoutedEventArgs e)
        {
            if (lbDetectors.SelectedItems.Count > 0)
            {
                // The first selected detector supplies the ApolloFullCode that picks the types
                // offered; CheckSpecifyScannedEnable has already required all selected detectors
                // to share one ApolloCode.
                Data.Detector detector = lbDetectors.SelectedItems[0] as Data.Detector;

                Windows.WindowSelectDetectorType window = new Windows.WindowSelectDetectorType(this.mWindow.Parameter, Singleton<PcConfig>.Instance.GetDetectorType(detector.Type.ApolloFullCode, false, 0), this.lbDetectors.SelectedItems.Cast<Data.Detector>().ToList())
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                window.ShowDialog();

                this.lbDetectors.Items.Refresh();
                // Clearing the selection disables the button again until a new selection
                // qualifies.
                this.lbDetectors.UnselectAll();
                this.CheckSpecifyScannedEnable();
            }
        }
        #endregion

        #region Manual Zone Modification
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            int start, stop;
            // Text that does not parse is ignored without a message; only parsed values out of
            // range show the warning.
            if (int.TryParse(this.tbStartAdd.Text, out start) && int.TryParse(this.tbStopAdd.Text, out stop))
            {
                if (start >= 1 && start <= Data.ParameterSA.MAX_ADDRESS_SOTERIA && stop >= 1 && stop <= Data.ParameterSA.MAX_ADDRESS_SOTERIA)
                {
                    int zone = (this.cbAddSelection.SelectedItem as Data.Zone).Number;

                    List<Data.Detector> detectors = new List<Data.Detector>();
                    foreach (int address in Utilities.GeneralUtilities.GetRange(start, stop))
                    {
                        // Manually added detectors get only an address, a zone and group 0; no
                        // type or scan status is set here.
                        detectors.Add(new Data.Detector(address, zone)
                        {
                            Group = 0
                        });
                    }
                    // Unlike the scan path, all three flags are passed as false.
                    this.mWindow.Parameter.AddDetectors(zone, detectors, false, false, false);

                    int index = this.cbFilterValue.SelectedIndex;
                    this.cbFilterValue.SelectedIndex = -1;
                    this.cbFilterValue.SelectedIndex = index;

                    this.RefreshZoneValue();
                }
                else
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("start_stop_address_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        private void btnRemoveRange_Click(object sender, RoutedEventArgs e)
        {
            int start, stop;
            if (int.TryParse(this.tbStartAdd.Text, out start) && int.TryParse(this.tbStopAdd.Text, out stop))
            {
                if (start >= 1 && start <= Data.ParameterSA.MAX_ADDRESS_SOTERIA && stop >= 1 && stop <= Data.ParameterSA.MAX_ADDRESS_SOTERIA)
                {
                    Data.Zone zone = this.cbAddSelection.SelectedItem as Data.Zone;

                    List<Data.Detector> detectorToRemove = new List<Data.Detector>();
                    List<int> addressDetectors = Utilities.GeneralUtilities.GetRange(start, stop);

                    // Matches are collected first, so the loop over zone.Detectors has finished
                    // before RemoveDetectors runs.
                    foreach (Data.Detector detector in zone.Detectors)
                    {
                        if (addressDetectors.Contains(detector.Address))
                        {
                            detectorToRemove.Add(detector);
                        }
                    }

                    this.mWindow.Parameter.RemoveDetectors(detectorToRemove);

                    int index = this.cbFilterValue.SelectedIndex;
                    this.cbFilterValue.SelectedIndex = -1;
                    this.cbFilterValue.SelectedIndex = index;

                    this.RefreshZoneValue();
                }
                else
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("start_stop_address_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            List<Data.Detector> selecteds = this.lbDetectors.SelectedItems.Cast<Data.Detector>().ToList();
            // The list and counters are refreshed only when RemoveDetectors reports success.
            if (this.mWindow.Parameter.RemoveDetectors(selecteds))
            {
                int index = this.cbFilterValue.SelectedIndex;
                this.cbFilterValue.SelectedIndex = -1;
                this.cbFilterValue.SelectedIndex = index;

                this.RefreshZoneValue();
            }
        }

        private void cbDetectorType_DropDownClosed(object sender, EventArgs e)
        {
            // Skipped while lbDetectors_SelectionChanged is setting the box, or when no type is
            // chosen.
            if (!this.mLoading && this.cbDetectorType.SelectedItem != null)
            {
                foreach (Data.Detector detector in this.lbDetectors.SelectedItems)
                {
                    // Each selected detector is retyped on its own. One whose change succeeds is
                    // set to NOT, since its type is now a manual choice rather than a scan result;
                    // failed changes keep their previous status.
                    if (this.mWindow.Parameter.ChangeDetectorType(detector, this.cbDetectorType.SelectedItem as Detector.DetectorType, true).Item1)
                    {
                        detector.Scanned = Data.ScannedStatus.NOT;
                    }
                }
                // Redraws the rows so the new type and status show without rebuilding the list.
                this.lbDetectors.Items.Refresh();
            }
        }
        #endregion
    }
}
