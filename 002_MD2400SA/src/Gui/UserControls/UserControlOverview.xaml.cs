/*
 * Shows a summary of the configuration's parameters. On creation, and again on every language or
 * dirty-state change, it clears the panel and refills it with the elements PrintParameters builds
 * for the current parameter set. The loadComponent callback is passed only to PrintParameters.
 */
using MisaVia;
using MD2400SA.Data;
using System;
using System.Windows;

namespace MD2400SA.Gui.UserControls
{
    public partial class UserControlOverview : System.Windows.Controls.UserControl
    {
        private PrintParameters mPrinting;

        public UserControlOverview(Action<object> loadComponent)
        {
            InitializeComponent();
            mPrinting = new PrintParameters(loadComponent);
            Singleton<PcConfig>.Instance.DirtyChanged += Instance_DirtyChanged;
            Singleton<PcConfig>.Instance.LanguageChanged += Instance_LanguageChanged;
            LoadContent(Singleton<PcConfig>.Instance.Parameters);
        }

        private void Instance_LanguageChanged(object sender)
        {
            LoadContent(Singleton<PcConfig>.Instance.Parameters);
        }

        private void Instance_DirtyChanged(object sender, bool i)
        {
            LoadContent(Singleton<PcConfig>.Instance.Parameters);
        }

        private void LoadContent(ParameterSA mParameter)
        {
            // Clearing first keeps repeated reloads from stacking duplicate entries.
            pnlContent.Children.Clear();
            foreach (FrameworkElement tb in mPrinting.GetParameterGui(mParameter))
            {
                pnlContent.Children.Add(tb);
            }
        }
    }
}
