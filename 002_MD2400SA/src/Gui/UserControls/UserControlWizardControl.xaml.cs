/*
 * Wraps a UserControlParameterControl built from the wizard window's Parameter as one wizard page
 * and adds it to pnlContent. It never calls SetValidation, so its validation dictionary stays
 * empty and Validated stays true.
 */
using MD2400SA.Gui.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlWizardControl.xaml
    /// </summary>
    public partial class UserControlWizardControl : UserControlWizard
    {
        private UserControlParameterControl mControl;

        public UserControlWizardControl(WindowWizard window) : base(window)
        {
            InitializeComponent();

            mControl = new UserControlParameterControl(window.Parameter);
            pnlContent.Children.Add(mControl);
        }

        protected override void LanguageChanged(object sender)
        {
        }

        public override void LoadControl()
        {
            // Called with 2 first, then with 1, each time LoadControl runs.
            mControl.LoadControlExtern(2);
            mControl.LoadControlExtern(1);
        }
    }
}
