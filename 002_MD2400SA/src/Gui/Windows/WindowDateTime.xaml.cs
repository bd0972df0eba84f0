/*
 * Shows a device's clock and lets the user set it over the serial link. The constructor fills the
 * hour and minute pickers and preselects the PC's current time. It then asks the device for its
 * time, and a 0x43 reply in PacketReceived replaces the values shown. Either apply button passes a
 * DateTime to SendDateTime, which disables both buttons and sends it with a timeout callback. A
 * code 1 reply whose first body byte is 0x43 confirms success and closes the window, while a
 * timeout re-enables the buttons and shows an error.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MisaVia;
using MisaVia.Protocol;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowDateTime : WindowLanguage
    {
        public WindowDateTime() : base(false, false)
        {
            InitializeComponent();

            for (var i = 0; i < 24; i++)
                cbHour.Items.Add(i);
            for (var i = 0; i < 60; i++)
                cbMinute.Items.Add(i);

            // Dates before 2000 are kept out of the picker, in line with the year check in
            // dtManual_SelectedDateChanged and the 2000-based year in replies.
            dtManual.DisplayDateStart = new DateTime(2000, 1, 1);
            dtManual.SelectedDate = DateTime.Now;

            // The items are ints from 0 to 23 and 0 to 59, so selecting by the int Hour or Minute
            // finds the matching entry, and btnApplyManual_Click can cast SelectedItem back to
            // int.
            cbHour.SelectedItem = DateTime.Now.Hour;
            cbMinute.SelectedItem = DateTime.Now.Minute;

            // The answer arrives later in PacketReceived with code 0x43 and overwrites the PC time
            // preselected above.
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskSystemTime(0));
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("date_time");
            lblDate.Content = Singleton<PcConfig>.Instance.GetString("date");
            lblTime.Content = Singleton<PcConfig>.Instance.GetString("time");
            btnApplyManual.Content = Singleton<PcConfig>.Instance.GetString("set_time_manual");
            btnApplyPC.Content = Singleton<PcConfig>.Instance.GetString("set_time_pc");
            ttNameFault.Content = Singleton<PcConfig>.Instance.GetString("invalid_value");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs e)
        {
            var packet = new IoPacket(e.Packet);

            if (packet.Group == (byte)IoGroup.PcConfig)
            {
                switch (packet.Code)
                {
                    case 1:
                        // A code 1 packet counts as confirmation of the set request only when its
                        // first body byte is 0x43; any other code 1 packet is ignored.
                        if (packet.Body[0] != 0x43)
                            break;
                        MessageBox.Show(
                            Singleton<PcConfig>.Instance.GetString("date_time_succeeded"),
                            Singleton<PcConfig>.Instance.GetString("info"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                        Close();
                        break;
                    case 0x43:
                        // The reply stores the year as an offset from 2000, so a body byte of 24
                        // gives 2024. A zero or out-of-range month, day, hour or minute, as from
                        // an unset clock, keeps the date and time shown.
                        try
                        {
                            var time = new DateTime(packet.Body[0] + 2000, packet.Body[1], packet.Body[2], packet.Body[3], packet.Body[4], 0);
                            dtManual.SelectedDate = time.Date;
                            cbHour.SelectedItem = time.Hour;
                            cbMinute.SelectedItem = time.Minute;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                        break;
                }
            }
        }

        private void SendDateTime(DateTime dt)
        {
            // Both buttons stay disabled until the window closes on success or TimeOutCallBack
            // re-enables them.
            btnApplyManual.IsEnabled = false;
            btnApplyPC.IsEnabled = false;
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetSystemTime(dt, 0), 3, 3, TimeOutCallBack, RetryCallBack);
        }

        private void RetryCallBack(List<byte> data)
        {

        }

        /// <summary>
        /// Runs when the set request gets no answer, giving the user back both buttons so the
        /// request can be sent again.
        /// </summary>
        private void TimeOutCallBack(List<byte> data)
        {
            btnApplyManual.IsEnabled = true;
            btnApplyPC.IsEnabled = true;
            MessageBox.Show(
                Singleton<PcConfig>.Instance.GetString("error_action"),
                Singleton<PcConfig>.Instance.GetString("error"),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        private void dtManual_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared picker or a year below 2000 is invalid: the border turns red, the warning
            // image shows and manual apply is disabled.
            var isValid = true;
            if (!dtManual.SelectedDate.HasValue)
                isValid = false;
            else if (dtManual.SelectedDate.Value.Year < 2000)
                isValid = false;

            borderDate.Background = new SolidColorBrush(isValid ? Colors.Transparent : Colors.Red);
            btnApplyManual.IsEnabled = isValid;
            imgName.Visibility = isValid ? Visibility.Hidden : Visibility.Visible;
        }

        private void btnApplyManual_Click(object sender, RoutedEventArgs e)
        {
            // Relies on SelectedDate having a value, which the change handler enforces by
            // disabling this button when it is empty; seconds are sent as zero.
            SendDateTime(new DateTime(
                dtManual.SelectedDate.Value.Year,
                dtManual.SelectedDate.Value.Month,
                dtManual.SelectedDate.Value.Day,
                (int)cbHour.SelectedItem,
                (int)cbMinute.SelectedItem, 0));
        }

        private void btnApplyPC_Click(object sender, RoutedEventArgs e)
        {
            // Sends the PC's local time including its seconds, unlike the manual path, which
            // zeroes them.
            SendDateTime(DateTime.Now);
        }
    }
}
