/*
 * Edits a private copy of the global parameter set in a window whose right-hand area shows one
 * configuration page at a time, chosen with six icon buttons. The constructor clones the
 * parameters, clears the copy's Dirty flag, and opens the page matching the object it was given.
 * Every page edits that same copy, and a page switch is only allowed while the current page
 * reports itself as validated. The copy is written back to the global configuration only from the
 * Closing handler, and only after an accept, either through the OK button or through CloseForced.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MD2400SA.Data;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Delegates;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Logique d'interaction pour WindowConfigureParameters.xaml
    /// </summary>
    public partial class WindowConfigureParameters : WindowLanguage
    {
        #region Attributs

        List<UserControlConfigureIcon> mItems;
        UserControlConfigureIcon mCurrent;
        ParameterSA mParameters;
        bool mAccepted;
        bool mDirty;

        #endregion

        public WindowConfigureParameters(Object initial) : base(true, false)
        {
            InitializeComponent();
            mAccepted = false;
            // Keeps the global Dirty flag before cloning, so that accepting without any edit can
            // restore it instead of clearing it.
            mDirty = Singleton<PcConfig>.Instance.Parameters.Dirty;
            mParameters = ObjectUtilities.CloneObject(Singleton<PcConfig>.Instance.Parameters);
            // The copy starts clean, so a Dirty flag seen at closing means an edit was made in
            // this window.
            mParameters.Dirty = false;
            // Icons whose Selected state SelectConfiguringPart keeps in step with the page on
            // display.
            mItems = new List<UserControlConfigureIcon>() { ucGeneral, ucZone, ucGroup, ucDetector, ucControl, ucLevel };
            LoadComponent(initial);

            this.Closing += new System.ComponentModel.CancelEventHandler(WindowConfigureParameters_Closing);
        }

        #region Events

        private void WindowConfigureParameters_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling asks for confirmation only when the copy was edited, and answering
            // anything but Yes keeps the window open; unedited copies are simply dropped.
            if (!mAccepted)
            {
                if (mParameters.Dirty)
                    if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_close_parameters_cancel"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                        e.Cancel = true;
            }
            else
            {
                // Accepted without edits: the copy takes back the global flag captured at
                // construction, so a pending-changes state from before this window survives.
                if (!mParameters.Dirty)
                    mParameters.Dirty = mDirty;

                Singleton<PcConfig>.Instance.SetParametersConfigure(mParameters);
            }
        }

        protected override void OnContentRendered(EventArgs e)
        {
            Focus();
            base.OnContentRendered(e);
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("configuration_parameters");
            ucGeneral.Text = Singleton<PcConfig>.Instance.GetString("general");
            ucZone.Text = Singleton<PcConfig>.Instance.GetString("zone");
            ucGroup.Text = Singleton<PcConfig>.Instance.GetString("group");
            ucDetector.Text = Singleton<PcConfig>.Instance.GetString("detector");
            ucControl.Text = Singleton<PcConfig>.Instance.GetString("control");
            ucLevel.Text = Singleton<PcConfig>.Instance.GetString("level");
            btnAccept.Content = Singleton<PcConfig>.Instance.GetString("ok");
            btnCancel.Content = Singleton<PcConfig>.Instance.GetString("cancel");
            ttAccept.Content = Singleton<PcConfig>.Instance.GetString("ok_parameters_tt");
            ttCancel.Content = Singleton<PcConfig>.Instance.GetString("cancel_parameters_tt");
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Picks the page from the object's runtime type and preloads that object into it; a
        /// DriverLine opens the control page on its Control, and any other value, null included,
        /// opens the general options page.
        /// </summary>
        public void LoadComponent(Object o)
        {
            if (o is Zone)
            {
                var content = new UserControlParameterZone(mParameters);
                content.LoadZoneExtern(o as Zone);
                SelectConfiguringPart(ucZone, content);
            }
            else if (o is Group)
            {
                var content = new UserControlParameterGroup(mParameters, false);
                content.LoadGroupExtern(o as Group);
                SelectConfiguringPart(ucGroup, content);
            }
            else if (o is Level)
            {
                var content = new UserControlParameterLevel(mParameters);
                content.LoadLevelExtern(o as Level);
                SelectConfiguringPart(ucLevel, content);
            }
            else if (o is Detector)
            {
                var content = new UserControlParameterDetector(mParameters);
                content.LoadDetectorExtern(o as Detector);
                SelectConfiguringPart(ucDetector, content);
            }
            else if (o is DriverLine)
            {
                var content = new UserControlParameterControl(mParameters);
                content.LoadControlExtern((o as DriverLine).Control);
                SelectConfiguringPart(ucControl, content);
            }
            else
            {
                SelectConfiguringPart(ucGeneral, new UserControlParameterOptions(mParameters));
            }
        }

        /// <summary>
        /// Marks the window as accepted before closing, so the Closing handler stores the copy
        /// without prompting and without the detector group check done by the OK button.
        /// </summary>
        public void CloseForced()
        {
            mAccepted = true;
            Close();
        }

        #endregion

        #region Private functions

        private void SelectConfiguringPart(UserControlConfigureIcon item, UserControlLanguageValidate control)
        {
            // A switch happens only when another icon is chosen and the displayed page is absent
            // or validated; otherwise the freshly built page passed in is dropped and the current
            // one stays.
            if (mCurrent != item && ((borderContent.Child == null) || (borderContent.Child as UserControlLanguageValidate).Validated))
            {
                foreach (var i in mItems)
                    i.Selected = i.Equals(item);
                mCurrent = item;

                // The page's validity reports drive the OK button through
                // ConfigurePart_CheckValid, so an invalid page disables accepting.
                control.CheckValid += new VoidGeneric<bool>(ConfigurePart_CheckValid);
                borderContent.Child = control;
            }
        }

        #endregion

        #region Control events

        private void ConfigurePart_CheckValid(object sender, bool i)
        {
            btnAccept.IsEnabled = i;
        }

        /// <summary>
        /// Each click builds a new page on the shared copy, so edits from an earlier visit reach
        /// the new page through mParameters.
        /// </summary>
        private void General_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlParameterOptions(mParameters));
        }

        private void Zone_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlParameterZone(mParameters));
        }

        private void Group_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlParameterGroup(mParameters, false));
        }

        private void Detector_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlParameterDetector(mParameters));
        }

        private void Control_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlParameterControl(mParameters));
        }

        private void Level_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlParameterLevel(mParameters));
        }

        #endregion

        #region Buttons events

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            // Collects one message for each detector, across all zones, whose Group is 0; such
            // detectors block accepting.
            var err = new List<string>();
            foreach (var z in mParameters.Zones)
                foreach (var d in z.Detectors)
                    if (d.Group == 0)
                        err.Add(String.Format("{0} {1} : {2}", Singleton<PcConfig>.Instance.GetString("detector"), d.FullName, String.Format(Singleton<PcConfig>.Instance.GetString("max_number_group_x"), 64)));

            // No offending detector: the window is accepted and closes, so the Closing handler
            // stores the copy.
            if (err.Count == 0)
            {
                mAccepted = true;
                Close();
                return;
            }

            // Caps the list at ten lines plus an ellipsis; with 13 errors, RemoveRange(10, 3)
            // leaves ten messages and "..." makes eleven lines.
            if (err.Count > 10)
            {
                err.RemoveRange(10, err.Count - 10);
                err.Add("...");
            }

            // After the error box the window stays open for correction.
            MessageBox.Show(String.Join(System.Environment.NewLine, err), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);            
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without accept goes through the Closing handler, which prompts when the copy
            // was edited.
            Close();
        }

        #endregion
    }
}
