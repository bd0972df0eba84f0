/*
 * Base for controls that follow the shared configuration's language, connection state and serial
 * packets: while loaded, it hooks three events on the PcConfig singleton, and on unload it unhooks
 * them, skipping both in the designer. Subclasses must supply LanguageChanged, while the
 * connection and packet handlers do nothing unless overridden.
 */
using MisaVia;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    public abstract class UserControlLanguage : UserControl
    {
        protected abstract void LanguageChanged(object sender);

        protected virtual void CentralConnected(object sender, bool i) { }

        protected virtual void PacketReceived(object sender, SerialProtocolEventArgs i) { }

        public UserControlLanguage()
        {
            Loaded += UserControlLanguage_Loaded;
            Unloaded += UserControlLanguage_Unloaded;
        }

        private void UserControlLanguage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Singleton<PcConfig>.Instance.LanguageChanged += LanguageChanged;
                Singleton<PcConfig>.Instance.CentralConnected += CentralConnected;
                Singleton<PcConfig>.Instance.Serial.PacketReceived += PacketReceived;
                // Called once right after subscribing, so texts and connection-dependent state
                // show current values instead of waiting for the next change event.
                LanguageChanged(this);
                CentralConnected(this, Singleton<PcConfig>.Instance.Connected);
            }
        }

        private void UserControlLanguage_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Singleton<PcConfig>.Instance.LanguageChanged -= LanguageChanged;
                Singleton<PcConfig>.Instance.CentralConnected -= CentralConnected;
                Singleton<PcConfig>.Instance.Serial.PacketReceived -= PacketReceived;
            }
        }
    }
}
