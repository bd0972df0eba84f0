using MisaVia;
using System.ComponentModel;
using System.Windows;

namespace MD2400SA.ProgramChiron.Gui.Windows
{
    /// <summary>
    /// Base of the Chiron windows. Follows the language, the module connection and the module's
    /// packets only while loaded, like UserControlChironBase.
    /// </summary>
    public abstract class WindowBaseChiron : Window
    {
        protected abstract void LanguageChanged(object sender);

        protected virtual void ModuleConnected(object sender, bool e) { }

        protected virtual void PacketReceived(object sender, SerialProtocolEventArgs e) { }

        public WindowBaseChiron()
        {
            Loaded += WindowBaseChiron_Loaded;
            Unloaded += WindowBaseChiron_Unloaded;
        }

        private void WindowBaseChiron_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Singleton<PcConfig>.Instance.LanguageChanged += LanguageChanged;
                Singleton<ChironConfig>.Instance.ModuleConnected += ModuleConnected;
                Singleton<ChironConfig>.Instance.Serial.PacketReceived += PacketReceived;
                // The events report only later changes, so the current state is applied once here.
                LanguageChanged(this);
                ModuleConnected(this, Singleton<ChironConfig>.Instance.Connected);
            }
        }

        private void WindowBaseChiron_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Singleton<PcConfig>.Instance.LanguageChanged -= LanguageChanged;
                Singleton<ChironConfig>.Instance.ModuleConnected -= ModuleConnected;
                Singleton<ChironConfig>.Instance.Serial.PacketReceived -= PacketReceived;
            }
        }
    }
}
