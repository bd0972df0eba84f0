/*
 * Wraps a UserControlParameterGroup as a wizard page and forwards its CheckValid result into
 * SetValidation, so the page's Validated follows the group control. LoadControl fills the groups
 * and loads the first one, and NextCallBack refuses to advance while any detector has group 0.
 */
using MisaVia;
using MD2400SA.Gui.Windows;
using System.Windows;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlWizardGroups.xaml
    /// </summary>
    public partial class UserControlWizardGroups : UserControlWizard
    {
        UserControlParameterGroup mGroups;

        public UserControlWizardGroups(WindowWizard window) : base(window)
        {
            InitializeComponent();

            mGroups = new UserControlParameterGroup(mWindow.Parameter, true);
            mGroups.CheckValid += MGroups_CheckValid;
            pnlContent.Children.Add(mGroups);
        }

        private void MGroups_CheckValid(object sender, bool i)
        {
            // Keyed by mGroups, so each new result replaces the previous one instead of adding an
            // entry.
            SetValidation(mGroups, i);
        }

        protected override void LanguageChanged(object sender)
        {
        }

        public override void LoadControl()
        {
            mGroups.LoadGroups();
            mGroups.LoadFirstGroup();
        }

        public override bool NextCallBack()
        {
            bool canContinue = true;
            // For example, zones whose detectors have groups 1 and 0 fail here and show the error
            // box, while an empty zone list passes.
            if (mWindow.Parameter.Zones.Exists(z => z.Detectors.Exists(d => d.Group == 0)))
            {
                canContinue = false;
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("wizard_group_error"),
                    Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return canContinue;
        }
    }
}
