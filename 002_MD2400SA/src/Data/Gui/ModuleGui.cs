/*
 * Holds a control module together with the zone and address it sits at, plus name and full-name
 * text that callers may set after construction.
 */
using MisaVia;
using MisaVia.Protocol;
using PcConfig = MD2400SA.PcConfig;
namespace MD2400SA.Data.Gui
{
    public class ModuleGui
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public ControlModule Module { get; private set; }
        public int Zone { get; private set; }
        public int Address { get; private set; }
        public ModuleGui(ControlModule module, int zone, int address)
        {
            Module = module;
            Zone = zone;
            Address = address;
        }
    }
}
