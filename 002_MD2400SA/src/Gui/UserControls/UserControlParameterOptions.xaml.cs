/*
 * Shows the general options of a ParameterSA in a WPF user control and writes each user edit
 * straight back into that same object, setting its Dirty flag. The constructor fills the fixed
 * choice lists, selects the general control value, copies the parameter's values into the
 * controls, and only then attaches change handlers. Because of that order, the initial load does
 * not write back or mark the parameter dirty. Text fields are validated on every change and reach
 * the parameter only when valid. Labels and tooltips are refilled from the PcConfig singleton
 * whenever it raises LanguageChanged.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlParameterOptions.xaml
    /// </summary>
    public partial class UserControlParameterOptions : UserControlLanguageValidate
    {
        #region variables

        //Parameter structure
        private ParameterSA mParameter;

        #endregion

        #region constructor

        public UserControlParameterOptions(ParameterSA parameter)
        {
            // Must run before any named control is touched, because the fields for XAML-named
            // controls are assigned here.
            InitializeComponent();
            mParameter = parameter;

            //subscribe to events
            Singleton<PcConfig>.Instance.LanguageChanged += new MisaVia.Delegates.VoidGeneric(LanguageChanged);

            //Create Elements
            for (int i = 0; i < 24; i++)
            {
                // Items are boxed ints, so LoadData can select an entry by assigning the int hour
                // or minute directly, since boxed ints compare by value.
                cbEvacuationDirectHour.Items.Add(i);
            }
            for (int i = 0; i < 60; i++)
            {
                cbEvacuationDirectMinute.Items.Add(i);
            }
            for (int i = 1; i < 10; i++)
            {
                // The reaction time offers only 1 to 9 minutes; a stored EvacReactionTimeMinutes
                // outside that range leaves the list with no selection.
                cbEvacuationReaction.Items.Add(i);
            }
            cbControlGeneral.DisplayMemberPath = "Name";
            // The list is read-only for the user, but its SelectionChanged handler still fires
            // when code changes the selection.
            cbControlGeneral.IsEnabled = false;
            // Handlers are attached last so the assignments in LoadData raise no writes back to
            // mParameter and do not set Dirty.
            LoadControls();
            LoadData();
            LoadChangedEvents();
        }

        #endregion

        #region methods

        #region languages

        /// <summary>
        /// Method for send languae references when language change
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            // Each text is fetched by key from PcConfig, so a language switch relabels the whole
            // control without rebuilding it.
            lblOptions.Content = Singleton<PcConfig>.Instance.GetString("options");
            lblCentralName.Content = Singleton<PcConfig>.Instance.GetString("central_name");
            lblProjectName.Content = Singleton<PcConfig>.Instance.GetString("project_name");
            lblControlGeneral.Content = Singleton<PcConfig>.Instance.GetString("control_general");
            lblPeriphery.Content = Singleton<PcConfig>.Instance.GetString("periphery");
            lblDrift.Content = Singleton<PcConfig>.Instance.GetString("drift_fault");
            rbDriftWarningControl.Content = Singleton<PcConfig>.Instance.GetString("drift_message_control");
            rbDriftOnlyLog.Content = Singleton<PcConfig>.Instance.GetString("drift_only_log");
            cbWinterSummer.Content = Singleton<PcConfig>.Instance.GetString("winter_summer");
            cbAutoResetFaults.Content = Singleton<PcConfig>.Instance.GetString("auto_reset_faults");
            cbRepeatPanel1.Content = $"{Singleton<PcConfig>.Instance.GetString("repeat_panel")} 1";
            cbRepeatPanel2.Content = $"{Singleton<PcConfig>.Instance.GetString("repeat_panel")} 2";
            // The "access_code_x" text is a format string; its placeholder is filled with the code
            // number, so one key serves both access code labels.
            lblAccessCode1.Content = string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x"), 1);
            lblAccessCode2.Content = string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x"), 2);
            lblAdvanced.Content = Singleton<PcConfig>.Instance.GetString("advanced");
            cbSilenceAlwaysService.Content = Singleton<PcConfig>.Instance.GetString("silence_always_service");
            lblSireneOnOffControl.Content = Singleton<PcConfig>.Instance.GetString("sirene_on_off_control");
            rbWarning.Content = Singleton<PcConfig>.Instance.GetString("warning");
            rbWarningEvacuation.Content = Singleton<PcConfig>.Instance.GetString("warning_evacuation");
            lblEvacuationDirect.Content = Singleton<PcConfig>.Instance.GetString("evacuation_direct");
            lblEvacuationDirectHelp.Content = Singleton<PcConfig>.Instance.GetString("evacuation_direct_help");
            cbEvacuationDirect.Content = Singleton<PcConfig>.Instance.GetString("active");
            lblEvacReactionTime.Content = Singleton<PcConfig>.Instance.GetString("evacuation_reaction_time");
            ttCentralName.Content = Singleton<PcConfig>.Instance.GetString("central_name_tt");
            ttProjectName.Content = Singleton<PcConfig>.Instance.GetString("project_name_tt");
            ttControlGeneral.Content = Singleton<PcConfig>.Instance.GetString("control_general_tt");
            ttAccessCode1.Content = string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x_tt"), 1);
            ttAccessCode2.Content = string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x_tt"), 2);
            ttDriftWarningControl.Content = Singleton<PcConfig>.Instance.GetString("drift_message_control_tt");
            ttDriftOnlyLog.Content = Singleton<PcConfig>.Instance.GetString("drift_only_log_tt");
            ttWinterSummer.Content = Singleton<PcConfig>.Instance.GetString("winter_summer_tt");
            ttAutoResetFaults.Content = Singleton<PcConfig>.Instance.GetString("auto_reset_faults_tt");
            ttSilenceAlwaysService.Content = Singleton<PcConfig>.Instance.GetString("silence_always_service_tt");
            ttWarning.Content = Singleton<PcConfig>.Instance.GetString("warning_tt");
            ttWarningEvacuation.Content = Singleton<PcConfig>.Instance.GetString("warning_evacuation_tt");
            ttEvacuationReaction.Content = Singleton<PcConfig>.Instance.GetString("evacuation_reaction_time_tt");
            // The two repeat panel tooltips reuse the label text plus the panel number and have no
            // tooltip key of their own.
            ttRepeatPanel11.Content = $"{Singleton<PcConfig>.Instance.GetString("repeat_panel")} 1";
            ttRepeatPanel12.Content = $"{Singleton<PcConfig>.Instance.GetString("repeat_panel")} 2";
            // All four fault tooltips share the same "invalid_value" text; they belong to the
            // error images shown by the validation handlers.
            ttCentralNameFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
            ttProjectNameFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
            ttAccessCode1Fault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
            ttAccessCode2Fault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
        }

        #endregion

        #region loading

        /// <summary>
        /// Method form load all control 
        /// </summary>
        public void LoadControls()
        {
            // Clearing first lets this public method run again without duplicating entries; after
            // the clear the selection index is -1, which the selection handler ignores.
            cbControlGeneral.Items.Clear();
            foreach (var item in mParameter.GetControlValuesGeneral())
            {
                cbControlGeneral.Items.Add(item);
            }
            // Matches the stored number against each ControlValue.Value; if none matches,
            // FirstOrDefault yields null and nothing is selected.
            cbControlGeneral.SelectedItem = cbControlGeneral.Items.Cast<ControlValue>().FirstOrDefault(v => v.Value == mParameter.GeneralControl);
        }

        #endregion

        #region events

        /// <summary>
        /// Method for load events in controls
        /// </summary>
        private void LoadChangedEvents()
        {
            // MaxLength caps what the user can type; the central and project name limits come from
            // Constants, the access codes are fixed at 4 characters.
            tbCentralName.MaxLength = Constants.CENTRAL_MAX_LENGTH;
            tbCentralName.TextChanged += TbCentralName_TextChanged;
            tbProjectName.MaxLength = Constants.PROJECT_MAX_LENGTH;
            tbProjectName.TextChanged += TbProjectName_TextChanged;
            cbControlGeneral.SelectionChanged += CbControlGeneral_SelectionChanged;
            cbWinterSummer.Checked += CbWinterSummer_Checked;
            // Checked and Unchecked go to one handler that reads IsChecked, so both directions of
            // a toggle are written back.
            cbWinterSummer.Unchecked += CbWinterSummer_Checked;
            cbAutoResetFaults.Checked += CbAutoResetFaults_Checked;
            cbAutoResetFaults.Unchecked += CbAutoResetFaults_Checked;
            cbRepeatPanel1.Checked += CbRepeatPanel1_Checked;
            cbRepeatPanel1.Unchecked += CbRepeatPanel1_Checked;
            cbRepeatPanel2.Checked += CbRepeatPanel2_Checked;
            cbRepeatPanel2.Unchecked += CbRepeatPanel2_Checked;
            tbAccesCode1.MaxLength = 4;
            tbAccesCode1.TextChanged += TbAccesCode1_TextChanged;
            tbAccesCode2.MaxLength = 4;
            tbAccesCode2.TextChanged += TbAccesCode2_TextChanged;
            cbSilenceAlwaysService.Checked += CbSilenceAlwaysService_Checked;
            cbSilenceAlwaysService.Unchecked += CbSilenceAlwaysService_Checked;
            rbWarningEvacuation.Checked += RbWarningEvacuation_Checked;
            // Radio buttons get only Checked handlers; each handler writes the value its own
            // button stands for, so no Unchecked handler is needed.
            rbWarning.Checked += RbWarning_Checked;
            rbDriftWarningControl.Checked += RbDriftWarningControl_Checked;
            rbDriftOnlyLog.Checked += RbDriftOnlyLog_Checked;
            cbEvacuationDirect.Checked += CbEvacuationDirect_Checked;
            cbEvacuationDirect.Unchecked += CbEvacuationDirect_Checked;
            // The hour and minute lists are usable only while direct evacuation is on;
            // CbEvacuationDirect_Checked keeps this in step later.
            cbEvacuationDirectHour.IsEnabled = mParameter.EvacDirectSwitch;
            cbEvacuationDirectMinute.IsEnabled = mParameter.EvacDirectSwitch;
            cbEvacuationDirectHour.SelectionChanged += CbEvacuationDirectHour_SelectionChanged;
            cbEvacuationDirectMinute.SelectionChanged += CbEvacuationDirectMinute_SelectionChanged;
            cbEvacuationReaction.SelectionChanged += CbEvacuationReaction_SelectionChanged;
        }

        #region data events

        /// <summary>
        /// Method for load data in controls
        /// </summary>
        private void LoadData()
        {
            tbCentralName.Text = mParameter.CentralName;
            tbProjectName.Text = mParameter.ProjectName;
            // Repeats the selection already made in LoadControls, so LoadData alone brings the
            // list back in line with GeneralControl.
            cbControlGeneral.SelectedItem = cbControlGeneral.Items.Cast<ControlValue>().FirstOrDefault(v => v.Value == mParameter.GeneralControl);
            cbWinterSummer.IsChecked = mParameter.SummerWinter;
            cbAutoResetFaults.IsChecked = mParameter.AutomaticResetFault;
            // The two repeat panel flags use different "on" values: panel 1 is on when it stores
            // 1, panel 2 when it stores 2, and both store 0 when off.
            cbRepeatPanel1.IsChecked = mParameter.RepeatPanel1 == 1;
            cbRepeatPanel2.IsChecked = mParameter.RepeatPanel2 == 2;
            tbAccesCode1.Text = mParameter.AccesCode1;
            tbAccesCode2.Text = mParameter.AccesCode2;
            cbSilenceAlwaysService.IsChecked = mParameter.SilenceAlwaysService;
            // SireneControl 1 selects warning plus evacuation and 0 selects warning only; any
            // other value leaves both buttons unchecked.
            rbWarningEvacuation.IsChecked = mParameter.SireneControl == 1 ;
            rbWarning.IsChecked = mParameter.SireneControl == 0;
            rbDriftWarningControl.IsChecked = mParameter.Buzzer;
            rbDriftOnlyLog.IsChecked = !mParameter.Buzzer;
            cbEvacuationDirect.IsChecked = mParameter.EvacDirectSwitch;
            // Only the hour and minute of EvacDirectTime are shown; the date part is ignored.
            cbEvacuationDirectHour.SelectedItem = mParameter.EvacDirectTime.Hour;
            cbEvacuationDirectMinute.SelectedItem = mParameter.EvacDirectTime.Minute;
            cbEvacuationReaction.SelectedItem = mParameter.EvacReactionTimeMinutes;
        }

        #region text fields

        /// <summary>
        /// Method for validate central name on text changed
        /// </summary>
        private void TbCentralName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation runs on every keystroke; the result drives the template, the error image,
            // the base class validation state and whether the text is stored.
            bool valid = ValidationUtilities.ValidateText(tbCentralName.Text);
            // Swaps the whole control template between the normal and error look, both looked up
            // as resources by key.
            tbCentralName.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgCentralName.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            // SetValidation comes from the base class UserControlLanguageValidate and records this
            // text box's current validity there.
            SetValidation(tbCentralName, valid);
            // Invalid text is never written, so the parameter keeps its last valid name while the
            // box shows the error state.
            if (valid)
            {
                mParameter.CentralName = tbCentralName.Text;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Method for validate project name on text changed
        /// </summary>
        private void TbProjectName_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool valid = ValidationUtilities.ValidateText(tbProjectName.Text);
            tbProjectName.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgProjectName.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbProjectName, valid);
            if (valid)
            {
                mParameter.ProjectName = tbProjectName.Text;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Method for validate and set access code 1 value on text changed
        /// </summary>
        private void TbAccesCode1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Access codes go through a separate validation rule from the name fields; like the
            // names, only valid text reaches mParameter.
            bool valid = ValidationUtilities.ValidateAccesCode(tbAccesCode1.Text);
            tbAccesCode1.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgAccesCode1.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbAccesCode1, valid);
            if (valid)
            {
                mParameter.AccesCode1 = tbAccesCode1.Text;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Method for validate and set access code 2 value on text changed
        /// </summary>
        private void TbAccesCode2_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool valid = ValidationUtilities.ValidateAccesCode(tbAccesCode2.Text);
            tbAccesCode2.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgAccesCode2.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbAccesCode2, valid);
            if (valid)
            {
                mParameter.AccesCode2 = tbAccesCode2.Text;
                mParameter.Dirty = true;
            }
        }

        #endregion

        #region control events

        private void CbControlGeneral_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared list or an unmatched lookup leaves SelectedIndex at -1; skipping that case
            // keeps the stored value unchanged.
            if (cbControlGeneral.SelectedIndex != -1)
            {
                // Stores the numeric Value of the chosen ControlValue, the same number
                // LoadControls and LoadData match on.
                mParameter.GeneralControl = (cbControlGeneral.SelectedItem as ControlValue).Value;
                mParameter.Dirty = true;
            }
        }

        private void CbWinterSummer_Checked(object sender, RoutedEventArgs e)
        {
            // GetValueOrDefault turns an indeterminate (null) check state into false.
            mParameter.SummerWinter = cbWinterSummer.IsChecked.GetValueOrDefault();
            mParameter.Dirty = true;
        }

        private void CbAutoResetFaults_Checked(object sender, RoutedEventArgs e)
        {
            mParameter.AutomaticResetFault = cbAutoResetFaults.IsChecked.GetValueOrDefault();
            mParameter.Dirty = true;
        }

        private void CbRepeatPanel1_Checked(object sender, RoutedEventArgs e)
        {
            // Panel 1 is stored as 1 when checked and 0 otherwise, matching the "== 1" test in
            // LoadData.
            mParameter.RepeatPanel1 = cbRepeatPanel1.IsChecked == true ? 1 : 0;
            mParameter.Dirty = true;
        }

        private void CbRepeatPanel2_Checked(object sender, RoutedEventArgs e)
        {
            // Panel 2 is stored as 2 when checked, not 1; LoadData tests for 2, so the two values
            // must stay consistent.
            mParameter.RepeatPanel2 = cbRepeatPanel2.IsChecked == true ? 2 : 0;
            mParameter.Dirty = true;
        }

        private void CbSilenceAlwaysService_Checked(object sender, RoutedEventArgs e)
        {
            mParameter.SilenceAlwaysService = cbSilenceAlwaysService.IsChecked.GetValueOrDefault();
            mParameter.Dirty = true;
        }

        private void RbWarning_Checked(object sender, RoutedEventArgs e)
        {
            // Warning only is stored as SireneControl 0; RbWarningEvacuation_Checked stores 1 for
            // the other choice.
            mParameter.SireneControl = 0;
            mParameter.Dirty = true;
        }

        private void RbWarningEvacuation_Checked(object sender, RoutedEventArgs e)
        {
            mParameter.SireneControl = 1;
            mParameter.Dirty = true;
        }

        private void RbDriftOnlyLog_Checked(object sender, RoutedEventArgs e)
        {
            // Log only clears Buzzer; RbDriftWarningControl_Checked sets it for the other choice,
            // which is how LoadData maps the flag back to the buttons.
            mParameter.Buzzer = false;
            mParameter.Dirty = true;
        }

        private void RbDriftWarningControl_Checked(object sender, RoutedEventArgs e)
        {
            mParameter.Buzzer = true;
            mParameter.Dirty = true;
        }

        private void CbEvacuationDirect_Checked(object sender, RoutedEventArgs e)
        {
            // The enabled state of both time lists follows the stored switch, so the lists lock as
            // soon as direct evacuation is turned off.
            mParameter.EvacDirectSwitch = cbEvacuationDirect.IsChecked.GetValueOrDefault();
            cbEvacuationDirectHour.IsEnabled = mParameter.EvacDirectSwitch;
            cbEvacuationDirectMinute.IsEnabled = mParameter.EvacDirectSwitch;
            mParameter.Dirty = true;
        }

        private void CbEvacuationDirectMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Builds a new time from the stored hour and the chosen minute, with a fixed date of
            // year 1, month 1, day 1 and zero seconds. For example, 08:30 with minute 45 chosen
            // becomes 08:45.
            mParameter.EvacDirectTime = new System.DateTime(1,1,1,mParameter.EvacDirectTime.Hour,(int)cbEvacuationDirectMinute.SelectedItem,0); 
            mParameter.Dirty = true;
        }
        private void CbEvacuationDirectHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the stored minute and replaces only the hour. For example, 08:45 with hour 14
            // chosen becomes 14:45; hour and minute can be changed independently in either order.
            mParameter.EvacDirectTime = new System.DateTime(1,1,1,(int)cbEvacuationDirectHour.SelectedItem, mParameter.EvacDirectTime.Minute,0); 
            mParameter.Dirty = true;
        }

        private void CbEvacuationReaction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the chosen minute count directly; the list offers only 1 to 9.
            mParameter.EvacReactionTimeMinutes = (int)cbEvacuationReaction.SelectedItem;
            mParameter.Dirty = true;
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
