/*
 * Describes one entry of a fire scenario's driver list: the module it drives at a zone and
 * address, 16 relay values, and a PositionRelay bit field that selects which of those values are
 * in use. UpdateValues loads defaults when the module type changes, and CleanRelayValues zeroes
 * the values whose bit is not set.
 */
using System;
using System.Collections.Generic;
using MisaVia;
using MisaVia.Protocol;

namespace MD2400SA.Data
{
    [Serializable]
    public class DriverLine
    {
        public bool             Selected { get; set; }
        public bool             Special { get; set; }
        public bool             Visible { get; set; }
        public int              Address { get; set; }
        public int              Control { get; set; }
        public int              Flags { get; set; }
        public List<byte>       RelayValues { get; private set; }
        public int              PositionRelay { get; set; }
        public int              Zone { get; set; }
        public ControlModule    Module { get; set; }
        /// <summary>
        /// Looked up in the global configuration on every read, so it follows renames without being
        /// stored here.
        /// </summary>
        public string           ModuleName { get { return Singleton<PcConfig>.Instance.Parameters.GetModuleName(Module, Zone, Address); } }

        public DriverLine()
        {
            Selected = false;
            Visible = true;
            Address = 1;
            Flags = 0;
            Module = ControlModule.EMPTY;
            PositionRelay = 0;
            Zone = 0;
            // Sixteen entries, one per PositionRelay bit; CleanRelayValues indexes them 0 to 15.
            RelayValues = new List<byte>() { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        }

        /// <summary>
        /// Zeroes each relay value whose bit PositionRelay.CheckBit reports as unset, so values of
        /// deselected relays do not linger.
        /// </summary>
        public void CleanRelayValues()
        {
            for (int index = 0; index < 16; index++)
            {
                if (!PositionRelay.CheckBit(index))
                {
                    RelayValues[index] = 0x00;
                }
            }
        }

        /// <summary>
        /// Resets PositionRelay and all relay values unless both previous and current module are
        /// RELAIS_RELAIS or RELAIS_POSITION, so switching between those two keeps the user's
        /// values; force resets anyway. After a reset, METER_B, METER_C and RELAIS_CIRCUIT get 0x02
        /// in relay 0, the two relay types get Continuo there, and any other module keeps all
        /// zeros.
        /// </summary>
        public void UpdateValues(ControlModule previous, bool force = false)
        {
            bool firstTime = true;

            if ((previous == ControlModule.RELAIS_RELAIS) || (previous == ControlModule.RELAIS_POSITION))
            {
                if ((Module == ControlModule.RELAIS_RELAIS) || (Module == ControlModule.RELAIS_POSITION))
                {
                    firstTime = false;
                }
            }

            if (force || (firstTime))
            {
                PositionRelay = 0;

                for (int index = 0; index < RelayValues.Count; index++)
                {
                    RelayValues[index] = 0x00;
                }

                switch (Module)
                {
                    case ControlModule.METER_B:
                    case ControlModule.METER_C:
                    case ControlModule.RELAIS_CIRCUIT:
                        PositionRelay = 0x0001;
                        RelayValues[0] = 0x02;
                        break;
                    case ControlModule.RELAIS_RELAIS:
                        PositionRelay = 0x0001;
                        RelayValues[0] = (byte)ControlModuleValue.Continuo;
                        break;
                    case ControlModule.RELAIS_POSITION:
                        PositionRelay = 0x0001;
                        RelayValues[0] = (byte)ControlModuleValue.Continuo;
                        break;
                }
            }
        }
    }
}
