/*
 * Edits a copy of a detector-test control setup: a pulse delay, group and type checkboxes, and a
 * grid of driver lines laid against the general control flags. All edits go to the clone, and the
 * caller sees them only through Controls once DialogResult is set to true on an accepted close.
 * Any group change recomputes the lines and rebuilds the grid. Each edit path sets mDirty, so
 * cancelling with changes asks for confirmation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Protocol;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Logique d'interaction pour WindowControlDetectorType.xaml
    /// </summary>
    public partial class WindowControlDetectorType : WindowLanguage
    {
        #region Atributs

        bool mAccepted;
        bool mDirty;
        DetectorTestControls mControls;
        System.Collections.ObjectModel.ObservableCollection<ControlFlagGui> mFlags;

        #endregion

        #region Properties

        /// <summary>
        /// The edited clone; the caller reads it once the dialog returns true.
        /// </summary>
        public DetectorTestControls Controls { get { return mControls; } }

        #endregion

        public WindowControlDetectorType(DetectorTestControls controls) : base (false, false)
        {
            InitializeComponent();
            mAccepted = false;
            mDirty = false;
            // Works on a clone so a cancelled dialog leaves the caller's object untouched.
            mControls = ObjectUtilities.CloneObject(controls);
            mFlags = new System.Collections.ObjectModel.ObservableCollection<ControlFlagGui>();

            // The pulse choices are the whole numbers 4 to 10; the selection handler casts the
            // selected item back to int.
            for (int i = 4; i <= 10; i++)
                cbPulseValue.Items.Add(i);
            cbPulseValue.SelectedItem = mControls.Delay;
            // The handler is attached after the initial selection, so setting the starting value
            // does not mark the window dirty.
            cbPulseValue.SelectionChanged += new SelectionChangedEventHandler(cbPulseValue_SelectionChanged);

            // The checkbox handlers write into these bound Group and DetectorTestControlType
            // objects, which belong to the clone.
            lbGroups.ItemsSource = mControls.Groups;
            lbTypes.ItemsSource = mControls.Types;

            // Only flags in the GENERAL group become columns; the list must exist before
            // FillLines, which hands it to every line row.
            foreach (var cf in Singleton<PcConfig>.Instance.ControlFlags.FindAll(cf => cf.Groups.Contains(ControlFlagGroup.GENERAL)))
                mFlags.Add(new ControlFlagGui(cf));
            Singleton<PcConfig>.Instance.Parameters.SetControlFlags(Singleton<PcConfig>.Instance.Parameters.GeneralControl, mFlags);
            FillLines();

            this.Closing += new System.ComponentModel.CancelEventHandler(WindowControlDetectorType_Closing);
        }

        #region Events

        private void WindowControlDetectorType_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!mAccepted)
            {
                if (mDirty)
                    if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_close_detectortest_control_cancel"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                        e.Cancel = true;
            }
            else
                DialogResult = true;
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("detectortest_control");
            lblGroup.Content = Singleton<PcConfig>.Instance.GetString("control_accept_group");
            lblType.Content = Singleton<PcConfig>.Instance.GetString("control_accept_type");
            lblPulse.Content = Singleton<PcConfig>.Instance.GetString("pulse");
            lblSeconds.Content = Singleton<PcConfig>.Instance.GetString("seconds");
            lblControl.Content = Singleton<PcConfig>.Instance.GetString("detectortest_control");
            ttPulseValue.Content = Singleton<PcConfig>.Instance.GetString("detectortest_pulse_tt");
            btnAccept.Content = Singleton<PcConfig>.Instance.GetString("ok");
            btnCancel.Content = Singleton<PcConfig>.Instance.GetString("cancel");
            ttAccept.Content = Singleton<PcConfig>.Instance.GetString("ok_control_detectortest_tt");
            ttCancel.Content = Singleton<PcConfig>.Instance.GetString("cancel_control_detectortest_tt");
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Rebuilds the whole panel: a header of flag names followed by one row per driver line of
        /// the clone.
        /// </summary>
        private void FillLines()
        {
            pnlControls.Children.Clear();

            // Flags

            Canvas canvasFlags = new Canvas();
            canvasFlags.Height = 150;
            canvasFlags.Margin = new Thickness(30, 0, 0, 0);
            int i = 0;

            foreach (var f in mFlags)
            {
                StackPanel sp = new StackPanel();
                // Labels are rotated by -55 degrees and pinned to the canvas bottom, so long names
                // slant upward inside the 150-pixel header.
                sp.LayoutTransform = new System.Windows.Media.RotateTransform(-55);
                sp.Tag = f;

                Label lbl = new Label();
                lbl.Content = f.Name;
                sp.Children.Add(lbl);

                canvasFlags.Children.Add(sp);
                // Columns are 20 pixels apart: the fourth flag (i = 3) starts at 60.
                Canvas.SetLeft(sp, i * 20);
                Canvas.SetBottom(sp, 0);
                i++;
            }

            pnlControls.Children.Add(canvasFlags);

            // Lines

            foreach (var dl in mControls.Lines)
            {
                // Each row gets the shared flag list, SelectFlag to toggle a flag and
                // SelectChanged to mark the window dirty.
                var uc = new UserControlDriverLine(Singleton<PcConfig>.Instance.Parameters, dl, false, mFlags, null, SelectFlag, null, null, SelectChanged, true);
                uc.Selected = dl.Selected;
                pnlControls.Children.Add(uc);
            }
        }

        private void SelectChanged()
        {
            mDirty = true;
        }

        private void SelectFlag(ControlFlagGui flag, bool select)
        {
            flag.Selected = select;
        }

        #endregion

        #region Flags events

        /// <summary>
        /// A group checkbox sets the group's EvacDelayed, with a null check state counting as
        /// false, then recomputes the lines and redraws them, since the set of lines can depend on
        /// it.
        /// </summary>
        private void Group_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            (cb.DataContext as Group).EvacDelayed = cb.IsChecked.GetValueOrDefault();
            mControls.UpdateLines();
            mDirty = true;
            FillLines();
        }

        /// <summary>
        /// Type changes do not affect the lines, so the grid is not rebuilt.
        /// </summary>
        private void Type_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            (cb.DataContext as DetectorTestControlType).Enable = cb.IsChecked.GetValueOrDefault();
            mDirty = true;
        }

        #endregion

        #region Control events

        private void cbPulseValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mControls.Delay = (int) cbPulseValue.SelectedItem;
            mDirty = true;
        }

        #endregion

        #region Buttons events

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            // With a connected version of 1.4, a selected line on a SIRENE_BLOCK module is refused
            // with a warning and the window stays open.
            if (Singleton<PcConfig>.Instance.ConnectedVersion == 1.4)
            {
                if (mControls.Lines.Exists(dl => dl.Module == ControlModule.SIRENE_BLOCK && dl.Selected))
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_detectortest_sirene_group"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            mAccepted = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without accept prompts through the Closing handler when anything changed.
            Close();
        }

        #endregion
    }
}
