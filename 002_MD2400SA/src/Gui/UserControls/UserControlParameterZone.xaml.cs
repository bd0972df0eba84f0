using MisaVia;
using MisaVia.Detector;
using MisaVia.Protocol;

using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using MD2400SA.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlParameterZone.xaml
    /// </summary>
    public partial class UserControlParameterZone : UserControlLanguageValidate
    {
        /// <summary>
        /// Loading controls.
        /// </summary>
        bool mLoading = false;

        /// <summary>
        /// Scanning Detector.
        /// </summary>
        bool mIsScanning = false;

        /// <summary>
        /// Shows the Zone that is currently displayed.
        /// </summary>
        Zone mZone;

        /// <summary>
        /// The Parameter to adjust.
        /// </summary>
        ParameterSA mParameter;

        /// <summary>
        /// Request queue for detectors.
        /// </summary>
        Queue<SendValue> mScanning;

        /// <summary>
        /// Detectors scanned.
        /// </summary>
        List<ScanningDetector> mScanningDetectors;

        #region Class Communication

        /// <summary>
        /// Initializes the User Control.
        /// </summary>
        /// <param name="parameter">Is the Parameter to adjust.</param>
        public UserControlParameterZone(ParameterSA parameter)
        {
            InitializeComponent();
            this.mParameter = parameter;
            this.mLoading = false;
            this.mIsScanning = false;
            // Both collections must exist before the first zone is selected, because LoadZone
            // clears mScanningDetectors and SetScanning clears the queue.
            this.mScanning = new Queue<SendValue>();
            this.mScanningDetectors = new List<ScanningDetector>();

            // Register Event Methods.
            this.CheckValid += new MisaVia.Delegates.VoidGeneric<bool>(this.UserControlParameterZone_CheckValid);

            // Fill the Zones.
            this.LoadZones();

            // Load the Changed-events.
            this.LoadChangedEvents();
            // Must follow LoadChangedEvents so that this selection raises CbZones_SelectionChanged
            // and loads the first zone.
            this.cbZones.SelectedIndex = 0;

            // Fill Filter of detectors.
            this.cbFilterDetector.Items.Add(new ValueFilter<ScanningDetector, int>("none") { FillFilter = this.FillNone, FillValue = this.GetDetector, GetValue = this.GetValueNone });
            this.cbFilterDetector.Items.Add(new ValueFilter<ScanningDetector, int>("type") { FillFilter = this.FillType, FillValue = this.GetDetectorType, GetValue = this.GetValueType });
            // The filters are added after the first zone was loaded, so the reset inside LoadZone
            // found no items; this selection is what first runs FillNone.
            this.cbFilterDetector.SelectedIndex = 0;   // Show None Selected.
        }

        #region Connection

        /// <summary>
        /// By changed connection the buttons are enabled/disabled.
        /// </summary>
        /// <param name="sender"> Object that called the method.</param>
        /// <param name="i">Indicating connection.</param>
        protected override void CentralConnected(object sender, bool i)
        {
            // The scan button follows the connection state; SetScanning checks Connected again
            // before starting.
            this.btnScan.IsEnabled = i;
        }

        #endregion

        #region EventCallback

        /// <summary>
        /// Checks the valid state of the User Control.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="i">Indicating valid.</param>
        void UserControlParameterZone_CheckValid(object sender, bool i)
        {
            // Zone switching is blocked while the control reports invalid input.
            this.cbZones.IsEnabled = i;
        }

        /// <summary>
        /// New Packet received.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="i">Packet data.</param>
        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            // Decode the message.
            IoPacket packet = new IoPacket(i.Packet);

            // Only this group is handled; packets with any other group or code are ignored by this
            // control.
            if (packet.Group == (byte)IoGroup.PcConfig)
            {
                // Each reply with this code advances the progress bar and sends the next queued
                // request, whether or not a detector was recorded, so only one request is
                // outstanding at a time.
                switch (packet.Code)
                {
                    // Current Detector type.
                    case 0x47:
                        {
                            // Is a Detector Present.
                            if ((Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]) != 0x7F7F) && (packet.Body[2] == this.mZone.Number) && this.mIsScanning)
                            {
                                // Detector number.
                                int detectorNumber = Utils.MergeValue(packet.Body[1], packet.Body[0]);

                                // The zone byte equals mZone.Number here, as checked above.
                                Detector detector = new Detector(detectorNumber, packet.Body[2]);
                                // The lookup must return at least one type. The first is stored as
                                // the provisional type, and more than one marks the detector MULTI
                                // so the user has to settle the actual type.
                                List<DetectorType> detectorTypes = PcConfig.Instance.GetDetectorType(Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]));
                                detector.Type = detectorTypes[0];

                                // Can the Detector be a Multi.
                                detector.Scanned = detectorTypes.Count > 1 ? ScannedStatus.MULTI : ScannedStatus.OK;

                                // Set Comparing properties.
                                // Is Detector Present.
                                bool detectorPresent = true;
                                // typeSame stays true for an address not yet in the zone; it is
                                // only compared against the stored type when the address already
                                // exists.
                                bool typeSame = true;

                                // Determine changed.
                                if (this.mZone.Detectors.Exists(d => d.Address == detectorNumber))
                                {
                                    // Compares the stored full code with the scanned one, so a
                                    // different type at an address already in the zone is recorded
                                    // with typeSame false.
                                    if (this.mZone.Detectors.Find(d => d.Address == detectorNumber).Type.ApolloFullCode != Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]))
                                    {
                                        typeSame = false;
                                    }
                                }
                                else
                                {
                                    detectorPresent = false;
                                }

                                // Only replies for the shown zone, received while scanning and
                                // reporting a detector, reach this list; results for another zone
                                // are not added.
                                this.mScanningDetectors.Add(new ScanningDetector(detector, detectorPresent, typeSame));
                            }

                            // Update Progressbar.
                            this.pbScanning.Value += 1;

                            // Ask for next detector.
                            this.AskDetectorType();
                        } break;
                }
            }
        }

        /// <summary>
        /// First time opening or changed language.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        protected override void LanguageChanged(object sender)
        {
            this.lblSelection.Content = Singleton<PcConfig>.Instance.GetString("selection");
            this.lblProperties.Content = Singleton<PcConfig>.Instance.GetString("properties");
            this.lblName.Content = Singleton<PcConfig>.Instance.GetString("name");
            this.lblResistance.Content = Singleton<PcConfig>.Instance.GetString("resistance");
            this.cbFault.Content = Singleton<PcConfig>.Instance.GetString("zone_fault");
            this.cbSprinkler.Content = Singleton<PcConfig>.Instance.GetString("sprinkler");
            this.lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");
            this.lblScan.Content = Singleton<PcConfig>.Instance.GetString("scan");
            this.lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            this.btnScan.Content = Singleton<PcConfig>.Instance.GetString("scan");
            this.btnAdd.Content = Singleton<PcConfig>.Instance.GetString("add");
            this.btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");
            this.lblLegenda.Content = Singleton<PcConfig>.Instance.GetString("legenda");
            this.lblGood.Content = Singleton<PcConfig>.Instance.GetString("present_good_type");
            this.lblBad.Content = Singleton<PcConfig>.Instance.GetString("present_bad_type");
            this.lblAdd.Content = Singleton<PcConfig>.Instance.GetString("add_to_zone");
            this.lblOK.Content = Singleton<PcConfig>.Instance.GetString("scanned_present");
            this.lblMulti.Content = Singleton<PcConfig>.Instance.GetString("scanned_multi");
            this.btnSelectAllDetector.Content = Singleton<PcConfig>.Instance.GetString("select_all");
            this.btnDeselectAllDetector.Content = Singleton<PcConfig>.Instance.GetString("deselect_all");
            this.btnRemoveText.Text = Singleton<PcConfig>.Instance.GetString("remove");
            this.btnSpecifyScanned.Content = Singleton<PcConfig>.Instance.GetString("specify_scanned_type");
            this.ttSpecifyScanned.Content = Singleton<PcConfig>.Instance.GetString("specify_scanned_type_tt");

            // Tooltips.
            this.tbName.ToolTipTextBox = (Singleton<PcConfig>.Instance.GetString("zone_name_tt"));
            this.tbName.ToolTipImage = (Singleton<PcConfig>.Instance.GetString("invalid_value"));
            this.ttResistance.Content = (Singleton<PcConfig>.Instance.GetString("resistance_tt"));
            this.ttZoneFault.Content = Singleton<PcConfig>.Instance.GetString("zone_fault_tt");
            this.ttResistanceFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
            this.ttStartScan.Content = Singleton<PcConfig>.Instance.GetString("start_scan_tt");
            this.ttStopScan.Content = Singleton<PcConfig>.Instance.GetString("stop_scan_tt");
            this.ttZoneScan.Content = Singleton<PcConfig>.Instance.GetString("zone_scan_tt");
            this.ttFilterName.Content = Singleton<PcConfig>.Instance.GetString("filter_name_tt");
            this.ttFilterValue.Content = Singleton<PcConfig>.Instance.GetString("filter_value_tt");
            this.ttAddDetector.Content = Singleton<PcConfig>.Instance.GetString("add_detector_zone_tt");
            this.ttSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all_detector_tt");
            this.ttSelectAllDetector.Content = Singleton<PcConfig>.Instance.GetString("select_all_detector_tt");
            this.ttDeselectAllDetector.Content = Singleton<PcConfig>.Instance.GetString("deselect_all_detector_tt");
            this.ttRemoveDetector.Content = Singleton<PcConfig>.Instance.GetString("remove_detector_tt");
        }

        #endregion

        /// <summary>
        /// Loads the Zone Extern.
        /// </summary>
        /// <param name="zone">Zone to select.</param>
        public void LoadZoneExtern(Zone zone)
        {
            // Looks the zone up by Number in this parameter's list, so a Zone instance from
            // elsewhere still selects the matching entry; with no match SelectedItem becomes null
            // and no zone is loaded.
            this.cbZones.SelectedItem = mParameter.Zones.Find(z => z.Number == zone.Number);
        }

        #endregion

        #region Private Methods - Load

        /// <summary>
        /// Loads the Detectors.
        /// </summary>
        void LoadDetectors()
        {
            // mZone is null until a zone has been loaded, and the list is then left untouched.
            if (this.mZone != null)
            {
                // Clear Detectors from ListBox.
                this.lbDetectorsZone.Items.Clear();

                foreach (Detector detector in this.mZone.Detectors)
                {
                    // The zone's own Detector objects are listed, and btnRemoveSelection_Click
                    // passes them back to RemoveDetectors.
                    this.lbDetectorsZone.Items.Add(detector);
                }
            }
        }

        /// <summary>
        /// Fill the filter with None.
        /// </summary>
        void FillNone()
        {
            // Clear Current.
            this.cbFilterValue.Items.Clear();

            // Display the value of the items.
            this.cbFilterValue.DisplayMemberPath = string.Empty;

            // Add the dummy.
            this.cbFilterValue.Items.Add("---");

            // Reset the selected item.
            this.cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Fill the filter with Type.
        /// </summary>
        void FillType()
        {
            // Clear current.
            this.cbFilterValue.Items.Clear();

            // Display the value of the items.
            this.cbFilterValue.DisplayMemberPath = "Name";

            // Detector Type to display in Filter.
            List<int> typeCodes = new List<int>();
            foreach (ScanningDetector scanningDetector in this.mScanningDetectors)
            {
                typeCodes.Add(scanningDetector.Detector.Type.TypeCode);
            }

            // Types appear in the order of PcConfig.Instance.Detectors, one entry per distinct
            // scanned TypeCode; with no results the list is empty.
            List<DetectorType> typesPresent = PcConfig.Instance.Detectors.FindAll(d => typeCodes.Distinct().Contains(d.TypeCode));
            foreach (DetectorType detectorType in typesPresent)
            {
                this.cbFilterValue.Items.Add(detectorType);
            }

            // Selecting the first type runs cbFilterValue_SelectionChanged, which fills the scan
            // list with that type only.
            this.cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Load all the zones.
        /// </summary>
        void LoadZones()
        {
            // Clear Combobox.
            this.cbZones.Items.Clear();

            // Fill Combobox.
            foreach (Zone zone in this.mParameter.Zones)
            {
                this.cbZones.Items.Add(zone);
            }
        }

        /// <summary>
        /// Loads the values of the Zone.
        /// </summary>
        /// <param name="z">The Zone to load.</param>
        void LoadZone(Zone z)
        {
            // Stop reacting onto inputs.
            this.mLoading = true;

            // Set Current Zone.
            this.mZone = z;

            // Load Name.
            this.tbName.Text = z.Name;

            // Load Resistance value.
            this.tbResistance.Text = z.Resistance.ToString();

            // Load zone fault.
            this.cbFault.IsChecked = z.ZoneFault;

            // Load sprinkler.
            this.cbSprinkler.IsChecked = z.Sprinkler;

            // Load All Detectors.
            this.LoadDetectors();

            // Set Default Scanning state.
            this.SetScanning(false);

            // Clear Scanning list.
            this.mScanningDetectors.Clear();

            // Insert Start and End.
            this.tbStartScan.Text = "1";
            // Defaults to the full range 1 to 254, the limits that SetScanning and the text box
            // checks accept.
            this.tbStopScan.Text = "254";

            // Reset Filter ListBox.
            this.cbFilterDetector.SelectedIndex = -1;   // USING EventHandler.
            // Setting -1 first forces a SelectionChanged even when the index was already 0, so
            // FillFilter runs again and the value box and scan list are rebuilt for the newly
            // loaded zone.
            this.cbFilterDetector.SelectedIndex = 0;

            // Clear List with scan results.
            this.lbDetectorsScanning.Items.Clear();

            // Disable Media Buttons.
            this.btnSelectAll.IsEnabled = false;

            // Cleared only after every field is written, so the name, resistance and checkbox
            // handlers ignore the values set above.
            this.mLoading = false;
        }

        #endregion

        #region Private Methods - Load Initial State

        /// <summary>
        /// Loads all the event handlers for the UI.
        /// </summary>
        void LoadChangedEvents()
        {
            // Load Selected Changed Event.
            this.cbZones.SelectionChanged += new SelectionChangedEventHandler(this.CbZones_SelectionChanged);
            this.cbZones.DisplayMemberPath = "FullName";

            // Name.
            this.tbName.MaxLength = Constants.ZONE_MAX_LENGTH;
            // ChangeNameCheck returns false while mLoading, so writing tbName.Text in LoadZone is
            // not taken as an edit.
            this.tbName.TextChangedCheck = ChangeNameCheck;
            this.tbName.CallBack = ChangeNameCallBack;
            this.tbName.TimerElapsed = ChangeNameDone;

            // Resistance.
            this.tbResistance.MaxLength = 3;
            this.tbResistance.TextChanged += TbResistance_TextChanged;

            // Fault
            this.cbFault.Checked += CbFault_Checked;
            // One handler serves both events; it reads IsChecked, and an indeterminate (null)
            // state is stored as false.
            this.cbFault.Unchecked += CbFault_Checked;

            // Sprinkler.
            this.cbSprinkler.Checked += CbSprinkler_Checked;
            // Same pattern as the fault box: IsChecked is read, and null is stored as false.
            this.cbSprinkler.Unchecked += CbSprinkler_Checked;

            // Filter Box.
            this.cbFilterDetector.DisplayMemberPath = "Name";
        }
        #endregion

        #region Private Methods - Scanning

        /// <summary>
        /// Ask for Detectors.
        /// </summary>
        void AskDetectorType()
        {
            // Is there any detector left to be scanned.
            if (this.mScanning.Count > 0)
            {
                // Send Request.
                PcConfig.Instance.Serial.Send(this.mScanning.Dequeue(), this.TimeoutCallBack);
            }
            else
            {
                // Stop Scanning.
                this.SetScanning(false);
            }
        }

        /// <summary>
        /// Scanning device settings detectors.
        /// </summary>
        /// <param name="on">Indicate whether to do on or off.</param>
        void SetScanning(bool on)
        {
            bool go = false;
            if (on)
            {
                // Check Connection.
                // Check Parse integers.
                // Check Count / Empty queue.
                // Check Zone is selected.
                // Check Scanning from to is inside range.
                if (PcConfig.Instance.Connected && int.TryParse(this.tbStartScan.Text, out int start) && int.TryParse(this.tbStopScan.Text, out int stop) && this.mScanning.Count == 0 && this.mZone != null && (start >= 1 && start <= 254) && (stop >= 1 && stop <= 254))
                {
                    // Starting requires a connection, an empty queue (no scan running), a selected
                    // zone and both bounds in 1 to 254; if any check fails nothing changes and the
                    // scan stays off.
                    go = true;

                    // Clear Detectors beign scanned.
                    this.mScanning.Clear();

                    // All the Detector addresses to be scanned.
                    IList<int> detectorRange = GeneralUtilities.GetRange(start, stop);

                    // Add Request to have the detectors.
                    foreach (int detectorAddress in detectorRange)
                    {
                        // One request per address. They are sent one by one from AskDetectorType
                        // as replies come in, and the progress bar maximum equals their count with
                        // one step per reply.
                        this.mScanning.Enqueue(PcConfigSA.AskDetectorType(this.mZone.Number, detectorAddress));
                    }

                    // Reset Filter Detector.
                    int indexFilterDetector = this.cbFilterDetector.SelectedIndex;
                    // Dropping to -1 and restoring the same index forces SelectionChanged, so the
                    // current filter's FillFilter runs again; assigning the same index directly
                    // raises no event.
                    this.cbFilterDetector.SelectedIndex = -1;
                    this.cbFilterDetector.SelectedIndex = indexFilterDetector;

                    // Clear List now.
                    this.mScanningDetectors.Clear();

                    // Setup Progressbar.
                    this.pbScanning.Maximum = this.mScanning.Count;

                    // Ask First Detector.
                    this.AskDetectorType();
                }
            }
            else
            {
                // Stopping always goes ahead, whatever the connection state.
                go = true;

                // Reset Filter Detector.
                int indexFilterDetector = this.cbFilterDetector.SelectedIndex;
                // The same forced refresh on stop, so the type filter is rebuilt from whatever
                // results the scan collected.
                this.cbFilterDetector.SelectedIndex = -1;
                this.cbFilterDetector.SelectedIndex = indexFilterDetector;

                // Clear current queue.
                this.mScanning.Clear();
            }

            // Start or Stop Scanning.
            if (go)
            {
                // Status of On or Off.
                this.mIsScanning = on;

                // Reset the progressbar.
                this.pbScanning.Value = 0;

                // Set Button Text.
                this.btnScan.Content = Singleton<PcConfig>.Instance.GetString(on ? "stop" : "scan");

                // Disable the Zone Selector.
                this.cbZones.IsEnabled = !on;

                // Set Textbox.
                this.tbStartScan.IsEnabled = !on;
                this.tbStopScan.IsEnabled = !on;

                // Only Enable Select all button.
                this.btnSelectAll.IsEnabled = !on;

                // Media.
                this.lbDetectorsScanning.IsEnabled = !on;
                // The filters and the result list stay locked while results are still arriving.
                this.cbFilterDetector.IsEnabled = !on;
                this.cbFilterValue.IsEnabled = !on;
            }
        }

        /// <summary>
        /// Stop scanning because of error. Most likely timeout.
        /// </summary>
        /// <param name="data">Data sent to PC.</param>
        void TimeoutCallBack(List<byte> data)
        {
            // Stop scanning.
            this.SetScanning(false);

            // Show an error.
            _ = MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_scanning_timeout"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Updates the number of Detectors in the zone.
        /// </summary>
        void UpdateDetectorCount()
        {
            string count = string.Empty;

            if (this.mZone != null)
            {
                // Shown as e.g. "(12)" for twelve detectors; the label is empty when no zone is
                // selected.
                count = string.Format("({0})", this.mZone.Detectors.Count);
            }

            this.lblDetectorCount.Content = count;
        }

        /// <summary>
        /// Updating ScannedDetectors if Present by comparing Detector addresses.
        /// </summary>
        void UpdateDetectorScanned()
        {
            foreach (ScanningDetector scanningDetector in this.mScanningDetectors)
            {
                // Only Present is recomputed; the type comparison keeps the value from the scan.
                scanningDetector.Present = this.mZone.Detectors.Exists(d => d.Address == scanningDetector.Detector.Address);
            }
        }

        /// <summary>
        /// Will enable/disable button depending on Detector properties.
        /// </summary>
        void CheckSpecifyScannedEnable()
        {
            List<ScanningDetector> selectedDetectors = this.lbDetectorsScanning.SelectedItems.Cast<ScanningDetector>().ToList();
            // Enabled only when not scanning, at least one item is selected, every selected item
            // is MULTI and all share the first item's ApolloCode. Any() never calls its lambda on
            // an empty selection, so selectedDetectors[0] is not read then. Example: two MULTI
            // items with equal ApolloCode enable it; adding one OK item disables it.
            this.btnSpecifyScanned.IsEnabled = (!this.mIsScanning && selectedDetectors.Count(o => o.Detector.Scanned == ScannedStatus.MULTI) == selectedDetectors.Count && !selectedDetectors.Any(d => d.Detector.Type.ApolloCode != selectedDetectors[0].Detector.Type.ApolloCode)) && selectedDetectors.Count > 0;
        }

        #endregion

        #region Delegate Cast

        /// <summary>
        /// Returns the Value for the selected Detector in the filter.
        /// </summary>
        /// <param name="b">Filter Detector item.</param>
        /// <returns>Value of the type.</returns>
        int GetValueNone(object b)
        {
            // The "none" filter ignores the value; GetDetector returns every result.
            return 0;
        }

        /// <summary>
        /// Returns the Value for the selected Detector in the filter.
        /// </summary>
        /// <param name="b">Filter Detector item.</param>
        /// <returns>Value of the type.</returns>
        int GetValueType(object b)
        {
            // Under the "type" filter the value box holds DetectorType items added by FillType, so
            // the selection yields its TypeCode.
            return (b as DetectorType).TypeCode;
        }

        /// <summary>
        /// Will match all the scanned detectors.
        /// </summary>
        /// <param name="o">Object casted to the correct.</param>
        /// <param name="dummy">Type which the list will contain.</param>
        /// <returns>Returns the List with correct properties.</returns>
        List<ScanningDetector> GetDetector(object o, int dummy)
        {
            List<ScanningDetector> fillList = new List<ScanningDetector>();
            // A new list is returned, so later changes to mScanningDetectors, as in btnAdd_Click,
            // don't alter what was handed out.
            fillList.AddRange(this.mScanningDetectors);
            return fillList;
        }

        /// <summary>
        /// Will match the scanned detector to a device type.
        /// </summary>
        /// <param name="o">Object casted to the correct.</param>
        /// <param name="type">Type which the list will contain.</param>
        /// <returns>Returns the List with correct properties.</returns>
        List<ScanningDetector> GetDetectorType(object o, int type)
        {
            List<ScanningDetector> fillList = new List<ScanningDetector>();
            // Matches on TypeCode, the same key FillType used to build the value list.
            fillList.AddRange(this.mScanningDetectors.FindAll(ds => ds.Detector.Type.TypeCode == type));
            return fillList;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// By clicking on the Combobox choose Zone to adjust.
        /// </summary>
        /// <param name="sender">Object that called the method</param>
        /// <param name="e">Event triggered.</param>
        void CbZones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while the index is -1, as in ChangeNameDone; the count is still
            // refreshed.
            if (this.cbZones.SelectedItem != null)
            {
                this.LoadZone(this.cbZones.SelectedItem as Zone);
            }
            this.UpdateDetectorCount();
        }

        #region Name

        /// <summary>
        /// Checks whether the UI is ready to react to inputs.
        /// </summary>
        /// <returns>Returns reaction to input.</returns>
        bool ChangeNameCheck()
        {
            // Protection against refresh the List.
            return !this.mLoading;
        }

        /// <summary>
        /// Updates the Zone with Namechange.
        /// </summary>
        /// <param name="valid">Inidactes whether the input is correct or not.</param>
        /// <param name="value">New value for the Zone.</param>
        void ChangeNameCallBack(bool valid, string value)
        {
            // Set Validation.
            this.SetValidation(this.tbName, valid);

            // Change the Name and set it to dirty
            if (valid && !value.Equals(this.mZone.Name))
            {
                // Name and Dirty change only for a valid name that differs from the current one.
                this.mZone.Name = value;
                this.mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Refreshed the list displaying the new name in the UI.
        /// </summary>
        void ChangeNameDone()
        {
            // Save cursor location.
            int CursorPosition = this.tbName.CursorPosition;

            // Refresh list.
            this.cbZones.SelectedIndex = -1;
            // Re-selecting the zone fires CbZones_SelectionChanged and so LoadZone, which rewrites
            // tbName.Text and resets the scan range, results and filter; this is why the cursor
            // position is saved before and restored after.
            this.cbZones.SelectedItem = this.mZone;
            // Redraws the combo items so the FullName display shows the new name.
            this.cbZones.Items.Refresh();

            // Restore Location.
            this.tbName.CursorPosition = CursorPosition;
        }

        #endregion

        #region Resistance

        /// <summary>
        /// Checks the resistance and updates the resistance for the Zone.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void TbResistance_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Check if Resistance is empty (or not loading) and in the range 0-120.
            if (!this.mLoading)
            {
                // Valid values are 0 to 120; the zone is only updated when the text passes this
                // check.
                bool valid = ValidationUtilities.ValidateNumber(this.tbResistance.Text, 0, 120);
                this.tbResistance.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
                this.imgResistance.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
                this.SetValidation(this.tbResistance, valid);

                if (valid)
                {
                    // Save the resistance.
                    this.mZone.Resistance = int.Parse(this.tbResistance.Text);
                    // Dirty is set on every valid edit, even when the number equals the stored
                    // one.
                    this.mParameter.Dirty = true;
                }
            }
        }

        #endregion

        #region CheckBoxes

        /// <summary>
        /// Updates the fault property for the Zone
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void CbFault_Checked(object sender, RoutedEventArgs e)
        {
            if (!this.mLoading)
            {
                this.mZone.ZoneFault = this.cbFault.IsChecked.GetValueOrDefault();
                this.mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Updates the sprinkler property for the zone.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void CbSprinkler_Checked(object sender, RoutedEventArgs e)
        {
            if (!this.mLoading)
            {
                this.mZone.Sprinkler = this.cbSprinkler.IsChecked.GetValueOrDefault();
                this.mParameter.Dirty = true;
            }
        }

        #endregion

        #region Scanning

        /// <summary>
        /// Start scanning for the detectors in the zone.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnScan_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the scan; if the start checks fail, mIsScanning stays false and the next
            // click tries again.
            this.SetScanning(!this.mIsScanning);
        }

        /// <summary>
        /// By changed filter name fill the filter value.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void cbFilterDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbFilterDetector.SelectedIndex != -1)
            {
                (this.cbFilterDetector.SelectedItem as ValueFilter<ScanningDetector, int>).FillFilter();
            }
        }

        /// <summary>
        /// By changed filter value fill the scanned.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void cbFilterValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while the filter box is at -1, as during the forced refresh, since no
            // FillValue is available then.
            if (this.cbFilterDetector.SelectedIndex != -1)
            {
                // Stays 0 when the value box has no selection, e.g. right after Items.Clear in
                // FillNone or FillType.
                int value = 0;

                // Switching between different filters.
                if (this.cbFilterValue.SelectedItem != null)
                {
                    value = (this.cbFilterDetector.SelectedItem as ValueFilter<ScanningDetector, int>).GetValue(this.cbFilterValue.SelectedItem);
                }

                // Fill with results.
                this.lbDetectorsScanning.Items.Clear();
                // The first argument is not read by either GetDetector or GetDetectorType; only
                // the value matters.
                foreach (ScanningDetector scanningDetector in (this.cbFilterDetector.SelectedItem as ValueFilter<ScanningDetector, int>).FillValue(0, value))
                {
                    this.lbDetectorsScanning.Items.Add(scanningDetector);
                }

                // Only Enable Select all button.
                this.btnSelectAll.IsEnabled = this.lbDetectorsScanning.Items.Count > 0 && !this.mIsScanning;
            }
        }

        /// <summary>
        /// Add all detectors selected to the zone.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.mZone != null && !this.mIsScanning)
            {
                List<ScanningDetector> selectedDetectors = this.lbDetectorsScanning.SelectedItems.Cast<ScanningDetector>().ToList();
                List<Detector> detectors = selectedDetectors.Select(o => o.Detector).ToList();

                // Add to current zone.
                if (this.mParameter.AddDetectors(this.mZone.Number, detectors))
                {
                    // Dirty is set only when AddDetectors returns true.
                    this.mParameter.Dirty = true;
                }

                // Remove from Scanning.
                this.mScanningDetectors.RemoveAll(ds => selectedDetectors.Contains(ds));

                // Updated ListBoxes.
                this.LoadDetectors();
                // Rebuilds the scan list from the remaining results under the current filter; the
                // handler doesn't read its event arguments, so null is passed.
                this.cbFilterValue_SelectionChanged(this, null);

                // Update zone count.
                this.UpdateDetectorCount();
            }
        }

        /// <summary>
        /// Add all detectors to be scanned.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Set all the Detector that obsolutely not in the zone.
            foreach (ScanningDetector scanningDetector in this.lbDetectorsScanning.Items)
            {
                if (!scanningDetector.Present)
                {
                    this.lbDetectorsScanning.SelectedItems.Add(scanningDetector);
                }
            }
        }

        /// <summary>
        /// Open window to select the correct type.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void DetectorScanned_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // sender is the icon Image in the item template; its DataContext is the
            // ScanningDetector shown in that row.
            ScanningDetector templateEvent = ((Image)sender).DataContext as ScanningDetector;

            // Only MULTI results open the dialog; clicks on other icons do nothing.
            if (templateEvent.Detector.Scanned == ScannedStatus.MULTI)
            {
                // The dialog gets every candidate type for the scanned full code, together with
                // this single detector.
                WindowSelectDetectorType windowSelectDetectorType = new WindowSelectDetectorType(this.mParameter, PcConfig.Instance.GetDetectorType(templateEvent.Detector.Type.ApolloFullCode), new List<Detector>() { templateEvent.Detector })
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };

                // ShowDialog blocks until the window closes, so the refresh below redraws the
                // items from the state the dialog left.
                windowSelectDetectorType.ShowDialog();

                // Reresh the List
                this.lbDetectorsScanning.Items.Refresh();
                this.lbDetectorsScanning.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// By changing selection, check if add button can be used.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void lbDetectorsScanning_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Are there Detectors.
            // Are there not think namely "Present" in the list.
            // Check types are not multiple.
            List<ScanningDetector> scanningDetectors = this.lbDetectorsScanning.SelectedItems.Cast<ScanningDetector>().ToList();
            // Add needs at least one selected item, none already in the zone (Present) and none
            // still MULTI; MULTI items have to be settled through the type dialog first.
            this.btnAdd.IsEnabled = scanningDetectors.Count > 0 && !scanningDetectors.Exists(sd => sd.Present) && !scanningDetectors.Exists(sd => sd.Detector.Scanned == ScannedStatus.MULTI);

            // Also check it for Specify Button.
            this.CheckSpecifyScannedEnable();
        }

        #endregion

        #region Zone Detector

        /// <summary>
        /// Select all detectors inside the zone, the ListBox.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnSelectAllDetector_Click(object sender, RoutedEventArgs e)
        {
            this.lbDetectorsZone.SelectAll();
        }

        /// <summary>
        /// Deselect all detectors inside the zone, the ListBox.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnDeselectAllDetector_Click(object sender, RoutedEventArgs e)
        {
            this.lbDetectorsZone.UnselectAll();
        }

        /// <summary>
        /// Remove the detectors from the Zone.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnRemoveSelection_Click(object sender, RoutedEventArgs e)
        {
            // Detector objects from the zone list are passed; the lists refresh only when
            // RemoveDetectors returns true.
            if (this.mParameter.RemoveDetectors(this.lbDetectorsZone.SelectedItems.Cast<Detector>().ToList()))
            {
                // Update number devices in zone
                this.LoadDetectors();
                this.UpdateDetectorCount();

                // Check whether the selected zone detectors in zone indicator.
                this.UpdateDetectorScanned();
                // Present was recomputed just before, so removed addresses show as not in the zone
                // and can be added again; this rebuilds the scan list with that state.
                this.cbFilterValue_SelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Open Dialog to overrule the Scanned not OK detectors.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void btnSpecifyScanned_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbDetectorsScanning.SelectedItems.Count > 0)
            {
                List<Detector> detectors = this.lbDetectorsScanning.SelectedItems.Cast<ScanningDetector>().Select(o => o.Detector).ToList();
                // Candidate types come from the first selected detector's full code; the enabling
                // rule requires all selected items to be MULTI with the same ApolloCode.
                WindowSelectDetectorType windowSelectDetectorType = new WindowSelectDetectorType(this.mParameter, PcConfig.Instance.GetDetectorType(detectors[0].Type.ApolloFullCode), detectors)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                windowSelectDetectorType.ShowDialog();

                // Reresh the List
                this.lbDetectorsScanning.Items.Refresh();
                foreach (var detectorEdited in detectors)
                {
                    this.lbDetectorsScanning.SelectedItems.Add(detectorEdited);
                }

                this.lbDetectorsScanning.UnselectAll();

                // Enable indicator for Specify button.
                this.CheckSpecifyScannedEnable();
            }
        }

        /// <summary>
        /// By Selection Changed check the remove button.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void lbDetectorsZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnRemoveSelection.IsEnabled = this.lbDetectorsZone.SelectedItems.Count > 0;
        }

        #endregion

        #region TextBoxes

        /// <summary>
        /// Check alphanumeric input StartScan.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void tbStartScan_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any non-digit is rejected.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Check alphanumeric input StopScan.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void tbStopScan_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Validate input for between 1 and 254.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void tbStartScan_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool valid = false;
            // Empty text fails TryParse; with MaxLength 3, values such as 0 or 255 to 999 are
            // flagged as invalid.
            if (int.TryParse(this.tbStartScan.Text, out int start) && (start >= 1 && start <= 254))
            {
                valid = true;
            }

            // Default Tooltip Error.
            System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
            toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

            // Display Errorr.
            this.tbStartScan.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            this.tbStartScan.ToolTip = valid ? null : toolTip;
        }

        /// <summary>
        /// Validate input for between 1 and 254.
        /// </summary>
        /// <param name="sender">Object that called the method.</param>
        /// <param name="e">Event triggered.</param>
        void tbStopScan_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool valid = false;
            if (int.TryParse(this.tbStopScan.Text, out int stop) && (stop >= 1 && stop <= 254))
            {
                valid = true;
            }

            // Default Tooltip Error.
            System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
            toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

            // Display Errorr.
            this.tbStopScan.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            this.tbStopScan.ToolTip = valid ? null : toolTip;
        }

        #endregion
        #endregion
    }
}
