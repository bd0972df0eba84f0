/*
 * Runs a four-step wizard that builds a new ParameterSA. Each step is a UserControlWizard page
 * shown in pnlContent, paired with a header icon that is highlighted while its page is current.
 * Pages report their validity through CheckValid, which drives the Next and Previous buttons, and
 * Next advances only when the page's NextCallBack returns true. Asking LoadControl for the index
 * past the last page starts the finish path: it asks for confirmation, hands a clone of Parameter
 * to PcConfig and closes. mFinished lets that close skip the discard warning that any other close
 * raises.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MD2400SA.Gui.UserControls;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Lógica de interacción para WindowWizard.xaml
    /// </summary>
    public partial class WindowWizard : WindowLanguage
    {
        #region PROPIEDADES
        public ParameterSA Parameter { get; private set; }
        #endregion PROPIEDADES

        #region CAMPOS
        /// <summary>
        /// Set only after the parameters are stored, so the Closing handler skips its confirmation
        /// for that close.
        /// </summary>
        private bool mFinished;
        private int mCurrent;
        /// <summary>
        /// The order of this list is the step order; Item2 is the header icon marked selected when
        /// the page at the same index is shown.
        /// </summary>
        private List<Tuple<UserControlWizard, UserControlConfigureIcon>> mUserControls;
        #endregion CAMPOS

        #region CONSTRUCTORES
        public WindowWizard()
            : base(false, false, false)
        {
            InitializeComponent();

            Parameter = new ParameterSA();
            // Defaults are loaded before the pages are built and the first page is loaded.
            Parameter.LoadDefaultControls();
            Parameter.LoadDefaultLevels();

			mFinished = false;
			ucGeneral.BackGroundSelected = Constants.SelectionColorWizard;
			ucDetectors.BackGroundSelected = Constants.SelectionColorWizard;
			ucGroup.BackGroundSelected = Constants.SelectionColorWizard;
			ucControl.BackGroundSelected = Constants.SelectionColorWizard;

            mUserControls = new List<Tuple<UserControlWizard, UserControlConfigureIcon>>();

            mUserControls.Add(Tuple.Create((UserControlWizard)new UserControlWizardZoneDetector(this), ucGeneral));
            mUserControls.Add(Tuple.Create((UserControlWizard)new UserControlWizardScanning(this), ucDetectors));
            mUserControls.Add(Tuple.Create((UserControlWizard)new UserControlWizardGroups(this), ucGroup));
            mUserControls.Add(Tuple.Create((UserControlWizard)new UserControlWizardControl(this), ucControl));

            Closing += WindowWizard_Closing;
            foreach (var c in mUserControls)
            {
                // Every page shares one handler, so the button state follows whichever page raised
                // CheckValid last.
                c.Item1.CheckValid += Ucw_CheckValid;
            }

            // Shows the first step and asks it to check its validation.
            LoadControl(0);
        }

        private void WindowWizard_Closing(object sender, CancelEventArgs e)
        {

            // The close is cancelled unless the user answers Yes, which keeps the wizard open;
            // after a finish, mFinished skips the question.
            if (!mFinished && MessageBox.Show(Singleton<PcConfig>.Instance.GetString("wizard_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                e.Cancel = true;
            }
           
        }
        #endregion CONSTRUCTORES

        #region METODOS
        private void Ucw_CheckValid(object sender, bool i)
        {
            btnNext.IsEnabled = i;
            btnPrevious.IsEnabled = i;
            // The first page has no earlier step, so Previous stays off there even when the page
            // is valid.
            if (mCurrent == 0)
            {
                btnPrevious.IsEnabled = false;
            }
        }

		protected override void LanguageChanged(object sender)
		{
			Title = Singleton<PcConfig>.Instance.GetString("new_project");
			// On the last page (index 3 of 4 pages), this button reads finish instead of next.
			btnNext.Content = Singleton<PcConfig>.Instance.GetString(mCurrent < mUserControls.Count - 1 ? "next" : "finish");
			btnPrevious.Content = Singleton<PcConfig>.Instance.GetString("previous");
			ucGeneral.Text = Singleton<PcConfig>.Instance.GetString("general");
			ucDetectors.Text = Singleton<PcConfig>.Instance.GetString("detectors");
			ucGroup.Text = Singleton<PcConfig>.Instance.GetString("group");
			ucControl.Text = Singleton<PcConfig>.Instance.GetString("control");
		}

		public void EnableButtons(bool on)
		{
			btnNext.IsEnabled = on;
			btnPrevious.IsEnabled = on;
		}

		/// <summary>
		/// An index from 0 to Count-1 shows that page; any larger index means the last page was
		/// passed and starts saving.
		/// </summary>
		public void LoadControl(int index)
		{
			if (index < mUserControls.Count)
			{
				mCurrent = index;
				pnlContent.Children.Clear();
				pnlContent.Children.Add(mUserControls[index].Item1);
                // The page loads its data first, then validates, so the buttons reflect the loaded
                // state.
                mUserControls[index].Item1.LoadControl();
                mUserControls[index].Item1.CheckValidation();

				for (int i = 0; i < mUserControls.Count; i++)
				{
					mUserControls[i].Item2.Selected = i == index;
				}
				// Reapplies the labels so the Next button switches between next and finish for the
				// new index.
				LanguageChanged(this);
			}
            else
            {
                bool save = false;
                if(MessageBox.Show(Singleton<PcConfig>.Instance.GetString("parameters_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    save = true;
                }
                // If the user answers No, nothing is stored and the wizard stays on the last page
                // with mCurrent unchanged.
                if (save)
                {
                    Singleton<PcConfig>.Instance.SetParameters(ObjectUtilities.CloneObject(Parameter), string.Empty, false);
                    mFinished = true;
                    Close();
                }                
            }
		}
        #endregion METODOS

        #region EVENTOS
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // From the last page, mCurrent + 1 equals Count, so a true result here starts the
            // finish path.
            if (mUserControls[mCurrent].Item1.NextCallBack())
			{
				LoadControl(mCurrent + 1);
			}
		}

		private void btnPrevious_Click(object sender, RoutedEventArgs e)
		{
			// Going back skips NextCallBack, so the current page runs no check before leaving.
			LoadControl(mCurrent - 1);
		}
		#endregion EVENTOS
	}
}
