/*
 * Provides a WPF panel for editing one numbered control, 1 to 100, of a ParameterSA parameter set
 * at a time. Choosing a number in cbControl calls LoadControl, which stores the number in
 * mControl. It then applies it to the shared flag list, rebuilds mLines from the drivers with that
 * Control value and lists the detectors assigned to it. Each shown line is wrapped in a
 * DriverLineData that calls back into ValueChanged, UpdateLine, SelectFlag and CheckRemove. The
 * add, remove, move and rename handlers change mParameter.Drivers or the docu, set Dirty and
 * reload or revalidate the current control. The total number of driver lines across all controls
 * is capped at 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using MD2400SA.Utilities;
using PcConfigOld;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlParameterControl.xaml
    /// </summary>
    public partial class UserControlParameterControl : UserControlLanguageValidate
    {
        #region members

        /// <summary>
        /// Number of the control currently shown. Only LoadControl sets it, and moving, validating,
        /// adding, removing, renaming and the fail-safe view all act on this value.
        /// </summary>
        private int mControl;
        private readonly ParameterSA mParameter;
        /// <summary>
        /// Built once from the PcConfig control flags. The same collection is handed to
        /// SetControlFlags on every control switch and to every DriverLineData, so its entries are
        /// reused, not rebuilt.
        /// </summary>
        private readonly ObservableCollection<ControlFlagGui> mFlags;
        /// <summary>
        /// GUI wrappers for the drivers whose Control equals mControl, in the order they have in
        /// mParameter.Drivers. LoadControl clears and refills it, and AddLineGui appends to it.
        /// </summary>
        private readonly ObservableCollection<DriverLineData> mLines;

        #endregion

        #region constructor

        public UserControlParameterControl(ParameterSA parameter)
        {
            this.InitializeComponent();

            this.mParameter = parameter;
            this.mFlags = new ObservableCollection<ControlFlagGui>();
            this.mLines = new ObservableCollection<DriverLineData>();

            foreach (ControlFlag pcConfigCf in Singleton<PcConfig>.Instance.ControlFlags)
            {
                this.mFlags.Add(new ControlFlagGui(pcConfigCf));
            }

            // Clears Selected and Special on every driver of the parameter set, not only one
            // control, so CheckDriverSpecial starts from a clean state. CheckDriverSpecial can
            // only set Special, so this is the only place it is cleared.
            foreach (DriverLine line in this.mParameter.Drivers)
            {
                line.Selected = false;
                line.Special = false;
            }

            this.CheckDriverSpecial();

            // The items are boxed ints 1..100, which lets CbControl_SelectionChanged cast
            // SelectedItem to int and lets LoadControlExtern select by value.
            for (int i = 1; i <= 100; i++)
            {
                this.cbControl.Items.Add(i);
            }

            // The handler is attached before SelectedIndex is set to 0, so the change from -1 to 0
            // raises SelectionChanged and loads control 1 during construction.
            this.LoadChangedEvents();
            this.lbEvents.ItemsSource = this.mFlags;
            this.lbLines.ItemsSource = this.mLines;
            this.cbControl.SelectedIndex = 0;
            // Detector entries are shown through their FullName property.
            this.lbDetector.DisplayMemberPath = "FullName";

            this.UpdatePropertyCount();
        }

        #endregion

        #region UserControl

        protected override void LanguageChanged(object sender)
        {
            this.lblSelection.Content = Singleton<PcConfig>.Instance.GetString("selection");
            this.btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");
            this.btnDeselectAll.Content = Singleton<PcConfig>.Instance.GetString("deselect_all");
            this.btnAddText.Text = Singleton<PcConfig>.Instance.GetString("add_multi");
            this.btnAddSingleText.Text = Singleton<PcConfig>.Instance.GetString("add_single");
            this.btnRemoveText.Text = Singleton<PcConfig>.Instance.GetString("remove");
            this.lblProperties.Content = Singleton<PcConfig>.Instance.GetString("properties");
            this.lblSilence.Content = Singleton<PcConfig>.Instance.GetString("silence");
            this.lblFailSafe.Content = Singleton<PcConfig>.Instance.GetString("failsafe");
            this.lblConnections.Content = Singleton<PcConfig>.Instance.GetString("references");
            this.lblDetector.Content = Singleton<PcConfig>.Instance.GetString("detector");
            this.lblGeneral.Content = Singleton<PcConfig>.Instance.GetString("control_general");
            this.ttAddControl.Content = Singleton<PcConfig>.Instance.GetString("add_control_tt");
            this.ttAddSingleControl.Content = Singleton<PcConfig>.Instance.GetString("add_single_control_tt");
            this.ttRemoveControl.Content = Singleton<PcConfig>.Instance.GetString("remove_control_tt");
            this.ttSelectAllControl.Content = Singleton<PcConfig>.Instance.GetString("select_all_control_tt");
            this.ttDeselectAllControl.Content = Singleton<PcConfig>.Instance.GetString("deselect_all_control_tt");
        }

        #endregion

        #region public

        /// <summary>
        /// Selects the control by value, which raises SelectionChanged and reloads the panel. If i
        /// is already selected, no event fires and nothing is reloaded.
        /// </summary>
        public void LoadControlExtern(int i)
        {
            this.cbControl.SelectedItem = i;
        }

        #endregion

        #region private

        /// <summary>
        /// Extends only the visible list; callers must add the line to mParameter.Drivers
        /// themselves if it belongs there. The callbacks let the line view validate the control,
        /// refresh siren lines, toggle flags and update the remove button.
        /// </summary>
        private void AddLineGui(DriverLine line)
        {
            this.mLines.Add(new DriverLineData(this.mParameter, line, this.mFlags, this.ValueChanged,
                this.UpdateLine, this.SelectFlag, this.CheckRemove));
        }

        /// <summary>
        /// Marks at most one driver as Special, the first one in Drivers that meets all of these
        /// tests: SIRENA module, CheckBit(8) on Flags, RelayValues[3] equal to 2, CheckBit(3) on
        /// PositionRelay, and membership in the general control. btnRemove_Click never deletes a
        /// Special line.
        /// </summary>
        private void CheckDriverSpecial()
        {
            DriverLine driver = this.mParameter.Drivers.FirstOrDefault(d =>
                d.Module == ControlModule.SIRENA && d.Flags.CheckBit(8) && d.RelayValues[3] == 2 &&
                d.PositionRelay.CheckBit(3) && d.Control == this.mParameter.GeneralControl);

            if (driver != null)
            {
                driver.Special = true;
            }
        }

        /// <summary>
        /// The remove button is enabled as soon as at least one shown line is selected. It is
        /// rechecked after loads and after select-all or deselect-all.
        /// </summary>
        private void CheckRemove()
        {
            this.btnRemove.IsEnabled = this.mLines.Any(l => l.Selected);
        }

        private void LoadChangedEvents()
        {
            this.cbControl.SelectionChanged += this.CbControl_SelectionChanged;
        }

        /// <summary>
        /// mControl is set first because SetControlFlags, the line callbacks and UpdateFailSafeView
        /// all use the current number.
        /// </summary>
        private void LoadControl(int control)
        {
            this.mControl = control;
            this.mParameter.SetControlFlags(control, this.mFlags);

            ControlName controlName = this.mParameter.Docu.GetControlName(control);
            // Without a stored name, control 7 shows the localized "control" text followed by "
            // 7".
            this.lblName.Content = controlName == null
                ? $"{Singleton<PcConfig>.Instance.GetString("control")} {control}"
                : controlName.Name;

            this.mLines.Clear();

            // FindAll keeps the order of Drivers, so the shown order follows the storage order
            // that MoveLine swaps.
            foreach (DriverLine line in this.mParameter.Drivers.FindAll(d => d.Control == control))
            {
                this.AddLineGui(line);
            }

            this.lbDetector.Items.Clear();

            // Collects detectors from every zone whose Control matches. The list is cleared first,
            // so repeated loads do not pile up entries.
            foreach (Zone z in this.mParameter.Zones)
            {
                foreach (Detector detector in z.Detectors.FindAll(det => det.Control == control))
                {
                    this.lbDetector.Items.Add(detector);
                }
            }

            // The checkbox ends disabled, so it only displays whether this number is the general
            // control.
            this.cbGeneral.IsEnabled = true;
            this.cbGeneral.IsChecked = this.mParameter.GeneralControl == control;
            this.cbGeneral.IsEnabled = false;

            // The connections grid is collapsed, taking no space, when the general control is
            // shown.
            this.gridConnections.Visibility = this.mParameter.GeneralControl == control
                ? Visibility.Collapsed
                : Visibility.Visible;

            this.CheckRemove();
            this.UpdateFailSafeView();
        }

        /// <summary>
        /// Swaps the line with its nearest neighbour of the same control in the full Drivers list,
        /// skipping lines of other controls. For example, with controls [1, 2, 1] and the line at
        /// index 0 moved next, FindIndex from index 1 finds index 2. Indices 0 and 2 are swapped
        /// and the control-2 line stays at index 1.
        /// </summary>
        private void MoveLine(object sender, DriverLine line, bool next)
        {
            if (next)
            {
                int indexMove = this.mParameter.Drivers.IndexOf(line);
                int indexNext = this.mParameter.Drivers.FindIndex(indexMove + 1, dl => dl.Control == this.mControl);
                if (indexNext != -1)
                {
                    DriverLine temp = this.mParameter.Drivers[indexMove];
                    this.mParameter.Drivers[indexMove] = this.mParameter.Drivers[indexNext];
                    this.mParameter.Drivers[indexNext] = temp;
                    this.mParameter.Dirty = true;
                }
            }
            else
            {
                int indexMove = this.mParameter.Drivers.IndexOf(line);
                int indexPrev = -1;
                // Searches backwards from the line for the previous driver of the current control.
                // At index 0 there is none, so indexPrev stays -1 and nothing is swapped.
                if (indexMove > 0)
                {
                    for (int i = indexMove - 1; i >= 0; i--)
                    {
                        if (this.mParameter.Drivers[i].Control == this.mControl)
                        {
                            indexPrev = i;
                            break;
                        }
                    }
                }

                if (indexPrev != -1)
                {
                    DriverLine temp = this.mParameter.Drivers[indexMove];
                    this.mParameter.Drivers[indexMove] = this.mParameter.Drivers[indexPrev];
                    this.mParameter.Drivers[indexPrev] = temp;
                    this.mParameter.Dirty = true;
                }
            }

            // Runs even when no swap happened; it rebuilds mLines so the view shows the new order.
            this.LoadControl(this.mControl);
        }

        /// <summary>
        /// The flag passed in must be one of the mFlags entries, since FirstOrDefault returns null
        /// for any other value.
        /// </summary>
        private void SelectFlag(ControlFlagGui flag, bool select)
        {
            this.mFlags.FirstOrDefault(cf => cf == flag).Selected = select;
        }

        /// <summary>
        /// Only siren lines are refreshed, through their RefreshView callback when one is set. The
        /// fail-safe and silence borders are then recomputed.
        /// </summary>
        private void UpdateLine()
        {
            foreach (DriverLineData driverLine in this.mLines)
            {
                if (driverLine.ControlLine.Module == ControlModule.SIRENA)
                {
                    driverLine.RefreshView?.Invoke();
                }
            }

            this.UpdateFailSafeView();
        }

        private void UpdatePropertyCount()
        {
            // Counts the lines of all controls against the cap of 100, not just this control's
            // lines; 37 lines in total shows "37/100".
            this.lblPropertiesCount.Content =
                $"{this.mParameter.Drivers.Count}/{100}";
        }

        private void UpdateFailSafeView()
        {
            // The border is shown when any line of the current control matches a docu module value
            // with the same Zone and Address that has FailSafe set. Hidden, unlike Collapsed,
            // keeps the layout space.
            this.borderFailSafe.Visibility = this.mParameter.Drivers.Exists(dl => dl.Control == this.mControl &&
                                                                                  this.mParameter.Docu.ModuleValues
                                                                                      .Exists(mv => mv.Zone == dl.Zone &&
                                                                                          mv.Address == dl.Address &&
                                                                                          mv.FailSafe))
                ? Visibility.Visible
                : Visibility.Hidden;

            // Shown when a line of this control passes CheckSilenceModule with (false, 0) or with
            // true and 1 to 4. Because dl.Control equals mControl, the last test means the border
            // is never shown for the general control.
            this.borderSilence.Visibility = this.mParameter.Drivers.Exists(dl =>
                dl.Control == this.mControl &&
                (this.mParameter.CheckSilenceModule(dl, false, 0) || this.mParameter.CheckSilenceModule(dl, true, 1) ||
                 this.mParameter.CheckSilenceModule(dl, true, 2) || this.mParameter.CheckSilenceModule(dl, true, 3) ||
                 this.mParameter.CheckSilenceModule(dl, true, 4)) && dl.Control != this.mParameter.GeneralControl)
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        /// <summary>
        /// Überprüft ob die Steuerungszeilen gültig sind.
        /// </summary>
        /// <returns>Flag, ob die Steuerungszeilen gültig sind.</returns>
        private bool ValueChanged()
        {
            // Validates all drivers of the current control together, and ValidDriverLines fills
            // messages with the reasons. The result is returned to the DriverLineData callbacks
            // and to WindowAddControlLines.
            List<SendMessage> messages = new List<SendMessage>();
            bool result = this.mParameter.ValidDriverLines(
                this.mParameter.Drivers.FindAll(d => d.Control == this.mControl), this.mControl, messages);

            if (result)
            {
                // Only a valid state updates the counter and marks the parameter dirty here. On
                // failure the messages are shown one per line in an error box.
                this.UpdatePropertyCount();
                this.mParameter.Dirty = true;
            }
            else
            {
                MessageBox.Show(string.Join(Environment.NewLine, messages.Select(m => m.Text)),
                    Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

            // Runs in both cases, so the borders and the Special mark follow the lines as they now
            // stand.
            this.UpdateFailSafeView();
            this.CheckDriverSpecial();

            return result;
        }

        #endregion

        #region events

        private void CbControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when btnRemove_Click sets SelectedIndex to -1 to force a
            // reload, and that intermediate event is skipped here.
            if (this.cbControl.SelectedItem != null)
            {
                this.LoadControl((int)this.cbControl.SelectedItem);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The cap is checked once, against the total count, before the dialog opens. The
            // dialog receives ValueChanged to validate what it adds.
            if (this.mParameter.Drivers.Count < 100)
            {
                WindowAddControlLines window = new WindowAddControlLines(this.mParameter, this.mControl, this.ValueChanged)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                if (window.ShowDialog() == true)
                {
                    // Only the visible list is extended in this method. These lines are not added
                    // to Drivers here.
                    foreach (DriverLine line in window.AddValueLines)
                    {
                        this.AddLineGui(line);
                    }

                    if (window.AddValueLines.Count > 0)
                    {
                        this.mParameter.Dirty = true;
                    }
                }
            }
            else
            {
                MessageBox.Show(
                    string.Format(Singleton<PcConfig>.Instance.GetString("control_line_max_x_error"),
                        100), Singleton<PcConfig>.Instance.GetString("error"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnAddSingle_Click(object sender, RoutedEventArgs e)
        {
            if (this.mParameter.Drivers.Count < 100)
            {
                // The new line is appended to the end of Drivers, so it shows last for this
                // control. It is then validated through ValueChanged.
                DriverLine line = new DriverLine { Control = this.mControl };

                this.mParameter.Drivers.Add(line);
                this.mParameter.Dirty = true;

                this.AddLineGui(line);
                this.ValueChanged();
            }
            else
            {
                MessageBox.Show(
                    string.Format(Singleton<PcConfig>.Instance.GetString("control_line_max_x_error"),
                        100), Singleton<PcConfig>.Instance.GetString("error"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            bool remove = true;

            // Selection is read from the GUI wrappers and mapped back to the underlying DriverLine
            // objects, which are later removed by reference.
            List<DriverLine> removeLines = this.mLines.ToList()
                .FindAll(l => l.Selected)
                .Select(p => p.ControlLine).ToList();

            // A single selected Special line only triggers a warning. remove stays true, but
            // RemoveAll excludes Special lines, so nothing is deleted before the reload.
            if (removeLines.Exists(d => d.Special) && removeLines.Count == 1)
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("failsafe_control_warning"),
                    Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (removeLines.Exists(d => d.Special) && removeLines.Count > 1)
            {
                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("remove_control_warning_others"),
                    Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    remove = false;
                }
            }
            else if (removeLines.Count > 0)
            {
                if (MessageBox.Show(
                        string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"),
                            Singleton<PcConfig>.Instance.GetString("control_line").ToLower()),
                        Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    remove = false;
                }
                else
                {
                    List<Detector> detectors = new List<Detector>();
                    // Detectors are released only when the current control is not the general
                    // control. They are released whenever any line of the control is removed, even
                    // if other lines of it remain.
                    if (this.mControl != this.mParameter.GeneralControl)
                    {
                        foreach (Zone zone in this.mParameter.Zones)
                        {
                            foreach (Detector detector in zone.Detectors)
                            {
                                if (detector.Control == this.mControl)
                                    detectors.Add(detector);
                            }
                        }
                    }

                    if (detectors.Count > 0)
                    {
                        List<string> messages = new List<string>();
                        // The detector warning lists at most ten names. With 12 detectors it shows
                        // the first 10 followed by "...", between the warning header and the
                        // removal question.
                        if (detectors.Count < 10)
                        {
                            foreach (Detector det in detectors)
                            {
                                messages.Add(det.FullName);
                            }
                        }
                        else
                        {
                            foreach (Detector det in detectors.GetRange(0, 10))
                            {
                                messages.Add(det.FullName);
                            }

                            messages.Add("...");
                        }

                        messages.Insert(0, Singleton<PcConfig>.Instance.GetString("warning_remove_driver_line_detector"));
                        messages.Add(
                            string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"),
                                Singleton<PcConfig>.Instance.GetString("control_line").ToLower()));

                        if (MessageBox.Show(string.Join(Environment.NewLine, messages),
                            Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) != MessageBoxResult.Yes)
                        {
                            remove = false;
                        }
                    }

                    if (remove)
                    {
                        // Setting Control to 0 detaches each detector from this control, but only
                        // after every confirmation has been given.
                        foreach (Detector detector in detectors)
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
                // Special lines are kept even if selected.
                this.mParameter.Drivers.RemoveAll(d => removeLines.Contains(d) && !d.Special);
                this.ValueChanged();

                // Setting the index to -1 and back raises SelectionChanged twice. The second event
                // reloads the control from Drivers; setting the same index alone would raise no
                // event.
                int index = this.cbControl.SelectedIndex;
                this.cbControl.SelectedIndex = -1;
                this.cbControl.SelectedIndex = index;
            }
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Sets every shown line, then updates the remove button, which the line objects do not
            // do on their own here.
            foreach (DriverLineData driverLine in this.mLines)
            {
                driverLine.Selected = true;
            }

            this.CheckRemove();
        }

        private void btnDeselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (DriverLineData driverLine in this.mLines)
            {
                driverLine.Selected = false;
            }

            this.CheckRemove();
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

        /// <summary>
        /// The sender is cast to Label, so this handler expects to be attached to a Label.
        /// </summary>
        private void lblName_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Label).Foreground = new SolidColorBrush(Constants.SelectionColor);
        }

        private void lblName_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Label).Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// The rename dialog is prefilled with the stored name, or an empty text if there is none,
        /// and checks the entry with ValidateTextEmpty.
        /// </summary>
        private void lblName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string name = string.Empty;
            ControlName controlName = this.mParameter.Docu.GetControlName(this.mControl);
            if (controlName != null)
            {
                name = controlName.Name;
            }

            WindowRename window = new WindowRename(Singleton<PcConfig>.Instance.GetString("control_name"), name,
                ValidationUtilities.ValidateTextEmpty)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            if (window.ShowDialog() == true)
            {
                // Only a successful SetControlName marks the parameter dirty and reloads, so the
                // header shows the new name.
                if (this.mParameter.Docu.SetControlName(this.mControl, window.NameValue))
                {
                    this.mParameter.Dirty = true;
                    this.LoadControl(this.mControl);
                }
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

        #endregion
    }
}
