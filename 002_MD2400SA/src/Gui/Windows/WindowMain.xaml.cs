/*
 * Main window of the configuration tool: it builds the Overview and Home pages, keeps the serial
 * link to the central unit alive, and mirrors license, connection, technician mode and file state
 * in its title and labels. The constructor wires serial, dirty and file events from the shared
 * PcConfig singleton, then starts a 3.5 s heartbeat timer. The timer reopens the saved COM port
 * and polls the central unit. PacketReceived turns its replies into connection data and a
 * technician-mode request, and it treats serial errors as a disconnect that re-enables polling.
 */
using MisaVia;
using MisaVia.Delegates;
using MisaVia.Protocol;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Logique d'interaction pour WindowMain.xaml
    /// </summary>
    public partial class WindowMain : WindowLanguage
    {
        /// <summary>
        /// Pages are created once in the constructor and only switched between Visible and
        /// Collapsed by SelectContent.
        /// </summary>
        UserControlOverview mOverview;
        UserControlHome mHome;
        List<SelectPanel> mSelectionButtons;
        System.Timers.Timer mHeartbeatTimer;
        /// <summary>
        /// UI context captured at construction; the heartbeat posts connection changes back through
        /// it.
        /// </summary>
        SynchronizationContext mContext;

        public WindowMain() : base(false, true)
        {
            InitializeComponent();
            // PcConfig must be initialised before its Serial, license and flag members are read
            // below.
            PcConfig.Instance.Init();
            PcConfig.Instance.Serial.PacketSend += PacketReceived;
            PcConfig.Instance.Serial.PortError += PacketReceived;
            PcConfig.Instance.Serial.CorruptData += PacketReceived;
            PcConfig.Instance.Serial.CrcError += PacketReceived;
            PcConfig.Instance.DirtyChanged += DirtyChanged;
            PcConfig.Instance.FileChanged += FileChanged;
            // Read here, on the UI thread, before the timer starts, so the timer's pool thread can
            // later marshal work back.
            mContext = SynchronizationContext.Current;  
            mOverview = new UserControlOverview(LoadComponent);
            mHome = new UserControlHome();
            pnlContent.Children.Add(mOverview);
            pnlContent.Children.Add(mHome);
            mSelectionButtons = new List<SelectPanel>();
            mSelectionButtons.Add(new SelectPanel(lblOverview, borderOverview, mOverview));
            mSelectionButtons.Add(new SelectPanel(lblHome, borderHome, mHome));
            mHeartbeatTimer = new System.Timers.Timer(3500);
            mHeartbeatTimer.Elapsed += HeartbeatTimer_Elapsed;
            mHeartbeatTimer.Start();
            Closing += MainWindow_Closing;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Simulates a left click on the Home label so its MouseDown handling selects the
            // starting page, the same path a user click takes.
            lblHome.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left) { RoutedEvent = MouseDownEvent });

            // Any non-OK license stops heartbeat polling and disables the whole window; only NONE,
            // INVALID_CODE and EXPIRED also show the driver code, which is copied to the clipboard
            // first.
            if (PcConfig.Instance.DataLicense.Status != LicenseData.LicenseStatus.OK)
            {
                PcConfig.Instance.HeartBeat = false;
                IsEnabled = false;

                if (PcConfig.Instance.DataLicense.Status == LicenseData.LicenseStatus.NONE || PcConfig.Instance.DataLicense.Status == LicenseData.LicenseStatus.INVALID_CODE || PcConfig.Instance.DataLicense.Status == LicenseData.LicenseStatus.EXPIRED)
                {
                    Clipboard.SetText(PcConfig.Instance.DataLicense.DriverCode);
                    MessageBox.Show(string.Format(PcConfig.Instance.GetString("error_license_x"), PcConfig.Instance.DataLicense.DriverCode), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            if (PcConfig.Instance.Developer)
            {
                btnDevMenu.Visibility = Visibility.Visible;
                System.Diagnostics.Trace.Listeners.Add(PcConfig.Instance.Debuglistener);
            }

            if (PcConfig.Instance.Production || PcConfig.Instance.Admin || PcConfig.Instance.Developer)
                mHome.EnableFactorySettings();

            // Runs the first heartbeat at once on the UI thread instead of waiting 3.5 s; the null
            // event args are never read.
            HeartbeatTimer_Elapsed(this, null);
        }

       

        /// <summary>
        /// Rebuilds the title and all localized texts; it is also called on every dirty change, so
        /// the title tracks the dirty tag.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append(string.Format("PC Config SA v{0}.{1}.{2}{3}", 1, 5, 0, ""));
            msg.AppendFormat(" {0} - {1} [", PcConfig.Instance.DataLicense.UserName, PcConfig.Instance.DataLicense.Company);

            switch (PcConfig.Instance.DataLicense.Status)
            {
                case LicenseData.LicenseStatus.NONE:
                case LicenseData.LicenseStatus.INVALID_CODE:
                    msg.Append(PcConfig.Instance.GetString("no_license"));
                    break;

                case LicenseData.LicenseStatus.OK:
                    // TimeSpan.Days truncates: an expiry 10.5 days ahead shows 10.
                    msg.Append(string.Format(PcConfig.Instance.GetString("licensed_x"), (PcConfig.Instance.DataLicense.UserDateTime - DateTime.Now).Days));
                    break;

                case LicenseData.LicenseStatus.EXPIRED:
                    // Days is negative once expired; 3.2 days past gives -3, shown as 3.
                    msg.Append(string.Format(PcConfig.Instance.GetString("expired_x"), Math.Abs((PcConfig.Instance.DataLicense.UserDateTime - DateTime.Now).Days)));
                    break;
            }
            msg.Append("]");
            if (PcConfig.Instance.Developer)
                msg.Append(" [Developer]");
            if (PcConfig.Instance.Admin)
                msg.Append(" [Admin]");
            if (PcConfig.Instance.Production)
                msg.Append(" [Production]");
            if (PcConfig.Instance.Parameters.Dirty)
                msg.Append(string.Format(" [{0}]", PcConfig.Instance.GetString("dirty")));

            Title = msg.ToString();
            lblHome.Content = PcConfig.Instance.GetString("main");
            lblOverview.Content = PcConfig.Instance.GetString("overview");
            ttSend.Text = PcConfig.Instance.GetString("send");
            ttReceive.Text = PcConfig.Instance.GetString("receive");
            ttSettings.Text = PcConfig.Instance.GetString("settings");

            msg.Clear();
            if (PcConfig.Instance.Parameters.LastReceived != null)
            {
                msg.Append(string.Format("{0} : {1}  ", PcConfig.Instance.GetString("last_download"), PcConfig.Instance.Parameters.LastReceived.Value.ToString("dd/MM/yyyy HH:mm")));
            }
            if (PcConfig.Instance.Parameters.Docu.LastSend != null)
            {
                msg.Append(string.Format("{0} : {1}", PcConfig.Instance.GetString("last_upload"), PcConfig.Instance.Parameters.Docu.LastSend.Value.ToString("dd/MM/yyyy HH:mm")));
            }
            lblInformation.Content = msg.ToString();
            // Refreshes the technician label so it also picks up the new language.
            TechnicianChanged(this, PcConfig.Instance.TechnicianMode);
        }

        /// <summary>
        /// Send and receive are allowed only while connected; on disconnect the central identity
        /// label is cleared.
        /// </summary>
        protected override void CentralConnected(object sender, Boolean i)
        {
            try
            {
                imgConnected.Source = PcConfig.Instance.GetImage( i ? "connect.png" : "disconnect.png");
                btnReceive.IsEnabled = i;
                btnTransmit.IsEnabled = i;

                if (!i)
                    lblCentralConnected.Content = string.Empty;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        protected override void TechnicianChanged(object sender, TechnicianModeSA i)
        {
            switch (i)
            {
                case TechnicianModeSA.Off:
                    lblTechnicianMode.Content = string.Empty;
                    break;

                case TechnicianModeSA.Local:
                    lblTechnicianMode.Content = string.Format("{0} : {1}", PcConfig.Instance.GetString("technician_mode"), PcConfig.Instance.GetString("local"));
                    break;

                case TechnicianModeSA.Sprinkler:
                    lblTechnicianMode.Content = string.Format("{0} : {1}", PcConfig.Instance.GetString("technician_mode"), PcConfig.Instance.GetString("sprinkler"));
                    break;
            }
        }

        /// <summary>
        /// Shared handler for sent, port-error, corrupt-data and CRC-error events; the State field
        /// tells them apart.
        /// </summary>
        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            if (PcConfig.Instance.Developer)
            {
                if (i.State == SerialProtocolEventArgs.SerialProtocolState.Output || i.State == SerialProtocolEventArgs.SerialProtocolState.Input)
                {
                    // Bytes are logged in hex separated by commas, for example "0A, FF".
                    Trace.WriteLine(string.Format("{0} : {1} [{2}]", DateTime.Now.ToString(), i.State == SerialProtocolEventArgs.SerialProtocolState.Input ? "Rx" : "Tx", BitConverter.ToString(i.Packet.ToArray()).Replace("-", ", ")));
                }
            }

            switch (i.State)
            {
                case SerialProtocolEventArgs.SerialProtocolState.Input:
                    IoPacket packet = new IoPacket(i.Packet);

                    // Packets of any other group are ignored here.
                    if (packet.Group == (byte)IoGroup.PcConfig)
                    {

                        switch (packet.Code)
                        {
                            case 49:
                                PcConfig.Instance.Connected = true;
                                // Reply body holds two 20-byte strings (bytes 0-19 and 20-39) and
                                // the main and sub version in bytes 40 and 41.
                                lblCentralConnected.Content = string.Format("{0} - {1} v{2}.{3}", Utils.GetStringFromByteListSA(packet.Body.GetRange(0,20)),Utils.GetStringFromByteListSA(packet.Body.GetRange(20,20)),packet.Body[40],packet.Body[41]);
                                PcConfig.Instance.ConnectedMainVersion = packet.Body[40];
                                PcConfig.Instance.ConnectedSubVersion = packet.Body[41];
                                // Once identified, the technician mode is requested; its reply
                                // arrives below as code 91.
                                PcConfig.Instance.Serial.Send(PcConfigSA.AskTechnicianMode(0));
                                break;

                            case 91:
                                // First body byte is cast straight to the enum; TechnicianModeSA
                                // cases other than Off, Local and Sprinkler leave the label
                                // unchanged.
                                PcConfig.Instance.TechnicianMode = (TechnicianModeSA)packet.Body[0];
                                break;
                        }
                    }
                    break;

                case SerialProtocolEventArgs.SerialProtocolState.Error:
                case SerialProtocolEventArgs.SerialProtocolState.CrcError:
                case SerialProtocolEventArgs.SerialProtocolState.TimoutError:
                case SerialProtocolEventArgs.SerialProtocolState.Canceled:
                    if (PcConfig.Instance.Developer)
                    {
                        Trace.WriteLine("Serial Exception");
                        if (i.Exception != null)
                            Trace.WriteLine(i.Exception.Message);
                    }
                    // Any serial failure drops the connection and re-enables polling so the
                    // heartbeat can reconnect.
                    PcConfig.Instance.Connected = false;
                    PcConfig.Instance.HeartBeat = true;
                    break;
            }
        }

        /// <summary>
        /// Closing is refused silently while the parameters window is open.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (mHome.ParametersOpen)
                e.Cancel = true;
            else if (PcConfig.Instance.Parameters.Dirty || string.IsNullOrEmpty(PcConfig.Instance.ParameterFile))
            {
                MessageBoxResult r = MessageBox.Show(PcConfig.Instance.GetString("changes_not_saved"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                // No closes without saving; Yes saves and lets the window close.
                switch (r)
                {
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;
                        break;

                    case MessageBoxResult.Yes:
                        mHome.Save();
                        break;
                }
            }
        }

        private void DirtyChanged(object sender,Boolean i)
        {
            LanguageChanged(this);
        }

        private void FileChanged(object sender, string i)
        {
            lblFile.Content = i;
        }

        /// <summary>
        /// Callback handed to the Overview page; forwards the selection to Home.
        /// </summary>
        private void LoadComponent(object o)
        {
            mHome.LoadComponent(o);
        }

        private void RetryHeartbeat(List<byte> data)
        {

        }

        /// <summary>
        /// Highlights the chosen tab: clicking Home makes its label black on white, lifts its
        /// border by 0.5 and shows its page, while Overview becomes white on dark green and
        /// collapsed.
        /// </summary>
        private void SelectContent(Label content)
        {
            foreach (SelectPanel s in mSelectionButtons)
            {
                s.Label.Foreground = new SolidColorBrush(s.Label.Equals(content) ? Colors.Black : Colors.White);
                s.Border.Background = new SolidColorBrush(s.Label.Equals(content) ? Colors.White : Color.FromRgb(63, 91, 71));
                s.Border.Margin = new Thickness(0, s.Label.Equals(content) ? -0.5 : 0, 0, 0);
                s.Control.Visibility = s.Label.Equals(content) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Timeout callback given to the heartbeat send.
        /// </summary>
        private void TimeoutHeartbeat(List<byte> data)
        {
            PcConfig.Instance.Connected = false;
        }

        /// <summary>
        /// Timer callback on a pool thread, also called once from the constructor.
        /// </summary>
        private void HeartbeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool lost = false;
            if (!PcConfig.Instance.Serial.IsOpen)
            {
                string com = Properties.Settings.Default["comport"].ToString();
                // The port is reopened at 9600 baud only if the saved name is set and currently
                // present; a failed open counts as a lost link.
                if (!string.IsNullOrEmpty(com) && SerialProtocol.GetComPorts().Contains(com))
                {
                    if (!PcConfig.Instance.Serial.Open(com, 9600))
                        lost = true;
                }
                else if (PcConfig.Instance.Connected)
                    lost = true;
            }
            // Polling happens only while HeartBeat is set. A timeout marks the panel as
            // disconnected through TimeoutHeartbeat.
            // One ask (1 s x 4 tries) outlasts the 3.5 s tick: asks only when nothing waits, as Chiron does.
            if (PcConfig.Instance.Serial.IsOpen && PcConfig.Instance.HeartBeat && PcConfig.Instance.Serial.PacketCount == 0)
                PcConfig.Instance.Serial.Send(PcConfigSA.AskCentralId(1, 5, 0), 1, 3, TimeoutHeartbeat, RetryHeartbeat);
            // Connected is changed through the captured UI context, so whatever reacts to it runs
            // on the UI thread.
            if (lost)
                mContext.Send((o) => { PcConfig.Instance.Connected = false; }, null);
        }

       

        private void lblOverview_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectContent(sender as Label);
        }

        private void lblHome_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectContent(sender as Label);
        }

        /// <summary>
        /// Developer window is modeless; the settings window below is modal.
        /// </summary>
        private void DevMenu_Click(object sender, RoutedEventArgs e)
        {
            WindowDev wnd = new WindowDev();
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.Show();
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            WindowSettings wnd = new WindowSettings();
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.ShowDialog();
        }

        /// <summary>
        /// Transmit and receive are delegated to the Home page; their buttons are enabled only
        /// while connected.
        /// </summary>
        private void Transmit_Click(object sender, RoutedEventArgs e)
        {
            mHome.Send();
        }

        private void Receive_Click(object sender, RoutedEventArgs e)
        {
            mHome.Receive();
        }
    }
}
