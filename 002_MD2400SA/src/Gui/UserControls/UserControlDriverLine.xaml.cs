/*
 * One row of a driver-line list: it shows a DriverLine's module, its flag bits and a
 * module-specific value editor, and lets the user change them unless the row is read-only. The
 * constructor builds either editable checkboxes or coloured squares for each entry of the shared
 * flags collection, then fills the module name, the value editor and the checkbox visibility.
 * Module and flag edits are written to the DriverLine first and then confirmed through the
 * mChanged callback, and the previous state is put back if it returns false. Flag hovering, the
 * move buttons and the select checkbox report to the caller only through the callbacks passed in.
 */
namespace MD2400SA.Gui.UserControls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using MisaVia;
    using MisaVia.Protocol;
    using MD2400SA.Data;
    using MD2400SA.Data.Gui;
    using MD2400SA.Gui.ContextMenus;

    public partial class UserControlDriverLine : UserControlLanguage
    {
        #region Variable
        /// <summary>
        /// Only passed on to the value editors created in UpdateValues.
        /// </summary>
        private bool mSetDirty;
        /// <summary>
        /// Chooses checkboxes or squares in the constructor, hides the move buttons and blocks the
        /// module menu handlers; it is also passed on to the value editors.
        /// </summary>
        private bool mReadOnly;

        private ParameterSA mParameter;
        private Action mUpdate;
        private Action mSelectedChanged;
        /// <summary>
        /// Receives the line and false for up or true for down.
        /// </summary>
        private Action<DriverLine, bool> mMoveCallBack;
        /// <summary>
        /// Called with true on mouse enter and false on mouse leave, for both checkboxes and
        /// read-only squares.
        /// </summary>
        private Action<ControlFlagGui, bool> mSelectionFlagCallBack;
        /// <summary>
        /// Called after an edit has already been applied; false means the edit is rolled back.
        /// </summary>
        private Func<bool> mChanged;

        /// <summary>
        /// One entry per flag column, in column order; in editable mode an entry with Index -1
        /// becomes a blank spacer.
        /// </summary>
        private ObservableCollection<ControlFlagGui> mFlags;
        #endregion

        #region Properties
        public bool Selected
        {
            // A null (indeterminate) checkbox state reads as not selected.
            get => cbSelect.IsChecked.GetValueOrDefault();
            set => cbSelect.IsChecked = value;
        }

        /// <summary>
        /// Write-only, and it only enables or disables the selection checkbox, not the flag
        /// checkboxes.
        /// </summary>
        public bool Enabled
        {
            set => cbSelect.IsEnabled = value;
        }

        public DriverLine DriverLine { get; private set; }
        #endregion

        #region Constructor
        public UserControlDriverLine(ParameterSA parameter, DriverLine driver, bool setDirty, ObservableCollection<ControlFlagGui> flags, Action<DriverLine, bool> moveCallBack, Action<ControlFlagGui, bool> selectionFlagCallBack, Action update, Func<bool> changed, Action selectedChanged, bool readOnly)
        {
            InitializeComponent();

            mParameter = parameter;
            DriverLine = driver;
            mSetDirty = setDirty;
            mReadOnly = readOnly;

            mFlags = flags;

            mMoveCallBack = moveCallBack;
            mSelectionFlagCallBack = selectionFlagCallBack;
            mUpdate = update;
            mChanged = changed;
            mSelectedChanged = selectedChanged;

            // Hidden rather than Collapsed keeps the buttons' space in the layout.
            pnlButtons.Visibility = mReadOnly ? Visibility.Hidden : Visibility.Visible;

            if (!mReadOnly)
            {
                // Checkboxen hinzufügen
                foreach (var flag in mFlags)
                {
                    // A real bit gets a checkbox; Index -1 gets an empty label of the same width
                    // 18 so the following checkboxes stay in their columns.
                    if (flag.Index != -1)
                    {
                        // IsChecked is set here before any handler is attached, so building the
                        // row does not run CheckBox_Checked or mChanged.
                        var control = new CheckBox
                        {
                            IsChecked = driver.Flags.CheckBit(flag.Index),
                            Width = 18,
                            VerticalAlignment = VerticalAlignment.Center,
                            Tag = flag,
                            ToolTip = flag.ToolTip
                        };

                        // Checked and Unchecked share one handler, which reads IsChecked to learn
                        // the new state.
                        control.Checked += CheckBox_Checked;
                        control.Unchecked += CheckBox_Checked;
                        control.MouseEnter += CheckBox_MouseEnter;
                        control.MouseLeave += CheckBox_MouseLeave;

                        // The bit 8 checkbox is locked whenever Special is anything other than
                        // false.
                        if (flag.Index == 8 && driver.Special != false)
                        {
                            control.IsEnabled = false;
                        }

                        pnlFlags.Children.Add(control);
                    }
                    else
                    {
                        var control = new Label
                        {
                            Content = " ",
                            Width = 18,
                        };

                        pnlFlags.Children.Add(control);
                    }
                }

                // Kontextmenü hinzufügen
                tbModule.ContextMenu = new ContextMenuModule(mParameter, UpdateModule);
            }
            else
            {
                // Rectangles hinzufügen
                foreach (var flag in mFlags)
                {
                    // Read-only mode draws a square for every entry, spacers included, filled with
                    // the selection colour when the bit is set.
                    var control = new Border
                    {
                        Width = 15,
                        Height = 15,
                        CornerRadius = new CornerRadius(3),
                        Margin = new Thickness(2),
                        VerticalAlignment = VerticalAlignment.Center,
                        BorderThickness = new Thickness(0.5),
                        BorderBrush = new SolidColorBrush(Colors.Black),
                        Background = new SolidColorBrush(driver.Flags.CheckBit(flag.Index) ? Constants.SelectionColor : Colors.Transparent),
                        Tag = flag
                    };

                    control.MouseEnter += FlagRectangle_MouseEnter;
                    control.MouseLeave += FlagRectangle_MouseLeave;

                    pnlFlags.Children.Add(control);
                }
            }

            // These run after pnlFlags is filled, because UpdateVisibilityFlags walks its
            // children.
            UpdateModuleName();
            UpdateValues();
            UpdateVisibilityFlags();
        }
        #endregion

        #region Event-Handling
        private void FlagRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            mSelectionFlagCallBack.Invoke((sender as Border).Tag as ControlFlagGui, false);
        }

        private void FlagRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            mSelectionFlagCallBack.Invoke((sender as Border).Tag as ControlFlagGui, true);
        }
        #endregion

        #region Sprache
        /// <summary>
        /// The module name is refreshed too, since its text comes from GetModuleName.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            cbSelect.ToolTip = new ToolTip { Content = Singleton<PcConfig>.Instance.GetString("select_tt") };

            UpdateModuleName();
        }
        #endregion


        #region Update
        /// <summary>
        /// Shows or collapses each flag checkbox from the Visible value of its matching mFlags
        /// entry; spacer labels and read-only squares are left as they are.
        /// </summary>
        public void UpdateVisibilityFlags()
        {
            foreach (var control in pnlFlags.Children)
            {
                if (control is CheckBox)
                {
                    var cb = control as CheckBox;

                    cb.Visibility = mFlags.FirstOrDefault(fl => fl == (cb.Tag as ControlFlagGui)).Visible ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private void UpdateModuleName()
        {
            // Aqua marks a line for which CheckSilenceModule returns true.
            borderModule.Background = new SolidColorBrush(mParameter.CheckSilenceModule(DriverLine, false) ? Colors.Aqua : Colors.Transparent);
            tbModule.Text = mParameter.GetModuleName(DriverLine.Module, DriverLine.Zone, DriverLine.Address);
        }

        /// <summary>
        /// MD2400 gets the relay editor, Relay and Relay8 get the sirene editor, and any other
        /// module leaves the panel empty.
        /// </summary>
        private void UpdateValues()
        {
            // Clearing first means a module change replaces the editor instead of adding a second
            // one.
            pnlValues.Children.Clear();

            switch (DriverLine.Module)
            {
            case ControlModule.MD2400:
                pnlValues.Children.Add(new UserControlDriverLineRelay4(mParameter, DriverLine, mSetDirty, mUpdate, mChanged, mReadOnly));
                break;

            case ControlModule.Relay:
            case ControlModule.Relay8:
                pnlValues.Children.Add(new UserControlDriverLineSirene(DriverLine, mSetDirty, mChanged, mReadOnly));
                break;
            }
        }
        #endregion

        #region Event-Handling
        /// <summary>
        /// Called from the module context menu with a ModuleGui; choosing the module, zone and
        /// address the line already has does nothing.
        /// </summary>
        private void UpdateModule(object module)
        {
            var x = module as ModuleGui;

            if (DriverLine.Module != x.Module || DriverLine.Zone != x.Zone || DriverLine.Address != x.Address)
            {
                var oldModule = DriverLine.Module;
                var oldZone = DriverLine.Zone;
                var oldAddress = DriverLine.Address;
                // Position and values are saved because UpdateValues may rewrite them; ToList
                // makes a separate list, so the later Clear does not empty the saved copy.
                var oldPosition = DriverLine.PositionRelay;
                var oldValues = DriverLine.RelayValues.ToList();

                DriverLine.Module = x.Module;
                DriverLine.Zone = x.Zone;
                DriverLine.Address = x.Address;
                // Values are converted from the old module type before the change is confirmed, so
                // a refused change restores module, zone, address and the values.
                DriverLine.UpdateValues(oldModule, false);

                if (!mChanged())
                {
                    DriverLine.Module = oldModule;
                    DriverLine.Zone = oldZone;
                    DriverLine.Address = oldAddress;
                    DriverLine.PositionRelay = oldPosition;
                    DriverLine.RelayValues.Clear();
                    DriverLine.RelayValues.AddRange(oldValues);
                }

                // Redrawn in both cases, so after a refusal the restored module is shown.
                UpdateModuleName();
                UpdateValues();
            }
        }

        private void CheckBox_MouseLeave(object sender, MouseEventArgs e)
        {
            mSelectionFlagCallBack.Invoke((sender as CheckBox).Tag as ControlFlagGui, false);
        }

        private void CheckBox_MouseEnter(object sender, MouseEventArgs e)
        {
            mSelectionFlagCallBack.Invoke((sender as CheckBox).Tag as ControlFlagGui, true);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            var fl = cb.Tag as ControlFlagGui;
            // A null state counts as unchecked.
            var ch = cb.IsChecked.GetValueOrDefault();

            // The bit is written first and mChanged decides afterwards; on refusal the bit and the
            // checkbox are both reverted. The handler is detached while IsChecked is reset, so it
            // is not re-entered.
            DriverLine.Flags = DriverLine.Flags.SetBit(fl.Index, ch);

            if (!mChanged())
            {
                DriverLine.Flags = DriverLine.Flags.SetBit(fl.Index, !ch);
                cb.Checked -= CheckBox_Checked;
                cb.Unchecked -= CheckBox_Checked;
                cb.IsChecked = !ch;
                cb.Checked += CheckBox_Checked;
                cb.Unchecked += CheckBox_Checked;
            }
        }

        /// <summary>
        /// The highlight only appears when the module can be changed: editable row and Special
        /// false.
        /// </summary>
        private void tbModule_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!mReadOnly && DriverLine.Special == false)
            {
                (sender as TextBlock).Foreground = new SolidColorBrush(Constants.SelectionColor);
            }
        }

        private void tbModule_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!mReadOnly && DriverLine.Special == false)
            {
                (sender as TextBlock).Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// The menu items are refreshed before opening, and marking the event handled stops the
        /// mouse-down from travelling further up the element tree.
        /// </summary>
        private void tbModule_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!mReadOnly && DriverLine.Special == false)
            {
                ((sender as TextBlock).ContextMenu as ContextMenuModule).RefreshItems();
                (sender as TextBlock).ContextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        private void cbSelect_Checked(object sender, RoutedEventArgs e)
        {
            // The comparison skips mSelectedChanged when the line already has this state, for
            // example when Selected is set from code to the current value.
            if (DriverLine.Selected != cbSelect.IsChecked)
            {
                DriverLine.Selected = cbSelect.IsChecked.GetValueOrDefault();
                mSelectedChanged.Invoke();
            }
        }
        #endregion

        /// <summary>
        /// false means move up.
        /// </summary>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            mMoveCallBack.Invoke(DriverLine, false);
        }

        /// <summary>
        /// true means move down.
        /// </summary>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            mMoveCallBack.Invoke(DriverLine, true);
        }
    }
}
