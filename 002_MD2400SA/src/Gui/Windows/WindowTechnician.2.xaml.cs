/*
 * A dialog for switching the technician mode between two items built from INTERN and LOCAL. It
 * preselects the item that matches PcConfig's current mode. On Apply it sends a set request
 * followed by an ask request, then closes.
 */
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using MD2400SA.Data.Gui;
using MisaVia;
using MisaVia.Protocol;
using MD2400SA;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowTechnician.xaml
    /// </summary>
    public partial class WindowTechnician : WindowLanguage
    {
        public WindowTechnician()
            : base(false, false)
        {
            InitializeComponent();
            cbTechnicianMode.DisplayMemberPath = "Name";
            cbTechnicianMode.Items.Add(new TechnicianGui(TechnicianModeSA.INTERN, "out"));
            cbTechnicianMode.Items.Add(new TechnicianGui(TechnicianModeSA.LOCAL, "local"));
            // FirstOrDefault yields null when the current mode matches neither item, which leaves
            // the box without a selection.
            cbTechnicianMode.SelectedItem = cbTechnicianMode.Items.Cast<TechnicianGui>().FirstOrDefault(tmg => tmg.Value == Singleton<PcConfig>.Instance.TechnicianMode);
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("technician_mode");
            lblTechnicianMode.Content = Singleton<PcConfig>.Instance.GetString("technician_mode");
            btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            TechnicianGui tmg = cbTechnicianMode.SelectedItem as TechnicianGui;
            // Nothing is sent without a selected item. A request is sent only when the chosen
            // mode differs from the current one.
            if (tmg != null && tmg.Value != Singleton<PcConfig>.Instance.TechnicianMode)
            {
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(tmg.Value, 0));
                // This window does not write PcConfig.TechnicianMode. The ask request sent after
                // the set request is its only step toward refreshing that value.
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskTechnicianMode(0));
            }
            // The window closes whether or not a request was sent.
            Close();
        }
    }
}
