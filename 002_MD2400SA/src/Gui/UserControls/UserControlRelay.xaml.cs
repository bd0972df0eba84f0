/*
 * Shows one relay of a DriverLine as a clickable tile and lets the user toggle it or edit its name
 * and fail-safe setting. The tooltip and fail-safe border come from the documentation module
 * stored for the driver's zone, address and relay. The enable image and background come from the
 * driver's relay state. A left click toggles that state and asks the caller through mChanged
 * whether to keep it, then always calls mUpdate. A right click opens WindowRelayProperty and calls
 * mChanged and mUpdate only when SetModuleValue reports a change.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Gui.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlRelay.xaml
    /// </summary>
    public partial class UserControlRelay : UserControl
    {
        public UserControlRelay(ParameterSA parameter, DriverLine driver, int relay, bool setDirty, Action update, Func<bool> changed, bool readOnly)
        {
            // Required to initialize variables
            InitializeComponent();
            mParameter = parameter;
            mDriver = driver;
            mRelay = relay;
            mSetDirty = setDirty;
            mReadOnly = readOnly;
            mUpdate = update;
            mChanged = changed;
            lblName.Content = relay;
            SetRelayProperties();
            SetRelayValue();
        }

        private void SetRelayProperties()
        {
            // No module or an empty name leaves the tile without a tooltip; gold marks a fail-safe
            // module.
            ModuleValue activeModule = mParameter.Docu.GetModuleValue(mDriver.Zone, mDriver.Address, mRelay);
            string name = activeModule == null ? string.Empty : activeModule.Name;
            ToolTip tt = new ToolTip();
            tt.Content = name;
            borderRelay.ToolTip = string.IsNullOrEmpty(name) ? null : tt;

            borderFailSafe.Background = new SolidColorBrush(activeModule == null ? Colors.Transparent : activeModule.FailSafe ? Colors.Gold : Colors.Transparent);
        }

        private void SetRelayValue()
        {
            // Relay numbers start at 1, so mRelay - 1 indexes RelayValues and the PositionRelay
            // bits. The image shows only when the value is 2 and the bit is set.
            imgEnable.Visibility = mDriver.RelayValues[mRelay - 1] == 2 && mDriver.PositionRelay.CheckBit(mRelay - 1) ? Visibility.Visible : Visibility.Collapsed;

            borderRelay.Background = new SolidColorBrush(mParameter.CheckSilenceModule(mDriver, true, mRelay) ? Colors.Cyan : Color.FromArgb(255, 212, 233, 197));
        }

        private void borderRelay_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!mReadOnly)
            {
                // Toggle relay
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Relay 4 cannot be toggled while the driver uses the general control and flag
                    // bit 8 is set.
                    if (mRelay == 4 && mDriver.Control == mParameter.GeneralControl && mDriver.Flags.CheckBit(8))
                        return;

                    // Flips the value between 0 and 2 together with the position bit. The same two
                    // lines below undo the flip when mChanged returns false.
                    mDriver.RelayValues[mRelay - 1] = (byte)(mDriver.RelayValues[mRelay - 1] == 2 ? 0 : 2);
                    mDriver.PositionRelay = mDriver.PositionRelay.SetBit(mRelay - 1, !mDriver.PositionRelay.CheckBit(mRelay - 1));
                    if (!mChanged.Invoke())
                    {
                        mDriver.RelayValues[mRelay - 1] = (byte)(mDriver.RelayValues[mRelay - 1] == 2 ? 0 : 2);
                        mDriver.PositionRelay = mDriver.PositionRelay.SetBit(mRelay - 1, !mDriver.PositionRelay.CheckBit(mRelay - 1));
                    }

                    SetRelayValue();
                    mUpdate.Invoke();
                }

                // Set relay properties
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    WindowRelayProperty dialog = new WindowRelayProperty(mParameter, mDriver, mRelay);
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    dialog.ShowDialog();

                    // Runs after the modal dialog closes; on this path the result of mChanged is
                    // not checked.
                    if (mParameter.Docu.SetModuleValue(mDriver.Zone, mDriver.Address, mRelay, dialog.NameRelay, dialog.FailSafe))
                    {
                        mChanged.Invoke();
                        mUpdate.Invoke();
                    }
                }
            }
        }

        private int mRelay;

        private bool mSetDirty;

        private bool mReadOnly;

        private ParameterSA mParameter;

        private DriverLine mDriver;

        private Action mUpdate;

        private Func<bool> mChanged;
    }
}
