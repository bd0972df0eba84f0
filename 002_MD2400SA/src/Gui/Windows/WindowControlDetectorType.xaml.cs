/*
 * Edits a cloned set of detector-test controls: the pulse delay, which groups are
 * evacuation-delayed, which control types are enabled, and which driver lines are selected. The
 * clone is exposed through Controls, and the dialog result is set to true only on an accepted
 * close. The controls area has a header row of rotated flag names followed by one row per line,
 * and it is rebuilt whenever a group change recomputes the lines. Every edit sets a dirty flag, so
 * closing without accepting asks for confirmation.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowControlDetectorType : WindowLanguage
    {
        #region Members

        /// <summary>
        /// Set only by Accept once the version check passes; it selects the Closing branch that
        /// sets DialogResult.
        /// </summary>
        private bool mAccepted;
        /// <summary>
        /// Set by any edit made in this window; it triggers the discard prompt when closing without
        /// accepting.
        /// </summary>
        private bool mDirty;

        private DetectorTestControls mControls;
        private ObservableCollection<ControlFlagGui> mFlags;

        #endregion

        #region Properties

        /// <summary>
        /// Edited clone; the instance passed to the constructor is left untouched.
        /// </summary>
        public DetectorTestControls Controls
        {
            get
            {
                return mControls;
            }
        }

        #endregion

        public WindowControlDetectorType(DetectorTestControls controls)
            : base(false, false, true)
        {
            this.InitializeComponent();
            
            mAccepted = false;
            mDirty = false;

            mControls = ObjectUtilities.CloneObject<DetectorTestControls>(controls);
            
            mFlags = new ObservableCollection<ControlFlagGui>();

            // Offers pulse delays of 4 through 10 seconds.
            for (int i = 4; i <= 10; ++i)
            {
                cbPulseValue.Items.Add(i);
            }

            cbPulseValue.SelectedItem = mControls.Delay;
            // Subscribed after the initial selection, so restoring the stored delay does not mark
            // the window dirty.
            cbPulseValue.SelectionChanged += new SelectionChangedEventHandler(cbPulseValue_SelectionChanged);

            lbGroups.ItemsSource = mControls.Groups;
            lbTypes.ItemsSource = mControls.Types;

            // Only flags whose groups include GENERAL become columns in the controls area.
            foreach (ControlFlag i in Singleton<PcConfig>.Instance.ControlFlags.FindAll(cf => cf.Groups.Contains(ControlFlagGroup.GENERAL)))
            {
                mFlags.Add(new ControlFlagGui(i));
            }

            // Applies the global general control to the flag list before the rows are built from
            // it.
            Singleton<PcConfig>.Instance.Parameters.SetControlFlags(Singleton<PcConfig>.Instance.Parameters.GeneralControl, mFlags);

            FillLines();
            
            this.Closing += new System.ComponentModel.CancelEventHandler(WindowControlDetectorType_Closing);
        }

        private void WindowControlDetectorType_Closing(object sender, CancelEventArgs e)
        {
            if (!mAccepted)
            {
                if (mDirty && MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_close_detectortest_control_cancel"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                this.DialogResult = true;
            }
        }

        protected override void LanguageChanged(object sender)
        {
            this.Title = Singleton<PcConfig>.Instance.GetString("detectortest_control");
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

        #region Configure
     
        /// <summary>
        /// Rebuilds the controls area from scratch: a canvas of flag names tilted by 55 degrees and
        /// spaced 20 pixels apart (the third flag, i = 2, sits at left 40), then one row per line
        /// in the clone.
        /// </summary>
        private void FillLines()
        {
            pnlControls.Children.Clear();

            Canvas canvasFlags = new Canvas()
            {
                Height = 150,
                Margin = new Thickness(30, 0, 0, 0)
            };

            int i = 0;
            foreach (ControlFlagGui cfg in mFlags)
            {
                StackPanel panel = new StackPanel()
                {
                    LayoutTransform = new RotateTransform(-55),
                    Tag = cfg,
                };
                panel.Children.Add(new Label()
                {
                    Content = cfg.Name
                });
                canvasFlags.Children.Add(panel);

                Canvas.SetLeft(panel, i * 20); Canvas.SetBottom(panel, 0);
                ++i;
            }

            pnlControls.Children.Add(canvasFlags);

            foreach (DriverLine dl in mControls.Lines)
            {
                // Each row shares mFlags and reports flag toggles through SelectFlag and selection
                // changes through SelectChanged; its initial Selected state comes from the line.
                UserControlDriverLine dlUC = new UserControlDriverLine(Singleton<PcConfig>.Instance.Parameters, dl, false, mFlags, null, SelectFlag, null, null, SelectChanged, true)
                {
                    Selected = dl.Selected
                };
                pnlControls.Children.Add(dlUC);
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

        private void cbPulseValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mControls.Delay = (int)cbPulseValue.SelectedItem;
            mDirty = true;
        }

        /// <summary>
        /// Updates the group's EvacDelayed flag from the checkbox and lets the clone recompute its
        /// lines. The area is then rebuilt, since the set of lines can change with it.
        /// </summary>
        private void Group_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            (cb.DataContext as Group).EvacDelayed = cb.IsChecked.GetValueOrDefault();
            mControls.UpdateLines();
            
            mDirty = true;

            FillLines();
        }

        private void Type_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            (cb.DataContext as DetectorTestControlType).Enable = cb.IsChecked.GetValueOrDefault();

            mDirty = true;
        }

        #endregion

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            // Connections reporting a version below 1.5 refuse accept while any selected line is
            // on an EXTENSION_5_MODULE, and the window stays open after the warning.
            if(Singleton<PcConfig>.Instance.ConnectedVersion < 1.5)
            {
                if (mControls.Lines.Exists(new Predicate<DriverLine>(dl => dl.Module == ControlModule.EXTENSION_5_MODULE && dl.Selected)))
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_detectortest_sirene_group"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            mAccepted = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
