/*
 * A dialog that reads and sets the language of a central unit over the serial link. The
 * constructor asks for the current language. A PcConfig-group reply with code 0x56 fills the combo
 * box and selects the index given in the first body byte. A code 0x01 reply whose first body byte
 * is 0x57 closes the window. Apply sends the selected index as the new language and disables
 * itself; TimeOutCallBack, passed along with that request, shows an error and enables Apply again.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using MisaVia;
using MisaVia.Protocol;
using MD2400SA;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowSetLanguage.xaml
    /// </summary>
    public partial class WindowSetLanguage : WindowLanguage
    {
        private int mLanguage;

        public WindowSetLanguage()
            : base(false, false)
        {
            InitializeComponent();
            // -1 equals the SelectedIndex of an empty selection, so Apply sends nothing while no
            // language is selected.
            mLanguage = -1;
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskLanguage(0));
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("language_central");
            lblLanguage.Content = Singleton<PcConfig>.Instance.GetString("language");
            btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            IoPacket packet = new IoPacket(i.Packet);
            if (packet.Group == (byte)IoGroup.PcConfig)
                switch (packet.Code)
                {
                    case 0x56:
                        // The position of each item is both the index read from the reply and the
                        // value sent by SetLanguage, so positions 0, 1 and 2 must match the unit's
                        // language numbering.
                        cbLanguage.Items.Add("Nederlands");
                        cbLanguage.Items.Add("Français");
                        cbLanguage.Items.Add("English");
                        cbLanguage.SelectedIndex = packet.Body[0];
                        break;
                    case 0x01:
                        if (packet.Body[0] == 0x57)     // correct
                            Close();
                        break;
                }
        }

        private void TimeOutCallBack(List<byte> data)
        {
            MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_action"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            btnApply.IsEnabled = true;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (cbLanguage.SelectedIndex != mLanguage)
            {
                btnApply.IsEnabled = false;
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetLanguage((LanguageCentralSA)(byte)cbLanguage.SelectedIndex, 0), TimeOutCallBack);
            }
        }
    }
}
