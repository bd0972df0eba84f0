/*
 * Lets the user choose a technician mode from a drop-down list and, on apply, sends the new mode
 * to the connected device over the serial link. The constructor fills the list, and the apply
 * handler only transmits when the choice differs from the mode held in the shared configuration.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowTechnician.xaml
    /// </summary>
    public partial class WindowTechnician : WindowLanguage
    {
        public WindowTechnician() : base(false, false, false)
        {
            InitializeComponent();

            cbTechnicianMode.DisplayMemberPath = "Name";
            cbTechnicianMode.Items.Add(new TechnicianGui(TechnicianModeSA.Out, "out"));
            cbTechnicianMode.Items.Add(new TechnicianGui(TechnicianModeSA.Local, "local"));
            // Sprinkler mode is offered only when the connected version is 1.6 or later. If the
            // stored mode has no entry in the list, FirstOrDefault gives null and nothing is
            // selected.
            if (Singleton<PcConfig>.Instance.ConnectedVersion >= 1.6)
            {
                cbTechnicianMode.Items.Add(new TechnicianGui(TechnicianModeSA.Sprinkler, "sprinkler"));
            }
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
            // With no selection or an unchanged mode nothing is sent, and the window closes in
            // every case.
            if (cbTechnicianMode.SelectedItem is TechnicianGui tmg && tmg.Value != Singleton<PcConfig>.Instance.TechnicianMode)
            {
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(tmg.Value));
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskTechnicianMode());
            }
            Close();
        }
    }
}
