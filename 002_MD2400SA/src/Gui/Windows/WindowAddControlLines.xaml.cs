/*
 * Lets the user filter the configured modules, collect a pending list of them, and set event flags
 * and output values that every new line on one control will share; Apply then adds one DriverLine
 * per pending module to the parameter's Drivers. mOutputLine is a template that is never stored
 * itself: the flag checkboxes write its Flags bits, and the relay or sirene editor edits its relay
 * values. The first filter combo fills the second one, and the second one fills lbModules. The Add
 * button moves the selected modules into mAddValues, and CheckOutput rebuilds the value editor.
 * Apply calls the change callback once per line and removes all of them again if any call returns
 * false.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Primitives = System.Windows.Controls.Primitives;
using ControlsDoubleAnimation = System.Windows.Media.Animation.DoubleAnimation;
using MD2400SA.Gui.UserControls;

namespace MD2400SA.Gui.Windows
{
	/// <summary>
	/// Interaktionslogik für WindowAddControlLines.xaml
	/// </summary>
	public partial class WindowAddControlLines : WindowLanguage
	{
        #region properties
        /// <summary>
        /// Lines created by the last Apply; it is emptied again if that Apply was rolled back, so
        /// after DialogResult is true it holds each new line in the order of the pending list.
        /// </summary>
        public List<DriverLine> AddValueLines
        {
            get;
            private set;
        }
        #endregion

        #region fields
        /// <summary>
        /// Control index written into the Control field of every created line; it also chooses
        /// between Master and Subsystem flags.
        /// </summary>
        private int mControl;
        /// <summary>
        /// Template for the new lines: its Flags are copied to every line, but its relay values
        /// only when all pending modules have the same Module.
        /// </summary>
        private DriverLine mOutputLine = null;
        private ParameterSA mParameter;
        /// <summary>
        /// Called after each line is added to Drivers; a false result makes Apply roll back the
        /// whole batch.
        /// </summary>
        private Func<bool> mChanged;
        private List<ModuleGui> mModules;
        /// <summary>
        /// Pending modules, bound to lbAddModules; its count is shown on the Apply button.
        /// </summary>
        private ObservableCollection<ModuleGui> mAddValues;
        private ObservableCollection<ControlFlagGui> mFlags;
        #endregion

        #region constructor / destructor
        public WindowAddControlLines(ParameterSA parameter, int control, Func<bool> changed) : base(false, false)
            {
			InitializeComponent();
            mControl = control;
            mParameter = parameter;
            mModules = parameter.GetModules();
            mChanged = changed;
            mOutputLine = new DriverLine();
            mAddValues = new ObservableCollection<ModuleGui>();
            mFlags = new ObservableCollection<ControlFlagGui>();
            AddValueLines = new List<DriverLine>();

            // Flags of the Master group are used when this control is the parameter's
            // GeneralControl; otherwise flags of the Subsystem group are used.
            foreach (ControlFlag flag in PcConfig.Instance.ControlFlags.FindAll(f => f.Groups.Contains(control == parameter.GeneralControl ? ControlFlagGroup.Master : ControlFlagGroup.Subsystem)))
            { mFlags.Add(new ControlFlagGui(flag)); }
            parameter.SetControlFlags(control, mFlags);

            // One checkbox per flag, in the same order as mFlags. The Tag holds the flag so the
            // handlers can find its Index, and both Checked and Unchecked go to CheckBox_Checked,
            // which sets or clears the bit.
            foreach (ControlFlagGui controlFlag in mFlags)
            {
                CheckBox checkBoxFlag = new CheckBox();
                checkBoxFlag.Checked += CheckBox_Checked;
                checkBoxFlag.Unchecked += CheckBox_Checked;
                checkBoxFlag.MouseEnter += CheckBox_MouseEnter;
                checkBoxFlag.MouseLeave += CheckBox_MouseLeave;
                checkBoxFlag.Width = 18;
                checkBoxFlag.VerticalAlignment = VerticalAlignment.Center;
                checkBoxFlag.Tag = controlFlag;
                checkBoxFlag.ToolTip = controlFlag.ToolTip;
                pnlFlags.Children.Add(checkBoxFlag);
            }

            lbAddModules.ItemsSource = mAddValues;
            lbEvents.ItemsSource = mFlags;
            cbFilterDetector.DisplayMemberPath = "Name";
            // The "none" filter lists every module; the "module" filter lists only the modules of
            // the type chosen in cbFilterValue.
            cbFilterDetector.Items.Add(new ValueFilter<ModuleGui, int>("none") { FillFilter = FillNone, FillValue = GetAll, GetValue = GetValueNone });
            cbFilterDetector.Items.Add(new ValueFilter<ModuleGui, int>("module") { FillFilter = FillModule, FillValue = GetModule, GetValue = GetValueModule });
            cbFilterDetector.SelectedIndex = 0;
            // With both arguments false this only sets the Apply caption for an empty pending
            // list.
            CheckOutput(false, false);
            // Sets the initial Remove button state, because nothing is selected yet.
            lbAddModules_SelectionChanged(this, null);
        }
        #endregion

        #region methods
        protected override void LanguageChanged(object sender)
        {
            Title = PcConfig.Instance.GetString("add");
            lblFilter.Content = PcConfig.Instance.GetString("filter");
            lblSelection.Content = PcConfig.Instance.GetString("selection");
            lblResult.Content = PcConfig.Instance.GetString("result");
            lblEvents.Content = PcConfig.Instance.GetString("event");
            lblOutputs.Content = PcConfig.Instance.GetString("output");
        }

        /// <summary>
        /// clear only empties the value panel. addnew also resets the template's relay position and
        /// values to 0 and, if every pending module has the same Module, copies the first module's
        /// Module, Zone and Address into the template and shows an editor. Relay4 gets the relay
        /// editor; SireneFlash and SireneGroup get the sirene editor; other types get none.
        /// </summary>
        private void CheckOutput(bool clear, bool addnew)
        {
            btnApply.Content = string.Format(PcConfig.Instance.GetString("apply_x"), mAddValues.Count);
            if (addnew || clear) { pnlValues.Children.Clear(); }
            if (addnew)
            {
                mOutputLine.PositionRelay = 0;
                for (int i=0; i< mOutputLine.RelayValues.Count; i++) { mOutputLine.RelayValues[i] = 0; }
                // On an empty list Any runs no lambda, so mAddValues[0] is never read; the Count
                // check then rejects that case.
                if (!mAddValues.Any(d => d.Module != mAddValues[0].Module) && mAddValues.Count > 0)
                {
                    mOutputLine.Module = mAddValues[0].Module;
                    mOutputLine.Zone = mAddValues[0].Zone;
                    mOutputLine.Address = mAddValues[0].Address;
                    mOutputLine.UpdateValues(mAddValues[0].Module, true);

                    switch (mOutputLine.Module)
                    {
                        case ControlModule.Relay4:
                            pnlValues.Children.Add(new UserControlDriverLineRelay4(mParameter, mOutputLine, false, UpdateRelay, DummyBool, false));
                            break;
                        case ControlModule.SireneFlash:
                        case ControlModule.SireneGroup:
                            pnlValues.Children.Add(new UserControlDriverLineSirene(mOutputLine, false, DummyBool, false));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Passed to the relay editor as its callback; it brings each checkbox into line with the
        /// matching bit of the template's Flags. IsChecked is set only when it differs, so
        /// unchanged boxes raise no Checked event; a changed box raises CheckBox_Checked, which
        /// writes the same bit back.
        /// </summary>
        private void UpdateRelay()
        {
            foreach (CheckBox checkBoxFlag in pnlFlags.Children)
            {
                ControlFlagGui controlFlag = (ControlFlagGui)checkBoxFlag.Tag;
                if (checkBoxFlag.IsChecked != Utils.CheckBit(mOutputLine.Flags, controlFlag.Index))
                    checkBoxFlag.IsChecked = Utils.CheckBit(mOutputLine.Flags, controlFlag.Index);
            }
        }

        /// <summary>
        /// Given to the editors as their change callback; it always reports success.
        /// </summary>
        private bool DummyBool()
        {
            return true;
        }

        /// <summary>
        /// Shows a single "---" entry, whose value GetValueNone ignores.
        /// </summary>
        private void FillNone()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add("---");
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists six module types; each entry's Value is the integer of its ControlModule, which
        /// GetValueModule later reads back.
        /// </summary>
        private void FillModule()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "Name";
            foreach (ControlValue value in new List<ControlValue>()
            {
                new ControlValue((int)ControlModule.Relay4, PcConfig.Instance.GetString("relaycard"), false),
                new ControlValue((int)ControlModule.DrvBox4, PcConfig.Instance.GetString("output_unit"), false),
                new ControlValue((int)ControlModule.IoBox, PcConfig.Instance.GetString("io_unit"), false),
                new ControlValue((int)ControlModule.LpBeacon, PcConfig.Instance.GetString("lp_beacon"), false),
                new ControlValue((int)ControlModule.SireneFlash, PcConfig.Instance.GetString("sirene_flash"), false),
                new ControlValue((int)ControlModule.SireneGroup, PcConfig.Instance.GetString("sirene_group"), false)
            }) { cbFilterValue.Items.Add(value); }
            cbFilterValue.SelectedIndex = 0;
        }

        private int GetValueNone(object b)
        {
            return 0;
        }
        private int GetValueModule(object b)
        {
            return (b as ControlValue).Value;
        }
        /// <summary>
        /// Ignores both arguments and returns a copy, so clearing lbModules never touches mModules.
        /// </summary>
        private List<ModuleGui> GetAll(object o, int dummy)
        {
            return new List<ModuleGui>(mModules);
        }

        private List<ModuleGui> GetModule(object o, int module)
        {
            // Keeps only the modules whose Module matches the type chosen in the value combo.
            return mModules.FindAll(m => (int)m.Module == (byte)module);
        }

        private void CheckBox_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the hover mark on the flag in lbEvents that belongs to the checkbox being
            // left.
            mFlags.FirstOrDefault(cf => cf.Index == ((sender as CheckBox).Tag as ControlFlagGui).Index).Selected = false;
        }

        private void CheckBox_MouseEnter(object sender, MouseEventArgs e)
        {
            // Marks the flag in lbEvents that belongs to the hovered checkbox as Selected.
            mFlags.FirstOrDefault(cf => cf.Index == ((sender as CheckBox).Tag as ControlFlagGui).Index).Selected = true;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkflag = sender as CheckBox;
            // Sets or clears the bit at the flag's Index in the template's Flags; a null IsChecked
            // counts as cleared.
            mOutputLine.Flags = Utils.SetBit(mOutputLine.Flags, (checkflag.Tag as ControlFlagGui).Index, checkflag.IsChecked == true);
        }

        private void cbFilterDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a filter refills cbFilterValue through that filter's FillFilter.
            if (cbFilterDetector.SelectedIndex != -1) (cbFilterDetector.SelectedItem as ValueFilter<ModuleGui, int>).FillFilter();
        }

        private void cbFilterValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbFilterDetector.SelectedIndex != -1)
            {
                int arg = 0;
                // arg stays 0 while no value is selected; for the "module" filter it is the chosen
                // module type.
                if (cbFilterValue.SelectedItem != null) { arg = (cbFilterDetector.SelectedItem as ValueFilter<ModuleGui, int>).GetValue(cbFilterValue.SelectedItem); }
                lbModules.Items.Clear();
                foreach (ModuleGui module in (cbFilterDetector.SelectedItem as ValueFilter<ModuleGui, int>).FillValue(0, arg))
                { lbModules.Items.Add(module); }
                // Refreshes the Add button, because rebuilding the list has dropped the old
                // selection.
                lbModules_SelectionChanged(this, null);
            }
        }

        private void lbModules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnAdd.IsEnabled = lbModules.SelectedItems.Count > 0;
            btnAddText.Text = string.Format(PcConfig.Instance.GetString("add_x"), lbModules.SelectedItems.Count);
        }

        private void lbAddModules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnRemove.IsEnabled = lbAddModules.SelectedItems.Count > 0;
            btnRemoveText.Text = string.Format(PcConfig.Instance.GetString("remove_x"), lbAddModules.SelectedItems.Count);
        }
        #endregion

        #region events
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (lbModules.SelectedItems.Count > 0)
            {
                // The limit of 100 counts the pending modules, the existing drivers and the
                // current selection; for example, 40 + 55 + 6 = 101 is rejected.
                if (lbAddModules.Items.Count + mParameter.Drivers.Count + lbModules.SelectedItems.Count > 100)
                {
                    MessageBox.Show(string.Format(PcConfig.Instance.GetString("control_line_max_x_error"), 100), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                List<ModuleGui> addItems = lbModules.SelectedItems.Cast<ModuleGui>().ToList();
                // Every selected module must be in the same GetTypeControl group as the first one.
                if (addItems.Exists(m => GetTypeControl(addItems[0].Module) != GetTypeControl(m.Module)))
                {
					MessageBox.Show(PcConfig.Instance.GetString("module_add_module_mixed_error"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
                // The selection must also be in the same group as the modules already pending.
                if (mAddValues.Count > 0 && GetTypeControl(addItems[0].Module) != GetTypeControl(mAddValues[0].Module))
                {
                    MessageBox.Show(PcConfig.Instance.GetString("module_add_module_different_error"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
				}

                // The editor is rebuilt only when the list was empty before this add; later
                // batches keep the existing editor and its values.
                bool addnew = mAddValues.Count == 0;
                foreach (ModuleGui item in addItems) { mAddValues.Add(item); }
                CheckOutput(addnew, addnew);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lbAddModules.SelectedItems.Count > 0)
            {
                // mixed is taken before removal. If the list was mixed and is not empty now, the
                // editor is rebuilt; for example, removing the SireneGroup from a SireneFlash and
                // SireneGroup pair brings up the sirene editor for the SireneFlash. An emptied
                // list only clears the panel.
                bool mixed = mAddValues.Any(d => d.Module != mAddValues[0].Module);
                foreach (ModuleGui item in lbAddModules.SelectedItems.Cast<ModuleGui>().ToList()) { mAddValues.Remove(item); }
                bool clear = mAddValues.Count == 0;
                CheckOutput(clear, mixed && !clear);
            }
        }

		private void btnApply_Click(object sender, RoutedEventArgs e)
		{
            List<ModuleGui> addval = new List<ModuleGui>(mAddValues);
            // True when every pending module has the same Module; the template's relay values are
            // copied only then. Otherwise each line gets its own defaults from UpdateValues.
            bool addnew = !addval.Exists(mg => mg.Module != addval[0].Module);
            bool cancel = false;
            foreach (ModuleGui driver in addval)
            {
                DriverLine driverLine = new DriverLine()
                {
                    Control = mControl,
                    Module = driver.Module,
                    Zone = driver.Zone,
                    Address = driver.Address,
                    Flags = mOutputLine.Flags
                };

                if (addnew)
                {
                    driverLine.PositionRelay = mOutputLine.PositionRelay;
                    for (int i = 0; i < mOutputLine.RelayValues.Count; i++) { driverLine.RelayValues[i] = mOutputLine.RelayValues[i]; }
                }
                else { driverLine.UpdateValues(driver.Module, true); }

                mParameter.Drivers.Add(driverLine);
                AddValueLines.Add(driverLine);
                // The loop goes on after a false result, so every line is added first and then
                // removed again below.
                if (!mChanged()) cancel = true;
            }

            // On rollback every line from this Apply leaves Drivers and the window stays open; on
            // success, setting DialogResult closes it.
            if (cancel) { foreach (DriverLine driverLine in AddValueLines) { mParameter.Drivers.Remove(driverLine); } AddValueLines.Clear(); }
            else { DialogResult = true; }
		}

        /// <summary>
        /// Groups module types that may be added together: Relay4 is 0, the two sirene types are 1,
        /// and DrvBox4, IoBox and LpBeacon are 2. Any other type also gives 0 and so groups with
        /// Relay4.
        /// </summary>
        private int GetTypeControl(ControlModule module)
        {
            int result = 0;
            switch (module)
            {
                case ControlModule.Relay4:
                    result = 0;
                    break;
                case ControlModule.SireneFlash:
                case ControlModule.SireneGroup:
                    result = 1;
                    break;
                case ControlModule.DrvBox4:
                case ControlModule.IoBox:
                case ControlModule.LpBeacon:
                    result = 2;
                    break;
            }
            return result;
		}
		#endregion
	}
}
