/*
 * Pairs a technician mode with a string key whose display text is fetched from the PcConfig
 * singleton each time Name is read.
 */
using MisaVia;
using MisaVia.Protocol;
using PcConfig = MD2400SA.PcConfig;
namespace MD2400SA.Data.Gui
{
    public class TechnicianGui
    {
        private string mKey;
        public TechnicianModeSA Value { get; private set; }
        public string Name { get { return Singleton<PcConfig>.Instance.GetString(mKey); } }
        public TechnicianGui(TechnicianModeSA value, string key)
        {
            mKey = key;
            Value = value;
        }
    }
}
