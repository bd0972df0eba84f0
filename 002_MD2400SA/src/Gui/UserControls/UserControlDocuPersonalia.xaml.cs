/*
 * Edits the installation section of the documentation and hosts two UserControlPersonalia panels,
 * one bound to Docu.Customer and one to Docu.Installer, side by side in pnlPersonalia. The
 * constructor builds and wires the panels, fills the installation fields from the model, then
 * attaches change handlers and length limits. Each handler validates its field, switches the box
 * between the normal and error templates and reports the result through SetValidation. Only when
 * valid does it write to mParameter.Docu.Installation and set Dirty. The child panels report their
 * own validity through CheckValid, which is forwarded to SetValidation.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
	public partial class UserControlDocuPersonalia : UserControlLanguageValidate
	{
		#region Constructors

		public UserControlDocuPersonalia(ParameterSA parameter)
			: base ()
		{
			InitializeComponent();

			mParameter = parameter;

			mCustomer = new UserControlPersonalia(mParameter, mParameter.Docu.Customer, "customer");
			mCustomer.Margin = new Thickness(0.0);
			mCustomer.CheckValid += MCustomer_CheckValid;

			mInstaller = new UserControlPersonalia(mParameter, mParameter.Docu.Installer, "installer");
			// Only the installer panel gets a left margin, and it is added after the customer
			// panel, leaving a 5-unit gap between the two.
			mInstaller.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			mInstaller.CheckValid += MInstaller_CheckValid;

			pnlPersonalia.Children.Add(mCustomer);
			pnlPersonalia.Children.Add(mInstaller);

			// Handlers are attached only after LoadData, so loading the stored values does not
			// mark the parameter dirty; the MaxLength limits set there restrict typing only, not
			// the loaded text.
			LoadData();
			LoadChangedData();
		}

		#endregion

		#region Private methods

		private void LoadData()
		{
			tbTechnician.Text = mParameter.Docu.Installation.Technician;
			tbProductNumber.Text = mParameter.Docu.Installation.ProductNumber;
			dpDate.SelectedDate = mParameter.Docu.Installation.Date;
			tbCurrentAlarm.Text = mParameter.Docu.Installation.CurrentAlarm;
			tbCurrentRest.Text = mParameter.Docu.Installation.CurrentRest;
			// Battery is an int in the model: it is shown via ToString here and converted back
			// with int.Parse in TbBattery_TextChanged.
			tbBattery.Text = mParameter.Docu.Installation.Battery.ToString();
		}

		private void LoadChangedData()
		{
			//TextChanged
			tbTechnician.TextChanged += TbTechnician_TextChanged;
			tbTechnician.MaxLength = 20;
			tbProductNumber.TextChanged += TbProductNumber_TextChanged;
			tbProductNumber.MaxLength = 20;
			tbCurrentAlarm.TextChanged += TbCurrentAlarm_TextChanged;
			tbCurrentAlarm.MaxLength = 5;
			tbCurrentRest.TextChanged += TbCurrentRest_TextChanged;
			tbCurrentRest.MaxLength = 5;
			tbBattery.TextChanged += TbBattery_TextChanged;
			tbBattery.MaxLength = 5;

			//SelectedDateChanged (Documentation installer date)
			dpDate.SelectedDateChanged += DpDate_SelectedDateChanged;
		}

		/// <summary>
		/// Each panel's CheckValid result goes to SetValidation with the panel itself as the
		/// control, in the same way the text boxes pass themselves.
		/// </summary>
		private void MInstaller_CheckValid(object sender, bool i) {  SetValidation(mInstaller, i); }

		private void MCustomer_CheckValid(object sender, bool i) { SetValidation(mCustomer, i); }

		protected override void LanguageChanged(object sender)
		{
			lblInstallation.Content = Singleton<PcConfig>.Instance.GetString("installation");
			lblTechnician.Content = Singleton<PcConfig>.Instance.GetString("technician");
			lblDate.Content = Singleton<PcConfig>.Instance.GetString("date");
			lblProductNumber.Content = Singleton<PcConfig>.Instance.GetString("product_number");
			lblCurrentAlarm.Content = Singleton<PcConfig>.Instance.GetString("current_alarm");
			lblCurrentRest.Content = Singleton<PcConfig>.Instance.GetString("current_rest");
			lblBattery.Content = Singleton<PcConfig>.Instance.GetString("battery");

			ttTechnician.Content = Singleton<PcConfig>.Instance.GetString("technician_tt");
			ttDate.Content = Singleton<PcConfig>.Instance.GetString("installation_date_tt");
			ttProductionNumber.Content = Singleton<PcConfig>.Instance.GetString("production_number_tt");
			ttCurrentRest.Content = Singleton<PcConfig>.Instance.GetString("current_rest_tt");
			ttCurrentAlarm.Content = Singleton<PcConfig>.Instance.GetString("current_alarm_tt");
			ttBattery.Content = Singleton<PcConfig>.Instance.GetString("battery_tt");

			ttTechnicianFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
			ttProductionNumberFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
			ttCurrentAlarmFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
			ttCurrentRestFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
			ttBatteryFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
		}

		/// <summary>
		/// Same pattern as the other text handlers: invalid text keeps the previous model value and
		/// leaves Dirty unchanged, and only the template, tooltip and warning image change.
		/// </summary>
		private void TbTechnician_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			bool valid = ValidationUtilities.ValidateTextEmpty(tbTechnician.Text);

			tbTechnician.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbTechnician.ToolTip = (valid ? null : toolTip);
			imgTechnician.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbTechnician, valid);

			if (valid)
			{
				mParameter.Docu.Installation.Technician = tbTechnician.Text;
				mParameter.Dirty = true;
			}
		}

		private void TbProductNumber_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			bool valid = ValidationUtilities.ValidateTextEmpty(tbProductNumber.Text);

			tbProductNumber.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbProductNumber.ToolTip = (valid ? null : toolTip);
			imgProductNumber.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbProductNumber, valid);

			if (valid)
			{
				mParameter.Docu.Installation.ProductNumber = tbProductNumber.Text;
				mParameter.Dirty = true;
			}
		}

		/// <summary>
		/// Clearing the picker gives null, which is ignored: the model keeps its previous date,
		/// Dirty is not set, and no error template is applied to the picker.
		/// </summary>
		private void DpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			DateTime? date = dpDate.SelectedDate;

			if (date != null)
			{
				mParameter.Docu.Installation.Date = date.Value;
				mParameter.Dirty = true;
			}
		}

		private void TbCurrentAlarm_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			// Dots are turned into commas before double.TryParse, and an empty box also counts as
			// valid. The stored value is the raw text, so "1.5" is checked as "1,5" but saved as
			// "1.5".
			bool valid = double.TryParse(tbCurrentAlarm.Text.Replace('.', ','), out _) || string.IsNullOrEmpty(tbCurrentAlarm.Text);

			tbCurrentAlarm.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbCurrentAlarm.ToolTip = (valid ? null : toolTip);
			imgCurrentAlarm.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbCurrentAlarm, valid);

			if (valid)
			{
				mParameter.Docu.Installation.CurrentAlarm = tbCurrentAlarm.Text;
				mParameter.Dirty = true;
			}
		}

		private void TbCurrentRest_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			// Same rule as the alarm current: an empty box or text that parses after dots become
			// commas is accepted, and the raw text is stored.
			bool valid = double.TryParse(tbCurrentRest.Text.Replace('.', ','), out _) || string.IsNullOrEmpty(tbCurrentRest.Text);

			tbCurrentRest.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbCurrentRest.ToolTip = (valid ? null : toolTip);
			imgCurrentRest.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbCurrentRest, valid);

			if (valid)
			{
				mParameter.Docu.Installation.CurrentRest = tbCurrentRest.Text;
				mParameter.Dirty = true;
			}
		}

		private void TbBattery_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			// The battery field uses its own message key, unlike the invalid_value message used by
			// every other field here.
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_battery_value");

			// Bounds 0 and 1000 are passed to ValidateNumber; accepted text is then converted with
			// int.Parse for the integer Battery field, unlike the current fields, which keep their
			// text.
			bool valid = ValidationUtilities.ValidateNumber(tbBattery.Text, 0, 1000);

			tbBattery.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbBattery.ToolTip = (valid ? null : toolTip);
			imgBattery.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbBattery, valid);

			if (valid)
			{
				mParameter.Docu.Installation.Battery = int.Parse(tbBattery.Text);
				mParameter.Dirty = true;
			}
		}

		#endregion

		#region Member variables

		/// <summary>
		/// The caller's parameter object, shared with both personalia panels, which receive it in
		/// their constructors.
		/// </summary>
		private ParameterSA mParameter;
		private UserControlPersonalia mCustomer;
		private UserControlPersonalia mInstaller;

		#endregion
	}
}
