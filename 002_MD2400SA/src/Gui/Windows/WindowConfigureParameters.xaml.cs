/*
 * Lets the user edit a copy of the global parameter set through six icon-selected panels and
 * writes that copy back to PcConfig only when the window closes as accepted. The constructor
 * clones the parameters and clears the copy's Dirty flag, so any later edit by a panel marks it
 * again. Each panel is built around the shared copy, and SelectConfiguringPart swaps panels only
 * when the current one reports itself validated. Accepting first checks every detector in every
 * zone for a group of 0. The Closing handler then either commits the copy or, if it is unsaved and
 * dirty, asks for confirmation.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowConfigureParameters : WindowLanguage
    {
        #region Members

        /// <summary>
        /// Icon controls for the six parts, used to move the Selected highlight onto exactly one of
        /// them.
        /// </summary>
        private List<UserControlConfigureIcon> mItems;
        /// <summary>
        /// Icon whose panel is shown now; null until the first LoadComponent call.
        /// </summary>
        private UserControlConfigureIcon mCurrent;
        /// <summary>
        /// Working copy that every panel edits; it reaches PcConfig only in the accepted branch of
        /// the Closing handler.
        /// </summary>
        private ParameterSA mParameters;
        /// <summary>
        /// Set by Accept or CloseForced; it decides whether closing commits the copy or discards
        /// it.
        /// </summary>
        private bool mAccepted;
        /// <summary>
        /// Dirty state of the parameter passed in, restored on accept when the copy itself was left
        /// unchanged.
        /// </summary>
        private bool mDirty;

        #endregion 

        public WindowConfigureParameters(ParameterSA parameter, ParameterType initialType, object initialParameter)
            : base(true, false, false)
        {
            this.InitializeComponent();

            mAccepted = false;
            mDirty = parameter.Dirty;
            // The copy starts clean so that its Dirty flag records only edits made in this window.
            mParameters = ObjectUtilities.CloneObject<ParameterSA>(Singleton<PcConfig>.Instance.Parameters);
            mParameters.Dirty = false;

            mItems = new List<UserControlConfigureIcon>()
            {
                ucGeneral,
                ucZone,
                ucGroup,
                ucDetector,
                ucControl,
                ucLevel,
            };

            // Shows the requested part before the window is displayed, so it opens on the object
            // being edited.
            LoadComponent(initialType, initialParameter);

            this.Closing += new System.ComponentModel.CancelEventHandler(WindowConfigureParameters_Closing);
        }

        private void WindowConfigureParameters_Closing(object sender, CancelEventArgs e)
        {
            if (!mAccepted)
            {
                // Confirmation is asked only when the copy was edited; any answer other than Yes
                // keeps the window open.
                if(mParameters.Dirty && MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_close_parameters_cancel"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                // With no edits, the incoming dirty state is carried back instead of being cleared
                // by the clean copy.
                if(!mParameters.Dirty)
                {
                    mParameters.Dirty = mDirty;
                }

                Singleton<PcConfig>.Instance.SetParametersConfigure(mParameters);
            }
        }
        
        protected override void OnContentRendered(EventArgs e)
        {
            this.Focus();

            base.OnContentRendered(e);
        }

        protected override void LanguageChanged(object sender)
        {
            this.Title = Singleton<PcConfig>.Instance.GetString("configuration_parameters");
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
        
        /// <summary>
        /// Builds the panel for the given part, loads the passed object into it where the part
        /// takes one, and shows it. The parameter is cast to the type that matches the part; only
        /// General ignores it.
        /// </summary>
        public void LoadComponent(ParameterType type, object parameter)
        {
            switch(type)
            {
                case ParameterType.General:
                {
                    SelectConfiguringPart(ucGeneral, new UserControlParameterOptions(mParameters));
                }
                break;
                case ParameterType.Zone:
                {
                    UserControlParameterZone zone = new UserControlParameterZone(mParameters);
                    zone.LoadZoneExtern(parameter as Zone);
                    SelectConfiguringPart(ucZone, zone);
                }
                break;
                case ParameterType.Group:
                {
                    UserControlParameterGroup group = new UserControlParameterGroup(mParameters, false);
                    group.LoadGroupExtern(parameter as Group);
                    SelectConfiguringPart(ucGroup, group);
                }
                break;
                case ParameterType.Detector:
                {
                    UserControlParameterDetector detector = new UserControlParameterDetector(mParameters);
                    detector.LoadDetectorExtern(parameter as Detector);
                    SelectConfiguringPart(ucDetector, detector);
                }
                break;
                case ParameterType.Control:
                {
                    UserControlParameterControl control = new UserControlParameterControl(mParameters);
                    // For the Control part the parameter is expected to be a DriverLine, and its
                    // Control is what the panel loads.
                    control.LoadControlExtern((parameter as DriverLine).Control);
                    SelectConfiguringPart(ucControl, control);
                }
                break;  
                case ParameterType.Level:
                {
                    UserControlParameterLevel level = new UserControlParameterLevel(mParameters);
                    level.LoadLevelExtern(parameter as Level);
                    SelectConfiguringPart(ucLevel, level);
                }
                break;
            }
        }

        /// <summary>
        /// Marks the window accepted before closing, so the copy is committed without the
        /// dirty-changes prompt.
        /// </summary>
        public void CloseForced()
        {
            mAccepted = true;
            this.Close();
        }

        #region ConfigurePart

        /// <summary>
        /// Does nothing when the icon is already current or the shown panel is not validated, so
        /// the user cannot leave an invalid panel; in both cases the newly built control is dropped
        /// unsubscribed.
        /// </summary>
        private void SelectConfiguringPart(UserControlConfigureIcon item, UserControlLanguageValidate control)
        {
            if (mCurrent != item)
            {
                if (borderContent.Child == null || (borderContent.Child as UserControlLanguageValidate).Validated)
                {
                    foreach (UserControlConfigureIcon i in mItems)
                    {
                        i.Selected = i.Equals(item);
                    }

                    mCurrent = item;

                    // Lets the new panel enable or disable the Accept button as its validity
                    // changes.
                    control.CheckValid += new MisaVia.Delegates.VoidGeneric<bool>(ConfigurePart_CheckValid);
                    borderContent.Child = control;
                }
            }
        }

        /// <summary>
        /// The flag reported by the panel directly sets whether Accept can be clicked.
        /// </summary>
        private void ConfigurePart_CheckValid(object sender, bool i)
        {
            btnAccept.IsEnabled = i;
        }

        private void General_Clicked(object sender, EventArgs e)
        {
            // Each click builds a fresh panel over the shared copy, so edits made earlier stay in
            // the copy and not in the discarded panel.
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

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            List<string> messages = new List<string>();

            // Adds one message per detector with group 0, across all zones, and accepts only if no
            // message was added.
            foreach(Zone z in mParameters.Zones)
            {
                foreach(Detector i in z.Detectors)
                {
                    if(i.Group == 0)
                    {
                        // The number 64 is formatted into the localized text for each message.
                        messages.Add(string.Format("{0} {1} : {2}", Singleton<PcConfig>.Instance.GetString("detector"), i.FullName, string.Format(Singleton<PcConfig>.Instance.GetString("max_number_group_x"), 64)));
                    }
                }
            }

            if(messages.Count == 0)
            {
                mAccepted = true;
                this.Close();
            }
            else
            {
                // Caps the list, e.g. 13 messages: RemoveRange(10, 3) keeps the first 10 and "..."
                // makes an 11th line.
                if (messages.Count > 10)
                {
                    messages.RemoveRange(10, messages.Count - 10);
                    messages.Add("...");
                }

                MessageBox.Show(string.Join(Environment.NewLine, messages), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Closing from here goes through the Closing handler, which discards the copy or asks
        /// first if it is dirty.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
