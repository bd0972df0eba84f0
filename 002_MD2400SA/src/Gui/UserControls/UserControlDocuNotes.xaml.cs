/*
 * Edits three free-text documentation notes (general, fuse, fuse case) held in the ParameterSA
 * passed to the constructor. The constructor fills the text boxes from mParameter.Docu and only
 * then attaches the TextChanged handlers. From then on, each edit is checked, styled with the
 * normal or error template and reported to the base class through SetValidation. When valid, the
 * edit is written back to the model and Dirty is set. LanguageChanged, overridden from the base,
 * refreshes the labels and tooltips from PcConfig strings.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
	public partial class UserControlDocuNotes : UserControlLanguageValidate
	{
		#region Constructors

		public UserControlDocuNotes(ParameterSA parameter)
			: base ()
		{
			InitializeComponent();

			mParameter = parameter;

			// MaxLength only limits what the user types, so longer notes already stored in the
			// model are still shown in full by LoadData.
			tbGeneral.MaxLength = 1000;
			tbFuse.MaxLength = 127;
			tbFuseCase.MaxLength = 127;

			// LoadData must run before LoadChangedData: filling the boxes from the model would
			// otherwise fire the handlers and set Dirty although nothing was edited.
			LoadData();
			LoadChangedData();
		}

		#endregion

		#region Protected methods

		protected override void LanguageChanged(object sender)
		{
			lblGeneral.Content = Singleton<PcConfig>.Instance.GetString("general");
			lblFuse.Content = Singleton<PcConfig>.Instance.GetString("fuse");
			lblFuseCase.Content = Singleton<PcConfig>.Instance.GetString("fuse_case");

			ttGeneral.Content = Singleton<PcConfig>.Instance.GetString("notes_general_tt");
			ttFuse.Content = Singleton<PcConfig>.Instance.GetString("notes_fuse_tt");
			ttFuseCase.Content = Singleton<PcConfig>.Instance.GetString("notes_fuse_case_tt");

			ttGeneralFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
			ttFuseFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
			ttFuseCaseFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
		}

		#endregion

		#region Private methods

		private void LoadData()
		{
			tbGeneral.Text = mParameter.Docu.GeneralNotes;
			tbFuse.Text = mParameter.Docu.FuseNotes;
			tbFuseCase.Text = mParameter.Docu.FuseCaseNotes;
		}

		private void LoadChangedData()
		{
			tbGeneral.TextChanged += TbGeneral_TextChanged;
			tbFuse.TextChanged += TbFuse_TextChanged;
			tbFuseCase.TextChanged += TbFuseCase_TextChanged;
		}

		/// <summary>
		/// All three handlers share one pattern. A rejected value leaves the model holding its last
		/// accepted text and leaves Dirty as it was, while the box shows the error template,
		/// tooltip and warning image until the text passes again.
		/// </summary>
		private void TbGeneral_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			bool valid = ValidationUtilities.ValidateTextEmpty(tbGeneral.Text);

			tbGeneral.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbGeneral.ToolTip = (valid ? null : toolTip);
			imgGeneral.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			// The text box itself is passed as the control whose validity the base class is told
			// about.
			SetValidation(tbGeneral, valid);

			if (valid)
			{
				mParameter.Docu.GeneralNotes = tbGeneral.Text;
				mParameter.Dirty = true;
			}
		}

		private void TbFuse_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			bool valid = ValidationUtilities.ValidateTextEmpty(tbFuse.Text);

			tbFuse.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbFuse.ToolTip = (valid ? null : toolTip);
			imgFuse.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbFuse, valid);

			if (valid)
			{
				mParameter.Docu.FuseNotes = tbFuse.Text;
				mParameter.Dirty = true;
			}
		}

		private void TbFuseCase_TextChanged(object sender, TextChangedEventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");

			bool valid = ValidationUtilities.ValidateTextEmpty(tbFuseCase.Text);

			tbFuseCase.Template = valid ? FindResource("TextBoxTemplate") as ControlTemplate : FindResource("TextBoxTemplateError") as ControlTemplate;
			tbFuseCase.ToolTip = (valid ? null : toolTip);
			imgFuseCase.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);

			SetValidation(tbFuseCase, valid);

			if (valid)
			{
				mParameter.Docu.FuseCaseNotes = tbFuseCase.Text;
				mParameter.Dirty = true;
			}
		}

		#endregion

		#region Member variables

		/// <summary>
		/// The caller's parameter object; handlers write accepted notes into its Docu and set its
		/// Dirty flag.
		/// </summary>
		ParameterSA mParameter;

		#endregion
	}
}
