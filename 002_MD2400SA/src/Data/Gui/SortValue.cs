/*
 * Pairs a sort setting for detector tests with a string key; Name looks the text up in the
 * PcConfig singleton on every read.
 */
using MisaVia;
using PcConfig = MD2400SA.PcConfig;
namespace MD2400SA.Data.Gui
{
    public class SortValue
    {
        private string mKey;
        public SortDetectorTest Sorting { get; private set; }
        public string Name { get { return Singleton<PcConfig>.Instance.GetString(mKey); } }
        public SortValue(SortDetectorTest sorting, string key)
        {
            Sorting = sorting;
            mKey = key;
        }
    }
}
