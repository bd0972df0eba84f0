/*
 * Lists the central unit and nine peripheral devices with their status and version. The
 * constructor fills ten rows in a fixed order and sends a periphery query over the serial link. If
 * the query times out, an error is shown and the window closes. A reply with group PcConfig and
 * code 84 fills row 0 from the local connection state, binds the list, and fills rows 1 to 9 from
 * three-byte entries in the reply body.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data.Gui;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowPeriphery : WindowLanguage
    {
        private ObservableCollection<Periphery> mPeriphery;

        public WindowPeriphery()
          : base(true, false)
        {
            this.InitializeComponent();
            this.mPeriphery = new ObservableCollection<Periphery>();
            // Row order matters: row 0 is filled from the local connection, and rows 1 to 9 match
            // body entries 0 to 8 in the order added here.
            this.mPeriphery.Add(new Periphery(Singleton<PcConfig>.Instance.GetString("central")));
            this.mPeriphery.Add(new Periphery(string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("repeat_panel"), 1)));
            this.mPeriphery.Add(new Periphery(string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("repeat_panel"), 2)));
            this.mPeriphery.Add(new Periphery(string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("relaycard"), 1)));
            this.mPeriphery.Add(new Periphery(string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("relaycard"), 2)));
            this.mPeriphery.Add(new Periphery(Singleton<PcConfig>.Instance.GetString("supply_check")));
            this.mPeriphery.Add(new Periphery(string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("zone"), 1)));
            this.mPeriphery.Add(new Periphery(string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("zone"), 2)));
            this.mPeriphery.Add(new Periphery("EAM"));
            this.mPeriphery.Add(new Periphery("SIA"));
            // Only the timeout callback acts; the retry callback has an empty body.
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskPeriphery(0), 10, 2, new Action<List<byte>>(this.TimeOutCallBack), new Action<List<byte>>(this.RetryCallBack));
        }

        protected override void LanguageChanged(object sender)
        {
            this.Title = Singleton<PcConfig>.Instance.GetString("periphery");
            this.lblOverview.Content = Singleton<PcConfig>.Instance.GetString("overview");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            IoPacket ioPacket = new IoPacket(i.Packet);
            // Packets of any other group or code are ignored, so only the periphery reply changes
            // the window.
            if (ioPacket.Group != (byte)IoGroup.PcConfig || ioPacket.Code != 84)
                return;
            this.SetPeripheryValue(0, Singleton<PcConfig>.Instance.Connected ? AskPeripheryStatus.OK : AskPeripheryStatus.NotAvailable, Singleton<PcConfig>.Instance.ConnectedMainVersion, Singleton<PcConfig>.Instance.ConnectedSubVersion);
            // The list is bound only once the reply arrives, so no rows show before that.
            this.lbItems.ItemsSource = this.mPeriphery;
            // Entry i is read from bytes 3i, 3i+1 and 3i+2 as status, main version and sub
            // version. For example, Relaycard 1 at row 4 uses i = 3 and reads bytes 9 to 11. The
            // body must hold at least 27 bytes.
            for (int index = 0; index < 9; ++index)
                this.SetPeripheryValue(index + 1, (AskPeripheryStatus) ioPacket.Body[index * 3], ioPacket.Body[index * 3 + 1], ioPacket.Body[index * 3 + 2]);
        }

        private void RetryCallBack(List<byte> packet)
        {
        }

        /// <summary>
        /// Each call also makes the row visible, so a row shows only after a value has been written
        /// to it.
        /// </summary>
        private void SetPeripheryValue(int index, AskPeripheryStatus status, int mainversion, int subversion)
        {
            this.mPeriphery[index].Visible = true;
            this.mPeriphery[index].Status = status;
            this.mPeriphery[index].MainVersion = mainversion;
            this.mPeriphery[index].SubVersion = subversion;
        }

        private void TimeOutCallBack(List<byte> packet)
        {
            // Shows the message before closing, so the window ends after a failed query.
            MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_action"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Hand);
            this.Close();
        }
    }
}
