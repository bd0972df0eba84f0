/*
 * Base for Chiron user controls that follow the shared language, connection and serial packet
 * events only while they are loaded. Loaded attaches the three handlers and then calls
 * LanguageChanged and ModuleConnected right away with the current state. Unloaded detaches them
 * again. Subclasses must supply LanguageChanged and may override the other two handlers, which do
 * nothing by default.
 */
using MisaVia;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.ProgramChiron.Gui.UserControls
{
    public abstract class UserControlChironBase : MD2400SA.Gui.UserControls.UserControlValidation
    {
        protected abstract void LanguageChanged(object sender);

        protected virtual void PacketReceived(object sender, SerialProtocolEventArgs e)
        {

        }

        protected virtual void ModuleConnected(object sender, bool e)
        {

        }

        public UserControlChironBase() : base()
        {
            Loaded += UserControlChironBase_Loaded;
            Unloaded += UserControlChironBase_Unloaded;
            // Bindings in the derived control's XAML resolve against the control's own properties.
            DataContext = this;
        }

        private void UserControlChironBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is attached in the designer, so design-time rendering never touches PcConfig
            // or ChironConfig.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Singleton<PcConfig>.Instance.LanguageChanged += LanguageChanged;
                Singleton<ChironConfig>.Instance.ModuleConnected += ModuleConnected;
                Singleton<ChironConfig>.Instance.Serial.PacketReceived += PacketReceived;
                LanguageChanged(this);
                ModuleConnected(this, Singleton<ChironConfig>.Instance.Connected);
            }
        }

        private void UserControlChironBase_Unloaded(object sender, RoutedEventArgs e)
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
