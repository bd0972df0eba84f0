using MisaVia;
using MisaVia.Delegates;
using MisaVia.Protocol;
using MD2400SA.Properties;
using MD2400SA.ProgramChiron.Data.Parameters;
using System.Collections.Generic;
using System.Threading;

namespace MD2400SA.ProgramChiron
{
    /// <summary>
    /// The Chiron program's own singleton beside PcConfig: its serial link to the module, the module's
    /// address and the parameter set received from it. Initialise runs once, on the UI thread.
    /// </summary>
    public class ChironConfig : Singleton<ChironConfig>
    {
        private const string SETTINGS_STRING_COMPORT = "comport_chiron";

        private bool mConnected;

        public event VoidGeneric<bool> ModuleConnected = (b, c) => { };
        public event VoidGeneric<bool> ParameterPresent = (b, c) => { };

        public bool Connected
        {
            get => mConnected;
            set
            {
                // Raises ModuleConnected only on an actual change.
                if (mConnected != value)
                {
                    mConnected = value;
                    ModuleConnected(this, mConnected);
                }
            }
        }

        /// <summary>
        /// Taken from byte 20 of the module's 0x31 reply.
        /// </summary>
        public byte ConnectedAddress { get; set; }

        /// <summary>
        /// Stored like PcConfig's "comport", under its own key, so both links can use different ports.
        /// </summary>
        public string Comport
        {
            get => Settings.Default[SETTINGS_STRING_COMPORT].ToString();
            set
            {
                Settings.Default[SETTINGS_STRING_COMPORT] = value;
                Settings.Default.Save();
            }
        }

        public ParametersChiron Parameters { get; private set; }
        public bool ParametersPresent => Parameters != null;
        public SerialProtocol Serial { get; private set; }

        public void SetParameters(ParametersChiron parameters)
        {
            Parameters = parameters;
            ParameterPresent(this, ParametersPresent);
        }

        /// <summary>
        /// A reply counts when its code is one the request expects.
        /// </summary>
        private bool CheckPacket(List<byte> receive, SendValue send)
        {
            return send.ReplyCodes.Contains(new IoPacket(receive).Code);
        }

        protected override void Initialise()
        {
            mConnected = false;
            Parameters = null;
            // Same framing as the panel link (start 224, stop 225).
            Serial = new SerialProtocol(SynchronizationContext.Current, CheckPacket, 224, 225, false);
        }
    }
}
