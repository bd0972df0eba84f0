/*
 * Bundles a WPF Border and a Path shape so one threshold area's two elements travel together.
 */
using System.Windows.Controls;
using System.Windows.Shapes;

namespace MD2400SA.Data.Gui
{
    public class ThreshHoldArea
    {
        public Border Border { get; private set; }
        public Path Path { get; private set; }
        public ThreshHoldArea(Border border, Path path)
        {
            Border = border;
            Path = path;
        }
    }
}
