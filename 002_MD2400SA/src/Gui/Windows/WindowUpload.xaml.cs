/*
 * Uploads the whole parameter set to the device as a sequence of messages, sending one at a time
 * and moving on only when PacketReceived gets a reply. SendNext advances mPointer by a hop, moves
 * the progress bar and sends the value. It finishes with success once the hop would pass the end,
 * while the timeout callback and reply code 0x6A finish with a fault. The heartbeat is off during
 * the upload and is restored on closing, and only a successful upload marks the parameters as
 * clean.
 */
using MisaVia;
using MisaVia.Protocol;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowUpload.xaml
    /// </summary>
    public partial class WindowUpload : WindowLanguage
    {
        private bool mFinished;
        private bool mFault;
        /// <summary>
        /// Index of the last value sent. It starts at -1 so the first SendNext(1) sends index 0.
        /// </summary>
        private int mPointer;
        private List<SendValue> mSendValues;
        private DoubleAnimation mAnimation;

        public WindowUpload() : base(false, false, false)
        {
            InitializeComponent();

            mFinished = false;
            mAnimation = new DoubleAnimation(360, TimeSpan.FromSeconds(1));
            mAnimation.RepeatBehavior = RepeatBehavior.Forever;
            imageRotation.BeginAnimation(RotateTransform.AngleProperty, mAnimation);

            mPointer = -1;
            pbSending.Value = 0;
            Singleton<PcConfig>.Instance.HeartBeat = false;
            mSendValues = Singleton<PcConfig>.Instance.Parameters.GetSendValues();
            pbSending.Maximum = mSendValues.Count;
            // With an empty list SendNext finds 0 >= 0 and reports success without sending
            // anything.
            SendNext(1);
            Closing += WindowUpload_Closing;
        }

        private void WindowUpload_Closing(object sender, CancelEventArgs e)
        {
            // Closing before the end asks for confirmation. Once closing goes ahead, the serial
            // buffer is cleared and the heartbeat is turned back on.
            if (!mFinished && MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_interrupt_send"), Singleton<PcConfig>.Instance.GetString("warning"),
                                MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                e.Cancel = true;
            }

            if (!e.Cancel)
            {
                Singleton<PcConfig>.Instance.Serial.ClearBuffer();
                Singleton<PcConfig>.Instance.HeartBeat = true;

                // btnOk is enabled only by EnableGui, that is, once the upload has ended; a
                // failed upload leaves the parameters as they were.
                if (btnOk.IsEnabled && !mFault)
                {
                    Singleton<PcConfig>.Instance.Parameters.Dirty = false;
                    Singleton<PcConfig>.Instance.Parameters.LastReceived = DateTime.Now;
                    Singleton<PcConfig>.Instance.SetParametersConfigure(Singleton<PcConfig>.Instance.Parameters);
                }
            }
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("parameters_upload");
            lblParameterInfo.Content = Singleton<PcConfig>.Instance.GetString("parameters_upload_info");
            btnOk.Content = Singleton<PcConfig>.Instance.GetString("ok");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs e)
        {
            IoPacket ioPacket = new IoPacket(e.Packet);

            // Only PcConfig replies drive the sequence. Any other code, or a 0x23 reply whose
            // first body byte is not 0x12, sends nothing further.
            if (ioPacket.Group == (byte)IoGroup.PcConfig)
            {
                switch (ioPacket.Code)
                {
                    case 0x01:
                        SendNext(1);
                        break;
                    case 0x6A:
                        TimeOutCallBack(null);
                        break;
                    case 0x23:
                        if (ioPacket.Body[0] == 0x12)
                        {
                            if (ioPacket.Body[1] == 0x01)
                            {
                                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("detectors_out_service_message"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                                {
                                    SendNext(1);
                                    break;
                                }
                                // Declining skips the next value (hop 2), and a second body byte
                                // other than 0x01 skips two (hop 3). The progress bar counts
                                // skipped values too.
                                SendNext(2);
                                break;
                            }
                            SendNext(3);
                        }
                        break;
                }
            }
        }

        private void EnableGui(bool fault)
        {
            imageRotation.BeginAnimation(RotateTransform.AngleProperty, null);
            // Stops the spinner and shows the result. Setting mFinished lets the window close
            // without the interrupt warning.
            lblParameterInfo.Foreground = new SolidColorBrush(fault ? Colors.Red : Colors.Black);
            lblParameterInfo.Content = Singleton<PcConfig>.Instance.GetString(fault ? "parameters_send_error" : "parameters_upload_succeed");
            btnOk.IsEnabled = true;
            mFinished = true;
            mFault = fault;
        }

        private void SendNext(int hop)
        {
            // A hop past the end counts as success even when values were skipped. With 5 values,
            // pointer 3 and hop 2, 5 >= 5 finishes without sending index 4.
            if (mPointer + hop >= mSendValues.Count)
            {
                EnableGui(false);
                return;
            }

            mPointer += hop;
            pbSending.Value += hop;
            Singleton<PcConfig>.Instance.Serial.Send(mSendValues[mPointer], 10,
                3, TimeOutCallBack, RetryCallBack);
        }

        private void RetryCallBack(List<byte> data)
        {
        }

        private void TimeOutCallBack(List<byte> data)
        {
            EnableGui(true);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
