/*
 * Edits Chiron parameters in a modal window. The constructor hosts a PageChironCyclic on the
 * result of CloneObject, and the page's CheckValid event enables or disables OK. The Closing
 * handler decides the outcome: accepted edits go to ChironConfig.SetParameters, otherwise the user
 * has to confirm throwing them away.
 */
using System.Windows;
using System.Windows.Controls;
using MisaVia;
using MisaVia.Delegates;

namespace MD2400SA.ProgramChiron.Gui.Windows
{
    /// <summary>
    /// Interaktionslogik für WindowChironParameters.xaml
    /// </summary>
    public partial class WindowChironParameters : WindowBaseChiron
    {
        private bool mAccepted;

        private Data.Parameters.ParametersChiron mParameter;

        /// <summary>
        /// Window to change the chiron parameters.
        /// </summary>
        /// <param name="parameter">Parameters to change.</param>
        public WindowChironParameters(Data.Parameters.ParametersChiron parameter) : base()
        {
            InitializeComponent();

            mAccepted = false;
            // Both the page and the later SetParameters call use this CloneObject result, not the
            // argument.
            mParameter = Utilities.ObjectUtilities.CloneObject(parameter);

            ProgramChiron.Gui.Pages.PageChironCyclic cyclic = new ProgramChiron.Gui.Pages.PageChironCyclic(mParameter);
            cyclic.CheckValid += Cyclic_CheckValid;
            borderContent.Child = cyclic;

            Closing += WindowChironParameters_Closing;
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("chiron");

            btnAccept.Content = Singleton<PcConfig>.Instance.GetString("ok");
            btnCancel.Content = Singleton<PcConfig>.Instance.GetString("cancel");
        }

        private void Cyclic_CheckValid(object sender, bool e)
        {
            btnAccept.IsEnabled = e;
        }

        private void WindowChironParameters_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing by Cancel or by the title bar asks first, and any answer other than Yes
            // cancels the close and keeps the edits open.
            if (!mAccepted)
            {
                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_close_parameters_cancel"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    //Cancel close;
                    e.Cancel = true;
                }
            }
            else
            {
                Singleton<ChironConfig>.Instance.SetParameters(mParameter);
            }
        }

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so that the Closing handler stores the parameters instead of
            // asking.
            mAccepted = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
