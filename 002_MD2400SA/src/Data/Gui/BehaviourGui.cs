using MisaVia;

namespace MD2400SA.Data.Gui
{
    /// <summary>
    /// A detector behaviour with its name, translated on every read so it follows the language.
    /// </summary>
    public class BehaviourGui
    {
        private string mKey;

        public DetectorBehaviour Value { get; private set; }

        public string Name
        {
            get
            {
                return Singleton<PcConfig>.Instance.GetString(mKey);
            }
        }

        public BehaviourGui(DetectorBehaviour value, string key)
        {
            Value = value;
            mKey = key;
        }
    }
}
