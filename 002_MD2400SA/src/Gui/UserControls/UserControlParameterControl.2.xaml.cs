/*
 * Edits the driver lines assigned to one control number, from 1 to 100, of a ParameterSA; the
 * number is picked in the cbControl combo box. Picking a number runs LoadControl, which sets the
 * shared mControl, refreshes the flag list, rebuilds one UserControlDriverLine row per driver of
 * that control and lists the detectors bound to it. Each row gets callbacks into this class
 * (MoveLine, SelectFlag, UpdateLine, ValueChanged, CheckRemove), so edits in a row revalidate the
 * lines, mark the parameter dirty or reload the view. The add and remove buttons change
 * mParameter.Drivers directly, with a limit of 100 lines counted across all controls.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using MD2400SA.Utilities;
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
    public partial class UserControlParameterControl : UserControlLanguageValidate
    {
        /// <summary>
        /// Control number currently shown; only LoadControl sets it, and every handler that filters
        /// Drivers by control reads it.
        /// </summary>
        int mControl;
        private ParameterSA mParameter;
        /// <summary>
        /// One GUI wrapper per configured control flag, shared by every row; LoadControl hands it
        /// to the parameter for the current control before rows are built.
        /// </summary>
        private ObservableCollection<ControlFlagGui> mFlags;

        public UserControlParameterControl(ParameterSA parameter)
        {
            InitializeComponent();

            mParameter = parameter;
            // The flag collection is built before any row exists because each row receives it in
            // its constructor.
            mFlags = new ObservableCollection<ControlFlagGui>();
            foreach (var controlFlag in Singleton<PcConfig>.Instance.ControlFlags)
            {
                mFlags.Add(new ControlFlagGui(controlFlag));
            }
            // Clears Selected and Special on every driver so marks from an earlier view don't
            // carry over; CheckDriverSpecial then marks at most one driver again.
            foreach (var line in mParameter.Drivers)
            {
                line.Selected = false;
                line.Special = false;
            }
            CheckDriverSpecial();
            // The items are boxed ints, which LoadControlExtern and CbControl_SelectionChanged
            // rely on when they set or cast SelectedItem.
            for (int i = 1; i <= 100; i++)
            {
                cbControl.Items.Add(i);
            }
            // The handler is attached before SelectedIndex is set, so the assignment below raises
            // SelectionChanged and loads control 1.
            LoadChangedEvents();
            lbEvents.ItemsSource = mFlags;
            cbControl.SelectedIndex = 0;

            lbDetector.DisplayMemberPath = "FullName";
            // The count covers all drivers of every control, not only the one shown.
            UpdatePropertyCount();
        }

        #region Language

        protected override void LanguageChanged(object sender)
        {
            lblSelection.Content = Singleton<PcConfig>.Instance.GetString("selection");
            btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");
            btnDeselectAll.Content = Singleton<PcConfig>.Instance.GetString("deselect_all");
            btnAddText.Text = Singleton<PcConfig>.Instance.GetString("add_multi");
            btnAddSingleText.Text = Singleton<PcConfig>.Instance.GetString("add_single");
            btnRemoveText.Text = Singleton<PcConfig>.Instance.GetString("remove");
            lblProperties.Content = Singleton<PcConfig>.Instance.GetString("properties");
            lblSilence.Content = Singleton<PcConfig>.Instance.GetString("silence");
            lblFailSafe.Content = Singleton<PcConfig>.Instance.GetString("failsafe");
            lblConnections.Content = Singleton<PcConfig>.Instance.GetString("references");
            lblDetector.Content = Singleton<PcConfig>.Instance.GetString("detector");
            lblGeneral.Content = Singleton<PcConfig>.Instance.GetString("control_general");

            ttAddControl.Content = Singleton<PcConfig>.Instance.GetString("add_control_tt");
            ttAddSingleControl.Content = Singleton<PcConfig>.Instance.GetString("add_single_control_tt");
            ttRemoveControl.Content = Singleton<PcConfig>.Instance.GetString("remove_control_tt");
            ttSelectAllControl.Content = Singleton<PcConfig>.Instance.GetString("select_all_control_tt");
            ttDeselectAllControl.Content = Singleton<PcConfig>.Instance.GetString("deselect_all_control_tt");
        }


        #endregion

        /// <summary>
        /// Setting SelectedItem raises SelectionChanged, which loads the control; i has to be one
        /// of the combo's values 1 to 100 to match an item.
        /// </summary>
        public void LoadControlExtern(int i)
        {
            cbControl.SelectedItem = i;
        }

        private void AddLineGui(DriverLine line)
        {
            // The row edits the same DriverLine object held in mParameter.Drivers and shares
            // mFlags, so its changes land in the parameter directly.
            pnlLines.Children.Add(new UserControlDriverLine(mParameter, line, true, mFlags,
                MoveLine,
                SelectFlag, UpdateLine, ValueChanged, CheckRemove, false));
        }

        private void CallBackChangeFlag()
        {
            // Every child of pnlLines is cast to UserControlDriverLine here, so the panel must
            // hold only these rows.
            foreach (UserControlDriverLine ucdl in pnlLines.Children)
            {
                ucdl.UpdateVisibilityFlags();
            }
        }

        private void CheckDriverSpecial()
        {
            // Picks the first driver on the HawkBus module of the general control whose Flags has
            // bit 8 set, RelayValues[3] equal to 2 and PositionRelay bit 3 set; only that one is
            // marked Special.
            DriverLine driverSpecial = mParameter.Drivers.FirstOrDefault(d => d.Module == MisaVia.Protocol.ControlModule.HawkBus &&
                Utils.CheckBit(d.Flags, 8) && d.RelayValues[3] == 2 && Utils.CheckBit(d.PositionRelay, 3) && d.Control == mParameter.GeneralControl);
            if (driverSpecial != null)
            {
                driverSpecial.Special = true;
            }
        }

        private void CheckRemove()
        {
            // Looks at the selection over the whole Drivers list, not only the current control.
            btnRemove.IsEnabled = mParameter.Drivers.Exists(dl => dl.Selected);
        }

        private void LoadChangedEvents()
        {
            cbControl.SelectionChanged += CbControl_SelectionChanged;
        }

        private void LoadControl(int control)
        {
            mControl = control;
            // Refreshes the shared flag wrappers for this control before the rows that display
            // them are rebuilt.
            mParameter.SetControlFlags(control, mFlags);

            var controlName = mParameter.Docu.GetControlName(control);
            // Without a stored name the label falls back to the localized word for control plus
            // the number, e.g. control 7 shows that word followed by 7.
            lblName.Content = controlName == null ? $"{Singleton<PcConfig>.Instance.GetString("control")} {control}" : controlName.Name;
            pnlLines.Children.Clear();
            // Rows follow the order of Drivers, so swaps made by MoveLine change the displayed
            // order.
            mParameter.Drivers.FindAll(d => d.Control == control).ForEach(dl => AddLineGui(dl));
            lbDetector.Items.Clear();
            foreach (var zone in mParameter.Zones)
            {
                foreach (var detector in zone.Detectors.FindAll(det => det.Control == control))
                {
                    lbDetector.Items.Add(detector);
                }
            }
            // The box only shows whether this is the general control; it is left disabled so the
            // user can't toggle it here.
            cbGeneral.IsEnabled = true;
            cbGeneral.IsChecked = mParameter.GeneralControl == control;
            cbGeneral.IsEnabled = false;
            // The connections area is hidden for the general control.
            gridConnections.Visibility = mParameter.GeneralControl == control ? Visibility.Collapsed : Visibility.Visible;
            // All selections are dropped because the rows were just rebuilt; CheckRemove then
            // disables the remove button.
            mParameter.Drivers.ForEach(dr => dr.Selected = false);
            CheckRemove();
            UpdateFailSafeView();
        }

        /// <summary>
        /// Swaps the line with the next (next true) or previous driver of the same control in the
        /// full Drivers list, skipping drivers of other controls. Example: controls [1, 2, 1],
        /// moving index 0 forward finds index 2 and swaps them, leaving index 1 untouched. With no
        /// such neighbour nothing changes, but the view still reloads.
        /// </summary>
        private void MoveLine(DriverLine line, bool next)
        {
            if (next)
            {
                int index = mParameter.Drivers.IndexOf(line);
                // Searches from the position after the line to the end of the list.
                int start = mParameter.Drivers.FindIndex(index + 1, dl => dl.Control == mControl);
                if (start != -1)
                {
                    DriverLine aux = mParameter.Drivers[index];
                    mParameter.Drivers[index] = mParameter.Drivers[start];
                    mParameter.Drivers[start] = aux;
                    mParameter.Dirty = true;
                }
            }
            else
            {
                int index = mParameter.Drivers.IndexOf(line);
                int target = -1;
                if (index > 0)
                {
                    // Scans backwards for the nearest earlier driver of the same control.
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (mParameter.Drivers[i].Control == mControl)
                        {
                            target = i;
                            break;
                        }
                    }
                }
                if (target != -1)
                {
                    DriverLine aux = mParameter.Drivers[index];
                    mParameter.Drivers[index] = mParameter.Drivers[target];
                    mParameter.Drivers[target] = aux;
                    mParameter.Dirty = true;
                }
            }
            LoadControl(mControl);
        }

        private void SelectFlag(ControlFlagGui flag, bool select)
        {
            // Matches the wrapper by reference within the shared collection.
            mFlags.FirstOrDefault(cf => cf == flag).Selected = select;
        }

        private void UpdateLine()
        {
            // A full reload, so the row that called back is replaced by a new one.
            LoadControl(mControl);
        }

        private void UpdatePropertyCount()
        {
            // E.g. 37 drivers in total shows "37/100"; 100 is the same limit the add buttons
            // check.
            lblPropertiesCount.Content = $"{mParameter.Drivers.Count}/{100}";
        }

        private void UpdateFailSafeView()
        {
            // Shows the fail-safe border when any driver of the current control has a module value
            // with the same Zone and Address marked FailSafe; Hidden keeps the border's layout
            // space.
            borderFailSafe.Visibility = mParameter.Drivers.Exists(dl => dl.Control == mControl && mParameter.Docu.ModuleValues.Exists(mv =>
                mv.Zone == dl.Zone && mv.Address == dl.Address && mv.FailSafe)) ? Visibility.Visible : Visibility.Hidden;
            // Shows the silence border when any driver of the current control passes one of the
            // five CheckSilenceModule checks, and never for the general control.
            borderSilence.Visibility = mParameter.Drivers.Exists(dl => dl.Control == mControl && (mParameter.CheckSilenceModule(dl, false, 0) ||
                mParameter.CheckSilenceModule(dl, true, 1) || mParameter.CheckSilenceModule(dl, true, 2) ||
                mParameter.CheckSilenceModule(dl, true, 3) || mParameter.CheckSilenceModule(dl, true, 4)) && dl.Control != mParameter.GeneralControl) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Validates only the current control's drivers. On failure the errors are shown, Dirty is
        /// not set and the data stays as it is; the return value tells the caller whether the
        /// change was accepted. The fail-safe view and Special mark are refreshed either way.
        /// </summary>
        private bool ValueChanged()
        {
            List<string> errors = new List<string>();
            bool valid = mParameter.ValidDriverLines(mParameter.Drivers.FindAll(d => d.Control == mControl), mControl, errors);
            if (valid)
            {
                UpdatePropertyCount();
                mParameter.Dirty = true;
            }
            else
            {
                MessageBox.Show(string.Join(Environment.NewLine, errors), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            UpdateFailSafeView();
            CheckDriverSpecial();
            return valid;
        }

        private void CbControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while the selection is cleared, as during the reset in
            // btnRemove_Click, so nothing is loaded then.
            if (cbControl.SelectedItem != null)
            {
                LoadControl((int)cbControl.SelectedItem);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The limit is checked once before the dialog opens; the dialog gets ValueChanged to
            // validate its own changes.
            if (mParameter.Drivers.Count < 100)
            {
                WindowAddControlLines window = new WindowAddControlLines(mParameter, mControl, ValueChanged) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                if (window.ShowDialog() == true)
                {
                    // Only rows are built here for the lines the dialog returns; no line is added
                    // to Drivers in this method.
                    foreach (var driver in window.AddValueLines)
                    {
                        AddLineGui(driver);
                    }
                    if (window.AddValueLines.Count > 0)
                    {
                        mParameter.Dirty = true;
                    }
                }
            }
            else
            {
                MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("control_line_max_x_error"), 100), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnAddSingle_Click(object sender, RoutedEventArgs e)
        {
            if (mParameter.Drivers.Count < 100)
            {
                // The new line belongs to the current control; Dirty is set before validation, so
                // it stays set even if ValueChanged rejects the line.
                DriverLine driver = new DriverLine() { Control = mControl };
                mParameter.Drivers.Add(driver);
                mParameter.Dirty = true;
                AddLineGui(driver);
                ValueChanged();
            }
            else
            {
                MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("control_line_max_x_error"), 100), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            bool remove = true;
            var selection = mParameter.Drivers.FindAll(d => d.Selected);
            // With only a Special driver selected, remove stays true, but the RemoveAll below
            // skips Special drivers, so nothing is deleted and the view still reloads.
            if (selection.Exists(d => d.Special) && selection.Count == 1)
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("failsafe_control_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (selection.Exists(d => d.Special) && selection.Count > 1)
            {
                // With a Special driver among several, a Yes removes the others and keeps the
                // Special one.
                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("remove_control_warning_others"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    remove = false;
                }
            }
            else if (mParameter.Drivers.Exists(d => d.Selected))
            {
                if (MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"), Singleton<PcConfig>.Instance.GetString("control_line").ToLower()), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    remove = false;
                }
                else
                {
                    List<Detector> detectorsAssociated = new List<Detector>();
                    // Detectors bound to the current control are gathered unless it is the general
                    // control; they are reset to control 0 only once the removal is confirmed.
                    if (mControl != mParameter.GeneralControl)
                    {
                        foreach (var zone in mParameter.Zones)
                        {
                            foreach (var detector in zone.Detectors)
                            {
                                if (detector.Control == mControl)
                                {
                                    detectorsAssociated.Add(detector);
                                }
                            }
                        }
                    }
                    if (detectorsAssociated.Count > 0)
                    {
                        List<string> message = new List<string>();
                        // The message lists at most ten detector names; e.g. with 12 detectors it
                        // shows the first ten followed by "...".
                        if (detectorsAssociated.Count < 10)
                        {
                            foreach (var detector in detectorsAssociated)
                            {
                                message.Add(detector.FullName);
                            }
                        }
                        else
                        {
                            foreach (var detector in detectorsAssociated.GetRange(0, 10))
                            {
                                message.Add(detector.FullName);
                            }
                            message.Add("...");
                        }
                        message.Insert(0, Singleton<PcConfig>.Instance.GetString("warning_remove_driver_line_detector"));
                        message.Add(string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"), Singleton<PcConfig>.Instance.GetString("control_line").ToLower()));
                        if (MessageBox.Show(string.Join(Environment.NewLine, message), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                        {
                            remove = false;
                        }
                    }
                    if (remove)
                    {
                        foreach (var detector in detectorsAssociated)
                        {
                            detector.Control = 0;
                        }
                    }
                }
            }
            else
            {
                remove = false;
            }
            if (remove)
            {
                // Removes selected lines of any control, keeping Special ones, then revalidates
                // the current control.
                mParameter.Drivers.RemoveAll(d => d.Selected && !d.Special);
                ValueChanged();
                var selectedI = cbControl.SelectedIndex;
                // Clearing and restoring the index raises SelectionChanged twice; the first is
                // ignored on null, the second reloads the control.
                cbControl.SelectedIndex = -1;
                cbControl.SelectedIndex = selectedI;
            }
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Marks every row of the current control as selected.
            foreach (UserControlDriverLine ucdl in pnlLines.Children)
            {
                ucdl.Selected = true;
            }
        }

        private void btnDeselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UserControlDriverLine ucdl in pnlLines.Children)
            {
                ucdl.Selected = false;
            }
        }

        private void lbEvents_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void lbEvents_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void lbEvents_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void lblName_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Label).Foreground = new SolidColorBrush(Constants.SelectionColor);
        }

        private void lblName_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Label).Foreground = new SolidColorBrush(Colors.Black);
        }

        private void lblName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string controlName = string.Empty;
            var controlNameData = mParameter.Docu.GetControlName(mControl);
            if (controlNameData != null)
            {
                controlName = controlNameData.Name;
            }
            // The rename dialog starts with the stored name, or empty when none exists, and
            // validates the input with ValidateTextEmpty.
            WindowRename window = new WindowRename(Singleton<PcConfig>.Instance.GetString("control_name"), controlName, ValidationUtilities.ValidateTextEmpty) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            // Dirty is set and the view reloaded only when the dialog is confirmed and
            // SetControlName reports success.
            if (window.ShowDialog() == true && mParameter.Docu.SetControlName(mControl, window.NameValue))
            {
            mParameter.Dirty = true;
                LoadControl(mControl);
            }

        }

        private void lblDetector_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void lblDetector_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void lblGeneral_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void lblGeneral_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void pnlLines_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The event is marked handled and re-raised as a bubbling MouseWheel from pnlLines
            // itself, so the wheel reaches the elements containing the panel instead of stopping
            // in a child row.
            e.Handled = true;
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };
            pnlLines.RaiseEvent(eventArg);
        }

        private void borderLines_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same re-raise as for pnlLines, starting from borderLines.
            e.Handled = true;
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };
            borderLines.RaiseEvent(eventArg);
        }
    }
}
