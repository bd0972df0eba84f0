using System;
using System.Collections.Generic;

namespace MD2400SA.ProgramChiron.Data.Parameters
{
    /// <summary>
    /// The module's parameter set, from the body of its 0x2A reply. No caller names a field of it, so
    /// the bytes are kept as the module sent them and go back unchanged apart from the user's edits.
    /// </summary>
    [Serializable]
    public class ParametersChiron
    {
        /// <summary>
        /// One entry per body byte, in the module's order. Edited in place by PageChironCyclic.
        /// </summary>
        public List<byte> Values { get; private set; }

        public ParametersChiron(List<byte> body)
        {
            Values = new List<byte>(body);
        }

        /// <summary>
        /// The body for PcConfigV2.SendChiron; a copy, so the sent packet does not follow later edits.
        /// </summary>
        public List<byte> Packet()
        {
            return new List<byte>(Values);
        }
    }
}
