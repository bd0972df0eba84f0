/*
 * Small helpers: a Truncate extension, an inclusive integer range builder, and GetTestControl,
 * which folds driver lines into one entry per (Zone, Address) pair. Each entry is created on the
 * first line for its pair. Later lines for the same pair update Flags[0] on top of what earlier
 * lines wrote, according to the line's Module.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;
using System.Collections.Generic;

namespace MD2400SA.Utilities
{
    public static class GeneralUtilities
    {
        /// <summary>
        /// A null value throws, and a negative maxChars makes Substring throw.
        /// </summary>
        public static string Truncate(this string value, int maxChars)
        {
            return value.Length <= maxChars ? value : value.Substring(0, maxChars);
        }

        public static List<int> GetRange(int start, int stop)
        {
            List<int> result = new List<int>();
            int aux = start;
            result.Add(aux);
            // Includes both ends and sorts the result ascending: GetRange(5, 2) collects 5, 4, 3,
            // 2 and returns 2, 3, 4, 5.
            while (aux != stop)
            {
                if (aux > stop) aux--;
                else if (aux < stop) aux++;
                result.Add(aux);
            }
            result.Sort((x, y) => x.CompareTo(y));
            return result;
        }

        public static TestControl GetTestControl(List<DriverLine> lines, bool on)
        {
            TestControl control = new TestControl();
            foreach (DriverLine line in lines)
            {
                // Tuple keys compare by value, so each fresh Tuple.Create finds the same entry.
                if (!control.Data.ContainsKey(Tuple.Create(line.Zone, line.Address)))
                    control.Data.Add(Tuple.Create(line.Zone, line.Address), new TestControlData());

                switch(line.Module)
                {
                    case ControlModule.NT:
                        {
                            for (int r = 0; r < 4; r++)
                            {
                                // Only relays 0 to 3 with a nonzero value are passed to
                                // Utils.SetBit, with their index and on.
                                if (line.RelayValues[r] != 0)
                                    control.Data[Tuple.Create(line.Zone, line.Address)].Flags[0] = Utils.SetBit(control.Data[Tuple.Create(line.Zone, line.Address)].Flags[0], r, on);
                            }
                            break;
                        }
                    case ControlModule.AD1:
                    case ControlModule.AD2:
                        {
                            // The first line that sees Set false fixes Flags[0]. Later lines set
                            // Fault if on is true and their RelayValues[0] differs, so values 3
                            // then 5 give Flags[0] 3 and Fault true.
                            if (!control.Data[Tuple.Create(line.Zone, line.Address)].Set)
                            {
                                control.Data[Tuple.Create(line.Zone, line.Address)].Flags[0] = on ? line.RelayValues[0] : 0;
                                control.Data[Tuple.Create(line.Zone, line.Address)].Set = true;
                            }
                            else
                            {
                                if (on && control.Data[Tuple.Create(line.Zone, line.Address)].Flags[0] != line.RelayValues[0])
                                    control.Fault = true;
                            }
                            break;
                        }
                    case ControlModule.CX:
                    case ControlModule.LCX:
                    case ControlModule.CR20:
                        {
                            // The last line for the pair wins, and modules not listed here leave
                            // the entry untouched.
                            control.Data[Tuple.Create(line.Zone, line.Address)].Flags[0] = on ? 1 : 0;
                            break;
                        }
                }
            }
            return control;
        }
    }
}
