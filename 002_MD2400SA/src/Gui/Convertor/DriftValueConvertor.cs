using System.Windows.Media;

namespace MD2400SA.Gui.Convertor
{
    /// <summary>
    /// Colour of a drift percentage, in the bands and colours of the drift view's legend
    /// (UserControlDrift): low 0-69 %, medium 70-99 %, high from 100 %.
    /// </summary>
    public static class DriftValueConvertor
    {
        public static Color GetColorFromValue(double drift)
        {
            if (drift >= 100)
                return Colors.Red;
            if (drift >= 70)
                return Colors.Orange;
            return Colors.Green;
        }
    }
}
