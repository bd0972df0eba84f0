/*
 * Shows debug text lines in a list box while the window is connected to the shared debug listener.
 * Connect subscribes the handler and swaps which button is enabled. Disconnect and closing the
 * window unsubscribe it, and Clear empties the list.
 */
using System.Windows;
using MisaVia.Delegates;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowDev : WindowLanguage
    {
        public WindowDev() : base(false, false)
        {
            InitializeComponent();
            // Unsubscribing on close stops the shared listener from keeping this window alive and
            // adding items to a closed list. Removing a handler that was never added does nothing.
            Closed += (s, args) => PcConfig.Instance.Debuglistener.DebugReceived -= Debuglistener_DebugReceived;
        }

        protected override void LanguageChanged(object sender)
        {
        }

        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            // Disabling Connect until Disconnect is pressed prevents a second subscription, which
            // would add every debug line twice.
            btnConnect.IsEnabled = false;
            btnDisconnect.IsEnabled = true;

            PcConfig.Instance.Debuglistener.DebugReceived += new VoidGeneric<string>(Debuglistener_DebugReceived);
        }

        private void btnDisconnect_Click(object sender, RoutedEventArgs e)
        {
            btnConnect.IsEnabled = true;
            btnDisconnect.IsEnabled = false;

            PcConfig.Instance.Debuglistener.DebugReceived -= Debuglistener_DebugReceived;
        }

        private void Debuglistener_DebugReceived(object sender, string i)
        {
            lbDebug.Items.Add(i);
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            lbDebug.Items.Clear();
        }
    }
}
