/*
 * Hosts the main Chiron window, which sets up ChironConfig, handles the serial events, moves
 * parameters to and from the module and exports a CSV file. A timer fires every three seconds. It
 * reopens the configured COM port and sends a request when PacketCount is zero, and on failure it
 * clears Connected and marks the settings button. Rx packets in the PcConfig group set the
 * connected address, replace the parameters or confirm a send. Connected and ParametersPresent
 * together decide whether the send controls are enabled, so ModuleConnected and
 * ParameterPresentChanged both work this out. Closing stops the timer, detaches the handlers and
 * stops the serial port.
 */
using MisaVia;
using MisaVia.Delegates;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Gui.UserControls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.IO;
using System.Text;

namespace MD2400SA.ProgramChiron.Gui.Windows
{
    /// <summary>
    /// Interaktionslogik für WindowChironMain.xaml
    /// </summary>
    public partial class WindowChironMain : WindowBaseChiron
    {
        /// <summary>
        /// This is a System.Timers.Timer, so Elapsed runs on a thread-pool thread rather than the
        /// UI thread, and heartbeat_Tick has to post its UI work through mContext.
        /// </summary>
        private System.Timers.Timer mHeartbeat;
        /// <summary>
        /// Holds the UI thread's context, which heartbeat_Tick posts to when it clears Connected
        /// and changes the button style.
        /// </summary>
        private SynchronizationContext mContext;

        /// <summary>
        /// The main program of chiron.
        /// </summary>
        public WindowChironMain() : base()
        {
            InitializeComponent();

            Singleton<ChironConfig>.Instance.Init();

            // Send notifications, port errors, corrupt data and CRC errors all go to the same
            // PacketReceived method, which tells them apart by e.State.
            Singleton<ChironConfig>.Instance.Serial.PacketSend += PacketReceived;
            Singleton<ChironConfig>.Instance.Serial.PortError += PacketReceived;
            Singleton<ChironConfig>.Instance.Serial.CorruptData += PacketReceived;
            Singleton<ChironConfig>.Instance.Serial.CrcError += PacketReceived;

            Singleton<ChironConfig>.Instance.ParameterPresent += ParameterPresentChanged;

            // Read here while still on the UI thread; inside the timer callback it would not be
            // the UI context.
            mContext = SynchronizationContext.Current;
            // The interval is in milliseconds, so the first attempt to open the port comes 3 s
            // after construction, not during it.
            mHeartbeat = new System.Timers.Timer(3000);
            mHeartbeat.Elapsed += heartbeat_Tick;
            mHeartbeat.Start();

            Closing += WindowClosing;

            // Applies the current parameter state to the controls once, because parameters may
            // already exist before any ParameterPresent event is raised.
            ParameterPresentChanged(this, Singleton<ChironConfig>.Instance.ParametersPresent);
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("chiron");

            lblFileManagement.Content = Singleton<PcConfig>.Instance.GetString("file_management");
            lblModuleManagement.Content = Singleton<PcConfig>.Instance.GetString("module_management");
            lblModuleConfiguration.Content = Singleton<PcConfig>.Instance.GetString("module_configuration");
            ucChamber.Text = Singleton<PcConfig>.Instance.GetString("file_chamber");
            ucSend.Text = Singleton<PcConfig>.Instance.GetString("send");
            ucReceive.Text = Singleton<PcConfig>.Instance.GetString("receive");
            ucParameters.Text = Singleton<PcConfig>.Instance.GetString("settings");
        }

        protected override void ModuleConnected(object sender, bool e)
        {
            imgConnected.Source = Singleton<PcConfig>.Instance.GetImage(e ? "connect.png" : "disconnect.png");

            // Send and transmit need a connection and parameters, while receive needs only a
            // connection. For example, when connected without parameters, btnReceive is enabled
            // and btnTransmit stays disabled.
            ucSend.IsEnabled = e && Singleton<ChironConfig>.Instance.ParametersPresent;
            ucReceive.IsEnabled = e;
            btnReceive.IsEnabled = e;
            btnTransmit.IsEnabled = e && Singleton<ChironConfig>.Instance.ParametersPresent;

            if (e)
            {
                // Puts back the normal style after heartbeat_Tick has set the error style; on
                // disconnect the style is left as it is.
                btnSettings.Style = FindResource("LightGradientButton") as Style;
            }
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs e)
        {
            // In developer mode, only Rx and Tx packets are traced, as hex bytes. BitConverter
            // gives "01-2A", which the Replace turns into "01, 2A".
            if (Singleton<PcConfig>.Instance.Developer && (e.State == SerialProtocolEventArgs.SerialProtocolState.Rx || e.State == SerialProtocolEventArgs.SerialProtocolState.Tx))
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0} : CHIRON {1} [{2}]", DateTime.Now.ToString(), e.State == SerialProtocolEventArgs.SerialProtocolState.Rx ? "Rx" : "Tx", BitConverter.ToString(e.Packet.ToArray()).Replace("-", ", ")));
            }

            switch (e.State)
            {
                case SerialProtocolEventArgs.SerialProtocolState.Rx:
                    IoPacket pkg = new IoPacket(e.Packet);

                    // Only packets in the IoGroup.PcConfig group are handled; other groups and
                    // unlisted codes are ignored.
                    if (pkg.Group == (byte)IoGroup.PcConfig)
                    {
                        switch (pkg.Code)
                        {
                            case 0x01:
                                if (pkg.Body[0] == 0x2A)
                                {
                                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("parameters_send"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                                break;
                            case 0x31:
                                // The body is read by fixed index, so it must have at least 54
                                // bytes for this code. When byte 53 equals 0x02, byte 20 becomes
                                // the address that Send and Receive use later.
                                if (pkg.Body[53] == 0x02)
                                {
                                    Singleton<ChironConfig>.Instance.ConnectedAddress = pkg.Body[20];
                                    // This is the only place in this window that sets Connected to
                                    // true. The exception branch, HeartbeatTimeOut and the
                                    // heartbeat error path set it to false.
                                    Singleton<ChironConfig>.Instance.Connected = true;
                                }
                                break;
                            case 0x2A:
                                // The whole body goes to ParametersChiron, and the result replaces
                                // the current parameters before the success message is shown.
                                Singleton<ChironConfig>.Instance.SetParameters(new Data.Parameters.ParametersChiron(pkg.Body));
                                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("parameter_download_succeed"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                                break;
                        }
                    }
                    break;
                case SerialProtocolEventArgs.SerialProtocolState.Tx:

                    break;
                case SerialProtocolEventArgs.SerialProtocolState.Exception:
                    if (Singleton<PcConfig>.Instance.Developer)
                    {
                        System.Diagnostics.Trace.WriteLine("Serial Exception");
                        if (e.Exception != null) System.Diagnostics.Trace.WriteLine(e.Exception.Message);
                    }
                    // A serial exception marks the module as disconnected whether or not developer
                    // tracing is on.
                    Singleton<ChironConfig>.Instance.Connected = false;
                    break;
                case SerialProtocolEventArgs.SerialProtocolState.CrcError:

                    break;
                case SerialProtocolEventArgs.SerialProtocolState.Corrupt:

                    break;
            }
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Mirrors the constructor. The timer stops first so that no tick reopens the port
            // after Serial.Stop, and then each handler attached in the constructor is removed.
            mHeartbeat.Stop();
            Singleton<ChironConfig>.Instance.Serial.PacketSend -= PacketReceived;
            Singleton<ChironConfig>.Instance.Serial.PortError -= PacketReceived;
            Singleton<ChironConfig>.Instance.Serial.CorruptData -= PacketReceived;
            Singleton<ChironConfig>.Instance.Serial.CrcError -= PacketReceived;
            Singleton<ChironConfig>.Instance.ParameterPresent -= ParameterPresentChanged;
            Singleton<ChironConfig>.Instance.Serial.Stop();
        }

        private void ParameterPresentChanged(object sender, bool e)
        {
            // Handler for ParameterPresent. The parameters page needs only parameters, while send
            // and transmit also need Connected.
            ucSend.IsEnabled = e && Singleton<ChironConfig>.Instance.Connected;
            btnTransmit.IsEnabled = e && Singleton<ChironConfig>.Instance.Connected;
            ucParameters.IsEnabled = e;
        }

        public void Receive()
        {
            bool action = true;
            // If parameters already exist, the user must answer Yes before new ones are requested;
            // with no parameters the request goes out without asking. TimeOutCallBack is passed
            // along with the request.
            if (Singleton<ChironConfig>.Instance.Parameters != null && MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_receive_parameters"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                action = false;
            }

            if (action)
            {
                Singleton<ChironConfig>.Instance.Serial.Send(PcConfigV2.AskChiron(Singleton<ChironConfig>.Instance.ConnectedAddress), TimeOutCallBack);
            }
        }

        public void Send()
        {
            // Unlike Receive, nothing is sent when Parameters is null. Otherwise the user must
            // answer Yes before Parameters.Packet() is sent to ConnectedAddress.
            if (Singleton<ChironConfig>.Instance.Parameters != null && MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_send_parameters"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                Singleton<ChironConfig>.Instance.Serial.Send(PcConfigV2.SendChiron(Singleton<ChironConfig>.Instance.ConnectedAddress, Singleton<ChironConfig>.Instance.Parameters.Packet()), TimeOutCallBack);
            }
        }

        private void HeartbeatTimeOut(List<byte> data)
        {
            // Callback for the request sent in heartbeat_Tick; it clears Connected without telling
            // the user.
            Singleton<ChironConfig>.Instance.Connected = false;
        }

        private void TimeOutCallBack(List<byte> data)
        {
            // Callback for the requests sent by Send and Receive; it shows the error_action
            // message.
            MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_action"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void LoadModule(object sender, object module)
        {

        }

        /// <summary>
        /// Runs off the UI thread every 3 s. It reopens the port if needed, sends a request when
        /// the queue count allows it, and on error posts the disconnect and the error style to the
        /// UI thread.
        /// </summary>
        private void heartbeat_Tick(object sender, ElapsedEventArgs e)
        {
            bool error = false;

            if (!Singleton<ChironConfig>.Instance.Serial.IsOpen)
            {
                string cp = Singleton<ChironConfig>.Instance.Comport;

                // The port is opened at 9600 baud only when it is configured and currently listed,
                // and a failed open counts as an error. A missing or unlisted port counts as an
                // error only while Connected is true, so a module that is already disconnected is
                // not flagged again on every tick.
                if (!string.IsNullOrEmpty(cp) && SerialProtocol.GetComPorts().Contains(cp))
                {
                    if (!Singleton<ChironConfig>.Instance.Serial.Open(cp, 9600))
                    {
                        error = true;
                    }
                }
                else if (Singleton<ChironConfig>.Instance.Connected)
                {
                    //Check if there was an error with the com port
                    error = true;
                }
            }

            // The request is sent only while the port is open and PacketCount is zero, so a tick
            // adds nothing while PacketCount is above zero. HeartbeatTimeOut is passed as its
            // callback.
            if (Singleton<ChironConfig>.Instance.Serial.IsOpen && Singleton<ChironConfig>.Instance.Serial.PacketCount == 0)
            {
                Singleton<ChironConfig>.Instance.Serial.Send(PcConfigV2.AskCentralId(0x00), HeartbeatTimeOut);
            }

            if (error)
            {
                // FindResource and the button belong to the UI thread, so both updates are posted
                // to mContext instead of running on the timer thread.
                mContext.Post((object o) =>
                {
                    Singleton<ChironConfig>.Instance.Connected = false;
                    btnSettings.Style = FindResource("LightGradientErrorButton") as Style;
                }, null);
            }
        }

        private void FileChamber_Clicked(object sender, EventArgs e)
        {
            // The export runs only when the PcConfig parameters are not Default; otherwise only
            // the warning_parameters_opened message is shown.
            if (!Singleton<PcConfig>.Instance.Parameters.Default)
            {
                SaveFileDialog dial = new SaveFileDialog();
                dial.DefaultExt = ".csv";
                dial.AddExtension = true;
                dial.Filter = "CSV (.csv)|*.csv";
                bool? result = dial.ShowDialog();
                if (result == true)
                {
                    // Open document
                    try
                    {
                        // Any exception thrown while opening or writing the file is shown in a
                        // message box with its message.
                        using (StreamWriter open = new StreamWriter(dial.OpenFile(), Encoding.UTF8))
                        {
                            // Header row with eight translated column titles, each followed by a
                            // semicolon.
                            open.WriteLine(string.Format("SIA_CODE;{0};{1};{2};{3};{4};{5};{6};", Singleton<PcConfig>.Instance.GetString("central"), Singleton<PcConfig>.Instance.GetString("zone"), string.Format("{0}:{1}", Singleton<PcConfig>.Instance.GetString("zone"), Singleton<PcConfig>.Instance.GetString("name")), Singleton<PcConfig>.Instance.GetString("detector"), string.Format("{0}:{1}", Singleton<PcConfig>.Instance.GetString("detector"), Singleton<PcConfig>.Instance.GetString("name")), Singleton<PcConfig>.Instance.GetString("group"), string.Format("{0}:{1}", Singleton<PcConfig>.Instance.GetString("group"), Singleton<PcConfig>.Instance.GetString("name"))));

                            foreach (MD2400SA.Data.Zone zone in Singleton<PcConfig>.Instance.Parameters.Zones)
                            {
                                foreach (MD2400SA.Data.Detector det in zone.Detectors)
                                {
                                    string znname = string.Empty;
                                    string gpname = string.Empty;
                                    znname = zone.Name;
                                    // The group name comes from the first group with a matching
                                    // Number; if there is none, it is null and string.Format
                                    // writes an empty field.
                                    gpname = Singleton<PcConfig>.Instance.Parameters.Groups.FirstOrDefault(g => g.Number == det.Group)?.Name;
                                    // The code is 00_ plus (Zone - 1) * 512 + Address padded to
                                    // four digits, so zone 2, address 5 gives 512 + 5 = 517 and
                                    // the code 00_0517. It is followed by 0, the zone number and
                                    // name, the address, the detector name, and the group number
                                    // and name.
                                    open.WriteLine(string.Format("{0:00}_{1:0000};{2};{3};{4};{5};{6};{7};{8};", 0, (det.Zone - 1) * 512 + det.Address, 0, det.Zone, znname, det.Address, det.Name, det.Group, gpname));
                                }
                            }
                            // Separator rows, a fixed table of event codes and the remarks text
                            // follow the detector rows.
                            open.WriteLine(";;;;;;;;");
                            open.WriteLine("SIA_CODE;{0};", Singleton<PcConfig>.Instance.GetString("type"));
                            open.WriteLine("{0:00}_9999;{1};", 0, Singleton<PcConfig>.Instance.GetString("reset"));
                            open.WriteLine("{0:00}_9998;{1};", 0, Singleton<PcConfig>.Instance.GetString("chiron_evacuation"));
                            open.WriteLine("{0:00}_FT0000;{1};", 0, Singleton<PcConfig>.Instance.GetString("general_fault"));
                            open.WriteLine(";;;;;;;;");
                            open.WriteLine("{0};", Singleton<PcConfig>.Instance.GetString("remarks"));
                            open.WriteLine("{0};", Singleton<PcConfig>.Instance.GetString("chiron_remark"));

                            open.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_parameters_opened"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void Send_Clicked(object sender, EventArgs e)
        {
            Send();
        }

        private void Receive_Clicked(object sender, EventArgs e)
        {
            Receive();
        }

        private void Parameters_Clicked(object sender, EventArgs e)
        {
            // Opens the editor as a modal window with the current ChironConfig parameters;
            // WindowChironParameters calls SetParameters itself when the user accepts.
            WindowChironParameters win = new WindowChironParameters(Singleton<ChironConfig>.Instance.Parameters) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            win.ShowDialog();
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            // Modal. A port chosen there is used by the next heartbeat tick that finds the port
            // closed.
            WindowChironSettings win = new WindowChironSettings() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            win.ShowDialog();
        }

        private void Transmit_Click(object sender, RoutedEventArgs e)
        {
            Send();
        }

        private void Receive_Click(object sender, RoutedEventArgs e)
        {
            Receive();
        }
    }
}
