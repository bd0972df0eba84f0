/*
 * Lists the detectors covered by one sector as (zone, address) pairs, zone 1 first and then zone
 * 2, each over an inclusive address range. For zone 1 from 1 to 3 it holds (1,1), (1,2) and (1,3),
 * and a start above the stop adds nothing.
 */
using System;
using System.Collections.Generic;

namespace MD2400SA.Data
{
    internal class SectorV14
    {
        public List<Tuple<int, int>> Detectors;

        public SectorV14(bool zone1, int zone1_start, int zone1_stop, bool zone2, int zone2_start, int zone2_stop)
        {
            Detectors = new List<Tuple<int, int>>();

            if (zone1)
            {
                for (int address = zone1_start; address <= zone1_stop; address++)
                {
                    Detectors.Add(Tuple.Create(1, address));
                }
            }
            if (zone2)
            {
                for (int address = zone2_start; address <= zone2_stop; address++)
                {
                    Detectors.Add(Tuple.Create(2, address));
                }
            }
        }
    }
}
