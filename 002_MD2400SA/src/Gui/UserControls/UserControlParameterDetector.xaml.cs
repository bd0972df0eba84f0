/*
 * Edits the detectors of a ParameterSA. A filter picks a zone, group, type or level, and the
 * matching detectors fill lbDetectors. Selecting detectors runs lbDetectors_SelectionChanged,
 * which loads the values they share into the property controls while mLoading is set, so the
 * change handlers skip writing back. After that, each handler writes its control's value to all
 * selected detectors and sets mParameter.Dirty. A scan queues one type request per selected
 * detector in mScanning and sends them one at a time; PacketReceived records each reply before
 * sending the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.ContextMenus;
using MD2400SA.Gui.Windows;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Detector.NVM;
using MisaVia.Protocol;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// User control for the detector configuration
    /// </summary>
    public partial class UserControlParameterDetector : UserControlLanguageValidate
    {
        /// <summary>
        /// Set while lbDetectors_SelectionChanged or the sirene group rollback pushes detector
        /// values into the controls. Every change handler checks it and skips writing back, so
        /// loading a selection never edits a detector or marks the parameter dirty.
        /// </summary>
        private bool mLoading;
        /// <summary>
        /// True from the start of a scan until SetScanning(false). It picks the scan button's text
        /// in LanguageChanged, gates TimeoutCallBack and keeps the specify-scanned button disabled.
        /// </summary>
        private bool mIsScanning;
        /// <summary>
        /// Holds the zones, detectors, groups, levels and driver lines edited here. Every handler
        /// reads and writes through it and sets its Dirty flag after a change.
        /// </summary>
        private ParameterSA mParameter;
        /// <summary>
        /// Control values offered by cbControl. lbDetectors_SelectionChanged searches this list for
        /// the shared Control value to find the combo index.
        /// </summary>
        private List<ControlValue> mControlValues;
        /// <summary>
        /// Pending type requests, one per detector selected when the scan started. AskDetectorType
        /// takes one per reply; stopping the scan clears whatever is left.
        /// </summary>
        private Queue<SendValue> mScanning;
        /// <summary>
        /// Context menu of the address label. lblAddressValue_MouseDown loads it with the free
        /// addresses, and the chosen address is reported to AddresChanged.
        /// </summary>
        private ContextMenuSelection mAddressSelection;

        public UserControlParameterDetector(ParameterSA parameter)
        {
            InitializeComponent();

            mLoading = false;
            mIsScanning = false;
            mParameter = parameter;
            mScanning = new Queue<SendValue>();
            CheckValid += UserControlParameterDetector_CheckValid;
            // Handlers are wired before the combo boxes are filled, so the selections made below
            // already reach them; mLoading is false at this point.
            LoadChangedEvents();
            // Resets every detector's scan status to NOT, so no scan result is shown until a new
            // scan runs.
            ClearVisibility();

            // The customer code checkbox is only shown for admin configurations; Hidden keeps its
            // layout space.
            cbCustomerCodeDetection.Visibility = PcConfig.Instance.Admin ? Visibility.Visible : Visibility.Hidden;
            cbGroupDependant.ItemsSource = mParameter.Groups;
            cbLevel.ItemsSource = mParameter.Levels;
            // Index 0 of cbGroup is a Group numbered 0 labelled none, followed by the real groups
            // in list order. lbDetectors_SelectionChanged relies on this when it maps group 0 to
            // index 0.
            cbGroup.Items.Add(new Group(0) { Name = PcConfig.Instance.GetString("none") });
            mParameter.Groups.ForEach(g => cbGroup.Items.Add(g));
            // cbType lists the configured types in the same order as PcConfig.Instance.Detectors,
            // so an index into that list is also a cbType index. lbDetectors_SelectionChanged uses
            // this.
            PcConfig.Instance.Detectors.ForEach(dt => cbType.Items.Add(dt));
            PcConfig.Instance.Behaviour.ForEach(beh => cbBehaviour.Items.Add(beh));

            mControlValues = mParameter.GetControlValuesDetector();
            cbControl.DisplayMemberPath = "Name";
            cbControl.ItemsSource = mControlValues;

            // Scans and evacuation intervention both offer the integers 1 to 9. The items are
            // boxed ints, which their handlers cast back with (int).
            for (int i = 1; i < 10; i++)
            {
                cbScans.Items.Add(i);
                cbEvacIntervention.Items.Add(i);
            }
            cbSireneGroup.DisplayMemberPath = "Name";
            // cbSireneGroup offers none with value 0 first, then one entry for each value from 112
            // to 126, 16 entries in all. CbSireneGroup_SelectionChanged reads the Value of the
            // chosen entry.
            cbSireneGroup.Items.Add(new ControlValue(0, PcConfig.Instance.GetString("none"), true));
            for (int i = 112; i < 127; i++)
            {
                cbSireneGroup.Items.Add(new ControlValue(i, i.ToString(), false));
            }

            // The menu reports the picked address to AddresChanged.
            mAddressSelection = new ContextMenuSelection(15, AddresChanged);
            lblAddressValue.ContextMenu = mAddressSelection;

            // Each filter ties three delegates together. FillFilter fills cbFilterValue, GetValue
            // turns the chosen value item into an int, and FillValue returns the detectors
            // matching that int. The zone filter is added first, so index 0 means the zone filter
            // in btnAdd_Click and LoadDetectorExtern.
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("zone")
            {
                FillFilter = FillZone,
                GetValue = GetValueZone,
                FillValue = GetDetectorZone
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("group")
            {
                FillFilter = FillGroup,
                GetValue = GetValueGroup,
                FillValue = GetDetectorGroup
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("type")
            {
                FillFilter = FillType,
                GetValue = GetValueType,
                FillValue = GetDetectorType
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("level")
            {
                FillFilter = FillLevel,
                GetValue = GetValueLevel,
                FillValue = GetDetectorLevel
            });
            // The control starts on the zone filter.
            cbFilterDetector.SelectedIndex = 0;
        }

        protected override void CentralConnected(object sender, bool i)
        {
            // The scan button follows the connection flag passed in, whatever the current
            // selection.
            btnScan.IsEnabled = i;
        }

        //--------------------------------------------------------------------------------------------------------------
        #region Events
        //--------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Event when check valid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="i"></param>
        private void UserControlParameterDetector_CheckValid(object sender, bool i)
        {
            // Handles the base class CheckValid event. While i is false, filtering, adding,
            // removing and select-all are disabled, and scanning also needs
            // PcConfig.Instance.Connected. lbDetectors stays enabled whenever CheckControlInvalid
            // reports it as an invalid control; otherwise it follows i.
            cbFilterDetector.IsEnabled = i;
            cbFilterValue.IsEnabled = i;
            btnAdd.IsEnabled = i;
            btnRemove.IsEnabled = i;
            btnSelectAll.IsEnabled = i;
            btnScan.IsEnabled = (i ? PcConfig.Instance.Connected : false);
            lbDetectors.IsEnabled = CheckControlInvalid(lbDetectors) ? true : i;
        }

        /// <summary>
        /// Event when packet received
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="i"></param>
        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            // Only replies in the PcConfig group with code 71 are handled, and other packets are
            // ignored. The body carries the zone in byte 2, the address merged from bytes 1 and 0,
            // and the scanned type code merged from the nibble bytes 6, 5, 4 and 3.
            IoPacket packet = new IoPacket(i.Packet);

            if (packet.Group == (byte)IoGroup.PcConfig && packet.Code == 71)
            {
                Zone zone = mParameter.Zones.Find(z => z.Number == packet.Body[2]);
                if (zone != null)
                {
                    Detector detector = zone.Detectors.Find(d => d.Address == Utils.MergeValue(packet.Body[1], packet.Body[0]));
                    if (detector != null)
                    {
                        // A merged code equal to 0x7F7F marks the detector ABSENT. Any other code
                        // is looked up with GetDetectorType, and the first candidate type is
                        // applied through ChangeDetectorType.
                        if (Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]) != 0x7F7F)
                        {
                            List<DetectorType> scannedDetector = PcConfig.Instance.GetDetectorType(
                                Utils.MergeNibblesToShort(packet.Body[6], packet.Body[5], packet.Body[4], packet.Body[3]), false);
                            Tuple<bool, bool> condition = mParameter.ChangeDetectorType(detector, scannedDetector.First());
                            // The status is only set when ChangeDetectorType reports success in
                            // Item1. More than one candidate type gives MULTI, which enables
                            // choosing the exact type later; one candidate gives NORMAL.
                            if (condition.Item1)
                            {
                                detector.Scanned = scannedDetector.Count > 1 ? ScannedStatus.MULTI : ScannedStatus.NORMAL;
                            }
                        }
                        else
                        {
                            detector.Scanned = ScannedStatus.ABSENT;
                        }
                    }
                }
                // Progress advances and the next request is sent for every handled reply, even
                // when the zone or detector was not found, so the bar stays in step with the
                // replies.
                pbScanning.Value++;
                AskDetectorType();
            }
        }

        /// <summary>
        /// Language changed event
        /// </summary>
        /// <param name="sender"></param>
        protected override void LanguageChanged(object sender)
        {
            lblSelection.Content = PcConfig.Instance.GetString("selection");
            lblFilter.Content = PcConfig.Instance.GetString("filter");

            btnAddText.Text = PcConfig.Instance.GetString("add");
            btnRemoveText.Text = PcConfig.Instance.GetString("remove");

            // The scan button doubles as the stop button while scanning; SetScanning calls this
            // method again to switch its text.
            btnScan.Content = PcConfig.Instance.GetString(mIsScanning ? "stop" : "ask_detector_type");
            btnSelectAll.Content = PcConfig.Instance.GetString("select_all");
            btnSpecifyScanned.Content = PcConfig.Instance.GetString("specify_scanned_type");
            ttSpecifyScanned.Content = PcConfig.Instance.GetString("specify_scanned_type_tt");

            lblProperties.Content = PcConfig.Instance.GetString("properties");
            cbActive.Text = PcConfig.Instance.GetString("active");
            // LED and I.S. are fixed labels and are not looked up in the string table.
            cbLED.Text = "LED";
            cbWireless.Text = PcConfig.Instance.GetString("wireless");
            cbIS.Text = "I.S.";
            cbCustomerCodeDetection.Text = PcConfig.Instance.GetString("customer_code");
            lblName.Content = PcConfig.Instance.GetString("name");
            lblAddress.Content = PcConfig.Instance.GetString("address");
            lblGroup.Content = PcConfig.Instance.GetString("group");
            lblLevel.Content = PcConfig.Instance.GetString("level");
            lblType.Content = PcConfig.Instance.GetString("type");
            lblBehaviour.Content = PcConfig.Instance.GetString("behaviour");
            lblControl.Content = PcConfig.Instance.GetString("control");
            lblGroupDependant.Content = PcConfig.Instance.GetString("group_dependant");
            lblScans.Content = PcConfig.Instance.GetString("scans");
            lblEvacIntervention.Content = PcConfig.Instance.GetString("evacuation_intervention");
            lblSireneGroup.Content = PcConfig.Instance.GetString("sirene_group");
            lblTimeOutService.Content = PcConfig.Instance.GetString("time_out_service");
            lblMode.Content = PcConfig.Instance.GetString("mode");

            ttFilterName.Content = PcConfig.Instance.GetString("filter_name_tt");
            ttFilterValue.Content = PcConfig.Instance.GetString("filter_value_tt");
            ttAddDetector.Content = PcConfig.Instance.GetString("add_detector_tt");
            ttRemoveDetector.Content = PcConfig.Instance.GetString("remove_detector_tt");
            ttSelectAll.Content = PcConfig.Instance.GetString("select_all_detector_tt");
            ttScanDetector.Content = PcConfig.Instance.GetString("detector_scan_tt");
            cbActive.ToolTipText = PcConfig.Instance.GetString("active_tt");
            cbLED.ToolTipText = PcConfig.Instance.GetString("led_tt");
            cbWireless.ToolTipText = PcConfig.Instance.GetString("wireless_tt");
            cbIS.ToolTipText = PcConfig.Instance.GetString("is_tt");
            tbName.ToolTipTextBox = PcConfig.Instance.GetString("name_detector_tt");
            tbName.ToolTipImage = PcConfig.Instance.GetString("invalid_value");
            ttGroup.Content = PcConfig.Instance.GetString("group_detector_tt");
            ttLevel.Content = PcConfig.Instance.GetString("level_detector_tt");
            ttType.Content = PcConfig.Instance.GetString("type_detector_tt");
            ttControl.Content = PcConfig.Instance.GetString("control_detector_tt");
            ttBehaviour.Content = PcConfig.Instance.GetString("behaviour_detector_tt");
            ttGroupDependant.Content = PcConfig.Instance.GetString("group_dependant_tt");
            ttTimeOutService.Content = PcConfig.Instance.GetString("time_out_service_detector_tt");
            ttTimeOutServiceFault.Content = PcConfig.Instance.GetString("invalid_value");
            ttScans.Content = PcConfig.Instance.GetString("scans_detector_tt");
            ttEvacIntervantion.Content = PcConfig.Instance.GetString("evac_intervention_detector_tt");
            ttSireneGroup.Content = PcConfig.Instance.GetString("sirene_group_detector_tt");
            ttMode.Content = PcConfig.Instance.GetString("mode_detector_tt");
        }
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Public Methods
        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Load detector when user click on the graphical pannel
        /// </summary>
        /// <param name="det"></param>
        public void LoadDetectorExtern(Detector det)
        {
            if (det != null)
            {
                // Only a detector found by zone and address in mParameter is selected. Position
                // Zone - 1 in the value list is chosen, so zone 3 selects index 2. The list is
                // refilled before the item is selected and scrolled into view.
                Detector detector = mParameter.DetectorExist(det.Zone, det.Address);
                if (detector != null)
                {
                    cbFilterValue.SelectedIndex = det.Zone - 1;
                    lbDetectors.SelectedItem = detector;
                    lbDetectors.ScrollIntoView(detector);
                }
            }
        }

        #endregion
        //--------------------------------------------------------------------------------------------------------------
        #region Private Methods
        //--------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Address control changed
        /// </summary>
        /// <param name="value"></param>
        private void AddresChanged(int value)
        {
            // Called with the address picked from the address menu. lblAddressValue_MouseDown
            // fills and opens that menu when exactly one detector is selected, and the first
            // selected detector is the one changed.
            Detector detector = (Detector)lbDetectors.SelectedItems[0];
            bool callDone = true;
            // Driver lines at the detector's zone and old address need a decision first. Yes moves
            // them to the new address, No deletes them, and Cancel or closing the box leaves
            // everything unchanged. These lookups run before detector.Address is reassigned, so
            // they still match the old address.
            if (mParameter.Drivers.Exists(dl => dl.Zone == detector.Zone && dl.Address == detector.Address))
            {
                switch (System.Windows.MessageBox.Show(string.Format(PcConfig.Instance.GetString("detector_address_control_warning_x"), detector.FullName),
                    PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
                {
                    case MessageBoxResult.Yes:
                        mParameter.Drivers.FindAll(dl => dl.Zone == detector.Zone && dl.Address == detector.Address).ForEach(d => d.Address = value);
                        break;
                    case MessageBoxResult.No:
                        mParameter.Drivers.RemoveAll(dl => dl.Zone == detector.Zone && dl.Address == detector.Address);
                        break;
                    default:
                        callDone = false;
                        break;
                }
            }
            if (callDone)
            {
                detector.Address = value;
                mParameter.AddDetectors(detector.Zone, new List<Detector>(), false, false, false);
                mParameter.Dirty = true;
                lblAddressValue.Content = value;
                // The list is re-sorted by zone, then address, so the detector moves to its new
                // place. For example, changing address 5 to 40 moves it below address 30 of the
                // same zone.
                lbDetectors.Items.SortDescriptions.Clear();
                lbDetectors.Items.SortDescriptions.Add(new SortDescription("Zone", ListSortDirection.Ascending));
                lbDetectors.Items.SortDescriptions.Add(new SortDescription("Address", ListSortDirection.Ascending));
                lbDetectors.Items.Refresh();
            }
        }

        /// <summary>
        /// Ask detector type
        /// </summary>
        private void AskDetectorType()
        {
            // Sends the next queued request, with TimeoutCallBack for a missing reply;
            // PacketReceived calls this again for each reply. With the queue empty, the scan ends:
            // the multi-type border is updated and SetScanning(false) restores the controls.
            if (mScanning.Count > 0)
            {
                PcConfig.Instance.Serial.Send(mScanning.Dequeue(), TimeoutCallBack);
            }
            else
            {
                CheckMultiScan();
                SetScanning(false);
            }
        }

        /// <summary>
        /// Clear visibility
        /// </summary>
        private void ClearVisibility()
        {
            // Walks every zone, not only the listed detectors.
            mParameter.Zones.ForEach(z => z.Detectors.ForEach(d => d.Scanned = ScannedStatus.NOT));
        }

        /// <summary>
        /// Check if multi scan detector exist
        /// </summary>
        private void CheckMultiScan()
        {
            // The list border turns red while any detector in any zone is MULTI, not only the
            // listed ones. The list's validation is recorded as true either way.
            borderDetectors.BorderBrush = new SolidColorBrush(mParameter.Zones.Exists(z => z.Detectors.Exists(d => d.Scanned == ScannedStatus.MULTI)) ? Colors.Red : Colors.Transparent);
            SetValidation(lbDetectors, true);
        }

        /// <summary>
        /// Check if we can specify scanned
        /// </summary>
        private void CheckSpecifyScannedEnable()
        {
            // Specifying the scanned type needs a non-empty selection, no scan running, every
            // selected detector MULTI, and all of them sharing the first one's ApolloCode. For
            // example, two MULTI detectors with the same ApolloCode enable it; adding a NORMAL one
            // disables it.
            List<Detector> selectedDetectors = lbDetectors.SelectedItems.Cast<Detector>().ToList();
            btnSpecifyScanned.IsEnabled = !mIsScanning && selectedDetectors.Count(d => d.Scanned == ScannedStatus.MULTI) == selectedDetectors.Count && //All Multi
                !selectedDetectors.Any(d => d.Type.ApolloCode != selectedDetectors[0].Type.ApolloCode) && selectedDetectors.Count > 0; // All same TypeApollo code
        }

        /// <summary>
        /// Check group errors
        /// </summary>
        /// <param name="groupBorder"></param>
        /// <param name="show_error"></param>
        private void CheckGroupErrors(Border groupBorder, bool show_error)
        {
            // An empty selection counts as valid. Otherwise ValidGroups checks the selected
            // detectors, with show_error passed on to it. The border turns red when the check
            // fails, and the result is registered through SetValidation.
            bool result = true;
            if (lbDetectors.SelectedItems.Count > 0)
            {
                result = mParameter.ValidGroups(lbDetectors.SelectedItems.Cast<Detector>().ToList(), show_error);
            }
            groupBorder.BorderBrush = new SolidColorBrush(result ? Colors.Transparent : Colors.Red);
            SetValidation(groupBorder, result);
        }

        /// <summary>
        /// Load events
        /// </summary>
        private void LoadChangedEvents()
        {
            // Wires the property controls to their change handlers and sets their display paths
            // and length limits.
            cbFilterDetector.DisplayMemberPath = "Name";

            cbActive.CheckedChanged += CbActive_Changed;
            cbLED.CheckedChanged += CbLED_Changed;
            cbWireless.CheckedChanged += CbWireless_Changed;
            cbIS.CheckedChanged += CbIS_Changed;
            cbCustomerCodeDetection.CheckedChanged += CbCustomerCodeDetection_Changed;

            tbName.MaxLength = Constants.DETECTOR_MAX_LENGTH;
            // tbName asks ChangeNameCheck before treating a text change as an edit, reports
            // validity and text through ChangeNameCallBack, and calls ChangeNameDone from its
            // TimerElapsed hook.
            tbName.TextChangedCheck = ChangeNameCheck;
            tbName.CallBack = ChangeNameCallBack;
            tbName.TimerElapsed = ChangeNameDone;

            cbGroup.SelectionChanged += CbGroup_SelectionChanged;
            cbGroup.DisplayMemberPath = "FullName";

            cbLevel.SelectionChanged += CbLevel_SelectionChanged;
            cbLevel.DisplayMemberPath = "FullName";

            // Type changes are handled on DropDownClosed, so a new type is applied once, when the
            // list closes, rather than on each selection step.
            cbType.DropDownClosed += CbType_DropDownClosed;
            cbType.DisplayMemberPath = "Name";

            cbControl.SelectionChanged += CbControl_SelectionChanged;

            cbBehaviour.SelectionChanged += CbBehaviour_SelectionChanged;
            cbBehaviour.DisplayMemberPath = "Name";

            cbGroupDependant.SelectionChanged += CbGroupDependant_SelectionChanged;
            cbGroupDependant.DisplayMemberPath = "FullName";

            // The time-out box takes at most three characters; TbTimeOutService_TextChanged
            // enforces the range 1 to 127.
            tbTimeOutService.MaxLength = 3;
            tbTimeOutService.TextChanged += TbTimeOutService_TextChanged;

            cbScans.SelectionChanged += CbScans_SelectionChanged;

            cbEvacIntervention.SelectionChanged += CbEvacIntervention_SelectionChanged;

            cbSireneGroup.SelectionChanged += CbSireneGroup_SelectionChanged;

            cbMode.SelectionChanged += CbMode_SelectionChanged;
        }

        /// <summary>
        /// Timeout call back
        /// </summary>
        /// <param name="data"></param>
        private void TimeoutCallBack(List<byte> data)
        {
            // A timeout during a running scan stops it before the error is shown, so the controls
            // are usable again when the message appears.
            if (mIsScanning)
            {
                SetScanning(false);
                System.Windows.MessageBox.Show(PcConfig.Instance.GetString("error_scanning_timeout"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Set scanning
        /// </summary>
        /// <param name="on"></param>
        private void SetScanning(bool on)
        {
            // Starting needs a selection and a connection; otherwise go stays false and nothing
            // changes. For example, three selected detectors queue three requests, the progress
            // bar runs from 0 to 3, and the first request is sent at once.
            bool go = false;
            if (on)
            {
                // Start scanning
                // Check if any item is selected
                if (lbDetectors.SelectedItems.Count > 0 && PcConfig.Instance.Connected)
                {
                    foreach (Detector d in lbDetectors.SelectedItems)
                    {
                        mScanning.Enqueue(PcConfigSA.AskDetectorType(d.Zone, d.Address, 0));
                    }
                    pbScanning.Value = 0;
                    pbScanning.Maximum = mScanning.Count;
                    AskDetectorType();
                    go = true;
                    // The flag is set after the first request has been sent.
                    mIsScanning = true;
                }
            }
            else
            {
                // Stop
                lbDetectors.Items.Refresh();
                // Stopping refreshes the list, reloads the controls for the still-selected
                // detectors, drops any unsent requests and then clears the selection.
                if (lbDetectors.SelectedItems.Count > 0)
                {
                    lbDetectors_SelectionChanged(null, null);
                }
                mScanning.Clear();
                go = true;
                mIsScanning = false;
                lbDetectors.SelectedItems.Clear();
            }

            // Editing controls are disabled while scanning and re-enabled on stop. LanguageChanged
            // then relabels the scan button as stop or ask type.
            if (go)
            {
                cbFilterValue.IsEnabled = !on;
                cbFilterDetector.IsEnabled = !on;
                lbDetectors.IsEnabled = !on;
                pnlProperties.IsEnabled = !on;
                btnAdd.IsEnabled = !on;
                btnRemove.IsEnabled = !on;
                cbFilterDetector.IsEnabled = !on;
                cbFilterValue.IsEnabled = !on;
                LanguageChanged(this);
            }
        }

        /// <summary>
        /// Fill none
        /// </summary>
        private void FillNone()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add("---");
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Fill zone filter
        /// </summary>
        private void FillZone()
        {
            // Lists every zone and selects the first one.
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            mParameter.Zones.ForEach(z => cbFilterValue.Items.Add(z));
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Fill group filter
        /// </summary>
        private void FillGroup()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            mParameter.Groups.ForEach(g => cbFilterValue.Items.Add(g));
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Fill type filter
        /// </summary>
        private void FillType()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "Name";

            // Only types used by at least one detector are listed, in configuration order. For
            // example, detectors with type codes 3, 3 and 7 list the two configured types with
            // codes 3 and 7.
            List<int> typeCodes = new List<int>();
            mParameter.Zones.ForEach(z => z.Detectors.ForEach(d => typeCodes.Add(d.Type.TypeCode)));

            PcConfig.Instance.Detectors.FindAll(d => typeCodes.Distinct().Contains(d.TypeCode)).ForEach(dt => cbFilterValue.Items.Add(dt));
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Fill level filter
        /// </summary>
        private void FillLevel()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            mParameter.Levels.ForEach(l => cbFilterValue.Items.Add(l));
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Get value of No Filter
        /// </summary>
        /// <param name="b"></param>
        /// <returns>0</returns>
        private int GetValueNone(object b)
        {
            return 0;
        }

        /// <summary>
        /// Get value of zone filter
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private int GetValueZone(object b)
        {
            // These value getters turn the chosen cbFilterValue item into the int that the
            // matching FillValue delegate filters by: zone number, group number, type code or
            // level number.
            return (b as Zone).Number;
        }

        /// <summary>
        /// Get value of group filter
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private int GetValueGroup(object b)
        {
            return (b as Group).Number;
        }

        /// <summary>
        /// Get value of type filter
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private int GetValueType(object b)
        {
            return (b as DetectorType).TypeCode;
        }

        /// <summary>
        /// Get value of level filter
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private int GetValueLevel(object b)
        {
            return (b as Level).Number;
        }

        /// <summary>
        /// Get detectors
        /// </summary>
        /// <param name="dummy"></param>
        /// <returns>List of detectors</returns>
        private List<Detector> GetDetector(object o, int dummy)
        {
            List<Detector> result = new List<Detector>();
            mParameter.Zones.ForEach(z => result.AddRange(z.Detectors));
            return result;
        }

        /// <summary>
        /// Get detector for zone
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        private List<Detector> GetDetectorZone(object o, int zone)
        {
            List<Detector> result = new List<Detector>();
            // Returns the detectors of the zone with that number, or an empty list when no zone
            // has it.
            if (mParameter.Zones.Exists(z => z.Number == zone))
            {
                result.AddRange(mParameter.Zones.Find(z => z.Number == zone).Detectors);
            }
            return result;
        }

        /// <summary>
        /// Get detector for group
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private List<Detector> GetDetectorGroup(object o, int group)
        {
            List<Detector> result = new List<Detector>();
            // Group, type and level lookups collect matching detectors from all zones, in zone
            // order.
            mParameter.Zones.ForEach(z => result.AddRange(z.Detectors.FindAll(d => d.Group == group)));
            return result;
        }

        /// <summary>
        /// Get detector for type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private List<Detector> GetDetectorType(object o, int type)
        {
            List<Detector> result = new List<Detector>();
            mParameter.Zones.ForEach(z => result.AddRange(z.Detectors.FindAll(d => d.Type.TypeCode == type)));
            return result;
        }

        /// <summary>
        /// Get detector for level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private List<Detector> GetDetectorLevel(object o, int level)
        {
            List<Detector> result = new List<Detector>();
            mParameter.Zones.ForEach(z => result.AddRange(z.Detectors.FindAll(d => d.Level == level)));
            return result;
        }
        #endregion
        //--------------------------------------------------------------------------------------------------------------
        #region GUI Events
        //--------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Filter detector changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbFilterDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs the chosen filter's FillFilter, which replaces the value list. Setting the
            // index to -1, as btnAdd_Click and btnRemove_Click do, skips the refill.
            if (cbFilterDetector.SelectedIndex != -1)
            {
                (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).FillFilter();
            }
        }

        /// <summary>
        /// Detector filter value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbFilterValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbFilterDetector.SelectedIndex != -1)
            {
                // With no value item selected, the filter runs with 0.
                int value = 0;
                if (cbFilterValue.SelectedItem != null)
                {
                    value = (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).GetValue(cbFilterValue.SelectedItem);
                }
                // Rebuilds lbDetectors from the chosen filter and value; the first FillValue
                // argument is always 0.
                lbDetectors.Items.Clear();
                (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).FillValue(0, value).ForEach(d => lbDetectors.Items.Add(d));
                btnSelectAll.IsEnabled = lbDetectors.Items.Count > 0;
                // Called directly so the controls reload for the now empty selection.
                lbDetectors_SelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Click on ask detectors types button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            // Toggles: starts a scan when idle and stops it when running.
            SetScanning(!mIsScanning);
        }

        /// <summary>
        /// Click on select all button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            lbDetectors.SelectAll();
        }

        /// <summary>
        /// Click on Add button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // With the zone filter active, value is the chosen entry's index + 1, handed to
            // WindowAddDetector as the zone; with any other filter it is 0.
            int value = 0;
            if (cbFilterDetector.SelectedIndex == 0)
            {
                value = cbFilterValue.SelectedIndex + 1;
            }

            WindowAddDetector wad = new WindowAddDetector(mParameter, value)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            wad.ShowDialog();

            int index = cbFilterDetector.SelectedIndex;
            int index2 = cbFilterValue.SelectedIndex;
            // After the dialog, the zone filter switches to the dialog's zone. For example,
            // viewing zone 2 (index 1) and adding to zone 4 selects index 3.
            if (cbFilterDetector.SelectedIndex == 0 && cbFilterValue.SelectedIndex != wad.Zone - 1)
            {
                index2 = wad.Zone - 1;
            }
            // Setting -1 and then the old index forces FillFilter to run again, so the value list
            // and detector list show the new detectors.
            cbFilterDetector.SelectedIndex = -1;
            cbFilterDetector.SelectedIndex = index;
            cbFilterValue.SelectedIndex = index2;
        }

        /// <summary>
        /// Click on Remove button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Only when RemoveDetectors reports a removal are the filter and value reselected, as
            // after adding, the multi-scan border rechecked and the parameter marked dirty.
            if (mParameter.RemoveDetectors(lbDetectors.SelectedItems.Cast<Detector>().ToList()))
            {
                int filter = cbFilterDetector.SelectedIndex;
                int value = cbFilterValue.SelectedIndex;
                cbFilterDetector.SelectedIndex = -1;
                cbFilterDetector.SelectedIndex = filter;
                cbFilterValue.SelectedIndex = value;
                CheckMultiScan();
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Click to specify if a detectors has been scanned with multi type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSpecifyScanned_Click(object sender, RoutedEventArgs e)
        {
            if (lbDetectors.SelectedItems.Count > 0)
            {
                // The candidate types come from the first selected detector's ApolloFullCode, and
                // all selected detectors go to the dialog. CheckSpecifyScannedEnable keeps this
                // button enabled only when they share an ApolloCode.
                Detector firstDet = lbDetectors.SelectedItems[0] as Detector;
                new WindowSelectDetectorType(mParameter, PcConfig.Instance.GetDetectorType(firstDet.Type.ApolloFullCode, false),
                    lbDetectors.SelectedItems.Cast<Detector>().ToList())
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                }.ShowDialog();
                // Afterwards the list is redrawn and unselected, and the border and button state
                // are rechecked.
                lbDetectors.Items.Refresh();
                lbDetectors.UnselectAll();
                CheckMultiScan();
                CheckSpecifyScannedEnable();
            }
        }

        /// <summary>
        /// Detector clicked in the detector list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbDetectors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Loads the shared state of the selected detectors into every control while mLoading
            // is set, so the change handlers do not write back. Other handlers also call it
            // directly with null arguments to reload after edits.
            List<Detector> selectedDetectors = lbDetectors.SelectedItems.Cast<Detector>().ToList();
            btnScan.IsEnabled = selectedDetectors.Count > 0 && PcConfig.Instance.Connected;
            mLoading = true;
            cbActive.IsEnabled = selectedDetectors.Count > 0;
            // Rule for each flag: OFF when no selected detector has it, which includes an empty
            // selection; ON when all have it; NONE when mixed. For example, two of three active
            // detectors give NONE.
            if (!selectedDetectors.Exists(d => d.Active))
            {
                cbActive.Status = UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.OFF;
            }
            else
            {
                cbActive.Status = selectedDetectors.Exists(d => !d.Active) ? UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.NONE : UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.ON;
            }
            // LED, wireless, I.S. and customer code are enabled only when at least one selected
            // detector's type supports them.
            cbLED.IsEnabled = selectedDetectors.Exists(d => d.Type.Led);
            if (!selectedDetectors.Exists(d => d.LED))
            {
                cbLED.Status = UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.OFF;
            }
            else
            {
                cbLED.Status = selectedDetectors.Exists(d => !d.LED) ? UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.NONE : UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.ON;
            }
            cbWireless.IsEnabled = selectedDetectors.Exists(d => d.Type.Wireless);
            if (!selectedDetectors.Exists(d => d.Wireless))
            {
                cbWireless.Status = UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.OFF;
            }
            else
            {
                cbWireless.Status = selectedDetectors.Exists(d => !d.Wireless) ? UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.NONE : UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.ON;
            }
            cbIS.IsEnabled = selectedDetectors.Exists(d => d.Type.IS);
            if (!selectedDetectors.Exists(d => d.IS))
            {
                cbIS.Status = UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.OFF;
            }
            else
            {
                cbIS.Status = selectedDetectors.Exists(d => !d.IS) ? UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.NONE : UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.ON;
            }
            cbCustomerCodeDetection.IsEnabled = selectedDetectors.Exists(d => d.Type.NVM != null);
            if (!selectedDetectors.Exists(d => d.CustomerCodeDetection))
            {
                cbCustomerCodeDetection.Status = UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.OFF;
            }
            else
            {
                cbCustomerCodeDetection.Status = selectedDetectors.Exists(d => !d.CustomerCodeDetection) ? UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.NONE : UserControlThreeStateCheckBoxOnlyToggle.ThreeStateStatus.ON;
            }
            tbName.IsEnabled = selectedDetectors.Count > 0;
            // Value fields follow one rule: they show the first detector's value only when every
            // selected detector shares it, and show empty text or index -1 otherwise.
            tbName.Text = selectedDetectors.Any(d => d.Name != selectedDetectors[0].Name) || selectedDetectors.Count == 0 ? string.Empty : selectedDetectors[0].Name;
            // The address is shown only for a single selection, because the address menu changes
            // one detector at a time.
            lblAddressValue.Content = selectedDetectors.Count == 1 ? selectedDetectors[0].Address.ToString() : string.Empty;
            lblAddressValue.Visibility = selectedDetectors.Count == 1 ? Visibility.Visible : Visibility.Collapsed;
            cbGroup.IsEnabled = selectedDetectors.Count > 0;
            // Group 0 maps to the none entry at index 0; any other number maps to that group's
            // position in cbGroup.
            cbGroup.SelectedIndex = selectedDetectors.Any(d => d.Group != selectedDetectors[0].Group) || selectedDetectors.Count == 0 ? -1 :
                selectedDetectors[0].Group == 0 ? 0 : cbGroup.Items.IndexOf(mParameter.Groups.Find(g => g.Number == selectedDetectors[0].Group));
            cbLevel.IsEnabled = selectedDetectors.Count > 0;
            cbLevel.SelectedIndex = selectedDetectors.Any(d => d.Level != selectedDetectors[0].Level) || selectedDetectors.Count == 0 ? -1 :
                cbLevel.Items.IndexOf(mParameter.Levels.Find(lvl => lvl.Number == selectedDetectors[0].Level));
            cbType.IsEnabled = selectedDetectors.Count > 0;
            // The index is taken from PcConfig.Instance.Detectors, which has the same order as
            // cbType's items.
            cbType.SelectedIndex = selectedDetectors.Any(d => d.Type.TypeCode != selectedDetectors[0].Type.TypeCode) || selectedDetectors.Count == 0 ? -1 :
                PcConfig.Instance.Detectors.IndexOf(PcConfig.Instance.Detectors.Find(dt => dt.TypeCode == selectedDetectors[0].Type.TypeCode));
            // Behaviour only considers detectors whose type CanHaveNonStandardBehaviour accepts.
            // Other detectors neither enable the combo nor affect the shared value.
            cbBehaviour.IsEnabled = selectedDetectors.Exists(d => mParameter.CanHaveNonStandardBehaviour(d.Type));
            List<Detector> nonSounderDetectors = selectedDetectors.FindAll(d => mParameter.CanHaveNonStandardBehaviour(d.Type));
            cbBehaviour.SelectedIndex = nonSounderDetectors.Any(d => d.Behaviour != nonSounderDetectors[0].Behaviour) || nonSounderDetectors.Count == 0 ? -1 :
                cbBehaviour.Items.IndexOf(PcConfig.Instance.Behaviour.Find(beh => beh.Value == nonSounderDetectors[0].Behaviour));
            // Control is enabled when at least one selected detector's behaviour CanHaveControl
            // accepts.
            cbControl.IsEnabled = selectedDetectors.Count > 0 && selectedDetectors.Exists(d => mParameter.CanHaveControl(d.Behaviour));
            cbControl.SelectedIndex = selectedDetectors.Any(d => d.Control != selectedDetectors[0].Control) || selectedDetectors.Count == 0 ? -1 :
                cbControl.Items.IndexOf(mControlValues.FirstOrDefault(v => v.Value == selectedDetectors[0].Control));
            // The dependent group considers only DEPENDANT and TIME_OUT_SERVICE detectors, and the
            // time-out text considers only TIME_OUT_SERVICE ones.
            cbGroupDependant.IsEnabled = selectedDetectors.Exists(d => d.Behaviour == DetectorBehaviour.DEPENDANT ||
                            d.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE);
            List<Detector> dependantDetectors = selectedDetectors.FindAll(d => d.Behaviour == DetectorBehaviour.DEPENDANT ||
                                d.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE);
            cbGroupDependant.SelectedIndex = dependantDetectors.Any(d => d.GroupDependant != dependantDetectors[0].GroupDependant) || dependantDetectors.Count == 0 ? -1 :
                cbGroupDependant.Items.IndexOf(mParameter.Groups.Find(g => g.Number == dependantDetectors[0].GroupDependant));
            tbTimeOutService.IsEnabled = selectedDetectors.Exists(d => d.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE);
            List<Detector> timedOutDetectors = selectedDetectors.FindAll(d => d.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE);
            tbTimeOutService.Text = timedOutDetectors.Any(d => d.TimeOutService != timedOutDetectors[0].TimeOutService) || timedOutDetectors.Count == 0 ? string.Empty :
                timedOutDetectors[0].TimeOutService.ToString();
            // Scans and evacuation intervention are enabled only when some selected detector is
            // not of a BEAM icon type; evacuation also needs CanHaveEvacIntervention. When
            // disabled they show -1. The items are the ints 1 to 9, so the value 4 gives index 3.
            cbScans.IsEnabled = selectedDetectors.Count > 0 && selectedDetectors.Exists(d => d.Type.Image != DetectorTypeIcon.BEAM);
            cbScans.SelectedIndex = selectedDetectors.Any(d => d.Scans != selectedDetectors[0].Scans) || selectedDetectors.Count == 0 || !cbScans.IsEnabled ? -1 :
                cbScans.Items.IndexOf(selectedDetectors[0].Scans);
            cbEvacIntervention.IsEnabled = selectedDetectors.Count > 0 && selectedDetectors.Exists(d => mParameter.CanHaveEvacIntervention(d.Behaviour) && d.Type.Image != DetectorTypeIcon.BEAM);
            cbEvacIntervention.SelectedIndex = selectedDetectors.Any(d => d.EvacIntervention != selectedDetectors[0].EvacIntervention) || selectedDetectors.Count == 0 || !cbEvacIntervention.IsEnabled ? -1 :
                cbEvacIntervention.Items.IndexOf(selectedDetectors[0].EvacIntervention);
            cbSireneGroup.IsEnabled = selectedDetectors.Exists(d => d.Type.SireneGroup);
            List<Detector> sireneDetectors = selectedDetectors.FindAll(d => d.Type.SireneGroup);
            // The sirene group index is found by looking up a ControlValue built from the shared
            // number.
            cbSireneGroup.SelectedIndex = sireneDetectors.Any(d => d.SireneGroupNumber != sireneDetectors[0].SireneGroupNumber) || sireneDetectors.Count == 0 ? -1 :
                cbSireneGroup.Items.IndexOf(new ControlValue(sireneDetectors[0].SireneGroupNumber, string.Empty, true));

            // Mode applies to detectors whose type has NVM data, and only when all of them share
            // the first one's ApolloFullCode.
            List<Detector> coreDetectors = selectedDetectors.FindAll(d => d.Type.NVM != null);
            cbMode.IsEnabled = coreDetectors.Count > 0 && !coreDetectors.Any(d => d.Type.ApolloFullCode != coreDetectors[0].Type.ApolloFullCode);
            // The list is rebuilt from that type's SoteriaModes, with the default mode tagged with
            // the localized default text.
            cbMode.Items.Clear();
            if (coreDetectors.Count > 0 && !coreDetectors.Any(d => d.Type.ApolloFullCode != coreDetectors[0].Type.ApolloFullCode))
            {
                foreach (SoteriaMode soteria_mode in coreDetectors[0].Type.SoteriaModes)
                {
                    cbMode.Items.Add($"{soteria_mode.Value}{(soteria_mode.Value == coreDetectors[0].Type.NVM.ModeDefault ? $" <{PcConfig.Instance.GetString("default")}>" : string.Empty)}");
                }
                // The stored Mode is used directly as the list index.
                cbMode.SelectedIndex = coreDetectors.Any(d => d.Type.NVM.Mode != coreDetectors[0].Type.NVM.Mode) ? -1 : coreDetectors[0].Type.NVM.Mode;
            }

            // The specify button is rechecked before mLoading is cleared.
            CheckSpecifyScannedEnable();
            mLoading = false;
        }

        /// <summary>
        /// Active CheckBox changed events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbActive_Changed(object sender, RoutedEventArgs e)
        {
            // Active applies to every selected detector, whatever its type. The LED, wireless,
            // I.S. and customer code handlers below only touch detectors whose type supports the
            // flag, and mark the parameter dirty only when one of them changes.
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    d.Active = cbActive.IsChecked;
                }
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// LED CheckBox changed events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbLED_Changed(object sender, RoutedEventArgs e)
        {
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Type.Led)
                    {
                        d.LED = cbLED.IsChecked;
                        mParameter.Dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Wireless CheckBox changed events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbWireless_Changed(object sender, RoutedEventArgs e)
        {
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Type.Wireless)
                    {
                        d.Wireless = cbWireless.IsChecked;
                        mParameter.Dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// IS CheckBox changed events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbIS_Changed(object sender, RoutedEventArgs e)
        {
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Type.IS)
                    {
                        d.IS = cbIS.IsChecked;
                        mParameter.Dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Customer code detection CheckBox changed events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbCustomerCodeDetection_Changed(object sender, RoutedEventArgs e)
        {
            // Customer code detection only applies to detectors whose type has NVM data.
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Type.NVM != null)
                    {
                        d.CustomerCodeDetection = cbCustomerCodeDetection.IsChecked;
                        mParameter.Dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Text changed in name delegate
        /// </summary>
        /// <returns></returns>
        private bool ChangeNameCheck()
        {
            // Returning false while loading keeps programmatic text changes from being treated as
            // edits.
            return !mLoading;
        }

        /// <summary>
        /// Value changed in name callback
        /// </summary>
        /// <param name="valid"></param>
        /// <param name="value"></param>
        private void ChangeNameCallBack(bool valid, string value)
        {
            // Validity is registered first; a valid name is then written to every selected
            // detector.
            SetValidation(tbName, valid);
            if (valid)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    d.Name = value;
                }
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Name change timer callback
        /// </summary>
        private void ChangeNameDone()
        {
            // Redraws the list so edited names appear.
            lbDetectors.Items.Refresh();
        }

        /// <summary>
        /// Address address clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblAddressValue_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Offers every address from 1 to 254 that FreeValidAddress accepts for the detector's
            // zone and Soteria flag.
            if (lbDetectors.SelectedItems.Count == 1)
            {
                Detector detectorSelected = (lbDetectors.SelectedItems[0] as Detector);
                Zone zone = mParameter.Zones.Find(z => z.Number == detectorSelected.Zone);
                List<int> values = new List<int>();
                for (int i = 1; i < 255; i++)
                {
                    if (mParameter.FreeValidAddress(zone.Number, i, detectorSelected.Type.Soteria, true))
                    {
                        values.Add(i);
                    }
                }
                if (values.Count > 0)
                {
                    mAddressSelection.LoadValues(values);
                    mAddressSelection.IsOpen = true;
                    // Marking the click handled stops further routing once the menu is open; when
                    // no address is free, a warning is shown instead.
                    e.Handled = true;
                }
                else
                {
                    System.Windows.MessageBox.Show(PcConfig.Instance.GetString("detector_address_change_no_values"),
                        PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Address address mouse enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblAddressValue_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (sender as Label).Foreground = new SolidColorBrush(Constants.SelectionColor);
        }

        /// <summary>
        /// Address address mouse leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblAddressValue_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (sender as Label).Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Group changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading)
            {
                List<Tuple<Detector, int>> detectors = new List<Tuple<Detector, int>>();
                foreach (Detector d in lbDetectors.SelectedItems.Cast<Detector>().ToList())
                {
                    // Each selected detector is paired with the new group number, and all pairs go
                    // to ChangeGroup in one call.
                    detectors.Add(Tuple.Create(d, (cbGroup.SelectedItem as Group).Number));
                }
                mParameter.ChangeGroup(detectors, true);
                mParameter.Dirty = true;
                // Dependent-group errors are shown with messages after an edit.
                CheckGroupErrors(borderGroupDependant, true);
            }
            // The group border is rechecked silently on every call, including while loading.
            CheckGroupErrors(borderGroup, false);
        }

        /// <summary>
        /// Level changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading)
            {
                // The level is written to every selected detector.
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    d.Level = (cbLevel.SelectedItem as Level).Number;
                }
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Type changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbType_DropDownClosed(object sender, EventArgs e)
        {
            if (!mLoading && cbType.SelectedItem != null)
            {
                // Once ChangeDetectorType returns Item2, setAll stays true for every later
                // detector in this loop.
                bool setAll = false;
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    // Item1 reports a type change, which resets that detector's scan status to
                    // NOT.
                    Tuple<bool, bool> condition = mParameter.ChangeDetectorType(d, cbType.SelectedItem as DetectorType, setAll);
                    if (condition.Item1)
                    {
                        d.Scanned = ScannedStatus.NOT;
                    }

                    if (condition.Item2)
                    {
                        setAll = true;
                    }
                }
                // The list and controls are reloaded and the multi-scan border is rechecked
                // afterwards.
                mParameter.Dirty = true;
                lbDetectors.Items.Refresh();
                lbDetectors_SelectionChanged(this, null);
                CheckMultiScan();
            }
        }

        /// <summary>
        /// Control changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading)
            {
                // A value above index 0 is refused for detectors whose behaviour CanHaveControl
                // rejects, and the warning lists each such behaviour name once.
                if (cbControl.SelectedIndex > 0 && lbDetectors.SelectedItems.Cast<Detector>().ToList().Exists(d => !mParameter.CanHaveControl(d.Behaviour)))
                {
                    List<Detector> detectors = lbDetectors.SelectedItems.Cast<Detector>().ToList().FindAll(d => !mParameter.CanHaveControl(d.Behaviour));
                    List<string> names = new List<string>();
                    foreach (Detector det in detectors)
                    {
                        string name = PcConfig.Instance.Behaviour.Find(b => b.Value == det.Behaviour).Name;
                        if (!names.Contains(name))
                        {
                            names.Add(name);
                        }
                    }
                    System.Windows.MessageBox.Show(string.Format(PcConfig.Instance.GetString("detector_behaviour_control_warning_x"), string.Join(", ", names)),
                        PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // Index 0 is written to every selected detector; any other index is written only
                // where the behaviour allows control.
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (cbControl.SelectedIndex == 0 || mParameter.CanHaveControl(d.Behaviour))
                    {
                        d.Control = (cbControl.SelectedItem as ControlValue).Value;
                    }
                }
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Behaviour changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbBehaviour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading)
            {
                BehaviourGui gui = cbBehaviour.SelectedItem as BehaviourGui;
                DetectorBehaviour value = gui.Value;
                // If the new behaviour cannot carry a control, detectors with a nonzero Control
                // trigger a warning and are skipped in the loop below.
                if (!mParameter.CanHaveControl(value))
                {
                    if (lbDetectors.SelectedItems.Cast<Detector>().ToList().Exists(d => d.Control != 0))
                    {
                        System.Windows.MessageBox.Show(string.Format(PcConfig.Instance.GetString("detector_behaviour_control_warning_x"), gui.Name),
                            PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

                // DEPENDANT and TIME_OUT_SERVICE are refused with a warning when fewer than two
                // groups exist, and nothing is written then.
                if ((value == DetectorBehaviour.DEPENDANT || value == DetectorBehaviour.TIME_OUT_SERVICE) &&
                    mParameter.Groups.Count < 2)
                {
                    System.Windows.MessageBox.Show(PcConfig.Instance.GetString("error_detector_behaviour"), PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // For each detector not skipped, TIME_OUT_SERVICE starts with a time-out of 1,
                    // both dependent behaviours reset the dependent group to 0, and the behaviour
                    // itself is written only when the type allows non-standard behaviour or the
                    // new value is NORMAL.
                    foreach (Detector d in lbDetectors.SelectedItems)
                    {
                        if (d.Control == 0 || mParameter.CanHaveControl(value))
                        {
                            if (value == DetectorBehaviour.TIME_OUT_SERVICE)
                            {
                                d.TimeOutService = 1;
                            }
                            if (value == DetectorBehaviour.DEPENDANT || value == DetectorBehaviour.TIME_OUT_SERVICE)
                            {
                                d.GroupDependant = 0;
                            }
                            if (mParameter.CanHaveNonStandardBehaviour(d.Type) || value == DetectorBehaviour.NORMAL)
                            {
                                d.Behaviour = value;
                            }
                            mParameter.Dirty = true;
                        }
                    }
                }
                // The controls are reloaded, the time-out box is revalidated because its enabled
                // state may have changed, and both group borders are rechecked silently.
                lbDetectors_SelectionChanged(this, null);
                TbTimeOutService_TextChanged(this, null);
                CheckGroupErrors(borderGroupDependant, false);
                CheckGroupErrors(borderGroup, false);
            }
        }

        /// <summary>
        /// Group dependant changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbGroupDependant_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading && cbGroupDependant.SelectedItem != null)
            {
                // The dependent group is written only to DEPENDANT and TIME_OUT_SERVICE detectors,
                // and group errors are then shown with messages.
                int value = (cbGroupDependant.SelectedItem as Group).Number;
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Behaviour == DetectorBehaviour.DEPENDANT || d.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE)
                    {
                        d.GroupDependant = value;
                        mParameter.Dirty = true;
                    }
                }
                CheckGroupErrors(borderGroup, true);
            }
            CheckGroupErrors(borderGroupDependant, false);
        }

        /// <summary>
        /// Time out service changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbTimeOutService_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation runs even while loading, and a disabled box always counts as valid. For
            // example, 45 is accepted, while 0 and 200 switch the box to the error template and
            // show the error icon.
            bool isValid = true;
            if (tbTimeOutService.IsEnabled)
            {
                isValid = ValidationUtilities.ValidateNumber(tbTimeOutService.Text, 1, 127);
            }
            tbTimeOutService.Template = FindResource(isValid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgTimeOutService.Visibility = isValid ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbTimeOutService, isValid);

            // Valid text is written only to the TIME_OUT_SERVICE detectors in the selection.
            if (!mLoading)
            {
                if (isValid)
                {
                    foreach (Detector d in lbDetectors.SelectedItems)
                    {
                        if (d.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE)
                        {
                            d.TimeOutService = int.Parse(tbTimeOutService.Text);
                            mParameter.Dirty = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbScans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    // SelectedItem is one of the boxed ints 1 to 9 added in the constructor.
                    d.Scans = (int)cbScans.SelectedItem;
                }
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Evac intervention changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbEvacIntervention_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    d.EvacIntervention = (int)cbEvacIntervention.SelectedItem;
                }
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Sirene group changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbSireneGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLoading && cbSireneGroup.SelectedItem != null)
            {
                bool warning = false;
                bool siren_control = false;
                // The new group is checked against every zone that holds selected detectors before
                // it is applied, and any error rolls the combo back.
                int newSirenGroup = (cbSireneGroup.SelectedItem as ControlValue).Value;

                // Collects the distinct nonzero groups the selected detectors use now, for example
                // 113 and 115.
                List<int> currentSireneGroups = new List<int>();
                foreach (Detector det in lbDetectors.SelectedItems)
                {
                    if (det.SireneGroupNumber != 0 && !currentSireneGroups.Contains(det.SireneGroupNumber))
                    {
                        currentSireneGroups.Add(det.SireneGroupNumber);
                    }
                }

                List<Zone> errorZones = new List<Zone>();
                List<DriverLine> errorLines = new List<DriverLine>();
                StringBuilder outputCasted = new StringBuilder();
                foreach (Zone zone in mParameter.Zones)
                {
                    List<Detector> detectorModify = lbDetectors.SelectedItems.Cast<Detector>().ToList().FindAll(d => d.Zone == zone.Number);
                    if (detectorModify.Count > 0)
                    {
                        // For a nonzero group, the zone is an error when FreeValidAddress rejects
                        // the group number as an address, or when a detector already sits at group
                        // + 128. For example, group 115 conflicts with a detector at 243. A zone
                        // is listed once for each failing check.
                        if (newSirenGroup != 0)
                        {
                            if (!mParameter.FreeValidAddress(zone.Number, newSirenGroup, false, false))
                            {
                                errorZones.Add(zone);
                            }
                            if (zone.Detectors.Exists(d => d.Address == newSirenGroup + 128))
                            {
                                errorZones.Add(zone);
                            }
                            // siren_control is set when the zone has a SIRENE driver line at the
                            // new group's address, and a driver line at a modified detector's
                            // address shares a flag bit with it.
                            List<DriverLine> drivers = mParameter.Drivers.FindAll(dl => dl.Zone == zone.Number);
                            foreach (DriverLine line in drivers)
                            {
                                if (line.Module == ControlModule.SIRENE)
                                {
                                    if (line.Address == newSirenGroup)
                                    {
                                        if (drivers.Exists(dz => detectorModify.Exists(dm => dm.Address == dz.Address) && (dz.Flags & line.Flags) > 0))
                                        {
                                            siren_control = true;
                                        }
                                    }
                                }
                            }
                        }
                        // When no unmodified detector in the zone still uses one of the current
                        // groups, the zone's SIRENE driver lines at those group addresses are
                        // collected. For example, if only selected detectors use 115 in zone 2,
                        // zone 2's SIRENE lines at 115 are collected.
                        if (!zone.Detectors.Exists(det => currentSireneGroups.Contains(det.SireneGroupNumber) && !detectorModify.Exists(dz => dz.Address == det.Address)))
                        {
                            errorLines.AddRange(mParameter.Drivers.FindAll(d => currentSireneGroups.Contains(d.Address) && d.Zone == zone.Number && d.Module == ControlModule.SIRENE));
                        }
                    }
                }
                // Findings are handled in order. Zone errors abort with an error. Otherwise
                // collected lines ask for removal: Yes removes them and continues, No aborts.
                // Otherwise a siren control conflict aborts.
                if (errorZones.Count > 0)
                {
                    outputCasted.AppendLine(string.Format(PcConfig.Instance.GetString("detector_sirene_group_error_x_y"), newSirenGroup, newSirenGroup + 128));
                    foreach (Zone zone in errorZones)
                    {
                        outputCasted.AppendLine(Environment.NewLine);
                        outputCasted.AppendLine(zone.FullName);
                    }
                    System.Windows.MessageBox.Show(outputCasted.ToString(), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    warning = true;
                }
                else if (errorLines.Count > 0)
                {
                    if (System.Windows.MessageBox.Show(PcConfig.Instance.GetString("detector_sirene_group_control_error"),
                        PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    {
                        warning = true;
                    }
                    else
                    {
                        mParameter.Drivers.RemoveAll(dl => errorLines.Contains(dl));
                    }
                }
                else if (siren_control)
                {
                    System.Windows.MessageBox.Show(PcConfig.Instance.GetString("error_sirene_group_and_sirene"),
                        PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    warning = true;
                }

                // On rollback, the combo is reset to the selection's shared value under mLoading,
                // so this handler does not run again.
                if (warning)
                {
                    mLoading = true;
                    List<Detector> sireneDetectors = lbDetectors.SelectedItems.Cast<Detector>().ToList().FindAll(d => d.Type.SireneGroup);
                    cbSireneGroup.SelectedIndex = sireneDetectors.Any(d => d.SireneGroupNumber != sireneDetectors[0].SireneGroupNumber) || sireneDetectors.Count == 0 ? -1 :
                        cbSireneGroup.Items.IndexOf(new ControlValue(sireneDetectors[0].SireneGroupNumber, string.Empty, true));
                    mLoading = false;
                    return;
                }

                List<string> casted = new List<string>();
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Type.SireneGroup)
                    {
                        Zone zone = mParameter.Zones.FirstOrDefault(z => z.Number == d.Zone);
                        if (zone != null)
                        {
                            // A detector takes the new group only while its zone's detector count
                            // plus its sirene group count is at most 126. For example, 120
                            // detectors and 7 groups give 127, so the change is refused and, for a
                            // nonzero group, reported.
                            if (zone.Detectors.Count + zone.GetSireneGroups().Count <= 126)
                            {
                                d.SireneGroupNumber = newSirenGroup;
                                mParameter.Dirty = true;
                            }
                            else if (newSirenGroup != 0)
                            {
                                casted.Add(string.Format(PcConfig.Instance.GetString("error_detector_x_change_sirenegroup_max_detectors_y"), d.FullName, 126));
                            }
                        }
                    }
                }
                if (casted.Count > 0)
                {
                    List<string> output;
                    // Fewer than 10 messages are shown in full; 10 or more show the first 10
                    // followed by an ellipsis line.
                    if (casted.Count < 10)
                    {
                        output = casted;
                    }
                    else
                    {
                        output = casted.GetRange(0, 10);
                        output.Add("...");
                    }
                    System.Windows.MessageBox.Show(string.Join(Environment.NewLine, output), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Mode changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The mode index is written to the NVM data of each selected detector's type that has
            // it.
            if (!mLoading)
            {
                foreach (Detector d in lbDetectors.SelectedItems)
                {
                    if (d.Type.NVM != null)
                    {
                        d.Type.NVM.Mode = cbMode.SelectedIndex;
                    }
                }

                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Detector scanned mouse down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DetectorScanned_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking a row's scan icon opens the type choice for that one detector, but only
            // when it is MULTI; the border and list are refreshed afterwards.
            Detector det = (sender as Image).DataContext as Detector;
            if (det.Scanned == ScannedStatus.MULTI)
            {
                new WindowSelectDetectorType(mParameter, PcConfig.Instance.GetDetectorType(det.Type.ApolloFullCode, false), new List<Detector>() { det })
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                }.ShowDialog();
                CheckMultiScan();
                lbDetectors.Items.Refresh();
            }
        }
        #endregion
    }
}
