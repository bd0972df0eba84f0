/*
 * Filter bar for driver lines: each entry in cbFilterName pairs a name key with three methods. The
 * Fill method loads the choices into cbFilterValue, the GetValue method turns the chosen item into
 * a Tuple<int, int>, and the Check method tests one DriverLine against such a tuple. The choices
 * come from the PcConfig singleton's parameters, documentation and control flags. Each Fill method
 * holds mLoading true while it rebuilds the list and resets it before choosing the first item.
 */
namespace MD2400SA.Gui.UserControls
{
    using System;
    using System.Linq;
    using MisaVia;
    using MisaVia.Protocol;
    using MD2400SA.Data;
    using MD2400SA.Data.Gui;

    /// <summary>
    /// Items are DriverLine objects and filter values are pairs of two ints.
    /// </summary>
    public class UserControlDriverLineFilter : UserControlFilter<DriverLine, Tuple<int, int>>
    {
        #region Konstruktor
        public UserControlDriverLineFilter() : base()
        {
            cbFilterName.Items.Add(new ValueFilter<DriverLine, Tuple<int, int>>("none") { FillFilter = FillNone, CheckValue = CheckNone, GetValue = GetValueNone });
            cbFilterName.Items.Add(new ValueFilter<DriverLine, Tuple<int, int>>("detector") { FillFilter = FillDetector, CheckValue = CheckDetector, GetValue = GetValueDetector });
            cbFilterName.Items.Add(new ValueFilter<DriverLine, Tuple<int, int>>("group") { FillFilter = FillGroup, CheckValue = CheckGroup, GetValue = GetValueGroup });
            cbFilterName.Items.Add(new ValueFilter<DriverLine, Tuple<int, int>>("event") { FillFilter = FillEvent, CheckValue = CheckEvent, GetValue = GetValueEvent });
            cbFilterName.Items.Add(new ValueFilter<DriverLine, Tuple<int, int>>("control") { FillFilter = FillControl, CheckValue = CheckControl, GetValue = GetValueControl });
            cbFilterName.Items.Add(new ValueFilter<DriverLine, Tuple<int, int>>("relay_name") { FillFilter = FillRelayName, CheckValue = CheckRelaisName, GetValue = GetRelayNameValue });

            // Starts on the first entry, whose check lets every line through.
            cbFilterName.SelectedIndex = 0;
        }
        #endregion


        #region Filter-Funktionen
        private void FillNone()
        {
            // mLoading is reset before SelectedIndex is set, so only the final selection happens
            // with it false.
            mLoading = true;

            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;

            // A single placeholder; GetValueNone ignores whatever is selected.
            cbFilterValue.Items.Add("---");

            mLoading = false;

            cbFilterValue.SelectedIndex = 0;
        }

        private void FillDetector()
        {
            mLoading = true;

            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";

            foreach (var zone in Singleton<PcConfig>.Instance.Parameters.Zones)
            {
                foreach (var detector in zone.Detectors)
                {
                    cbFilterValue.Items.Add(detector);
                }
            }

            mLoading = false;

            // Zones may hold no detectors, so the first item is only selected when one exists.
            if (cbFilterValue.Items.Count > 0)
            {
                cbFilterValue.SelectedIndex = 0;
            }
        }

        private void FillGroup()
        {
            mLoading = true;

            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            // The "none" group has number 0; CheckGroup only matches it if Groups holds a group
            // numbered 0.
            cbFilterValue.Items.Add(new Group(0) { Name = Singleton<PcConfig>.Instance.GetString("none") });

            foreach (var group in Singleton<PcConfig>.Instance.Parameters.Groups)
            {
                cbFilterValue.Items.Add(group);
            }

            mLoading = false;

            if (cbFilterValue.Items.Count > 0)
            {
                cbFilterValue.SelectedIndex = 0;
            }
        }

        private void FillEvent()
        {
            mLoading = true;

            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "Name";

            foreach (var flag in Singleton<PcConfig>.Instance.ControlFlags)
            {
                cbFilterValue.Items.Add(new Data.Gui.ControlFlagGui(flag));
            }

            mLoading = false;
            cbFilterValue.SelectedIndex = 0;
        }

        private void FillControl()
        {
            mLoading = true;

            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;

            // Lists only controls 1 to 100 that at least one driver uses, as the number plus the
            // documented name if there is one, for example "12 Lobby" or just "12".
            for (int i = 1; i <= 100; i++)
            {
                if (Singleton<PcConfig>.Instance.Parameters.Drivers.Exists(dv => dv.Control == i))
                {
                    var control = Singleton<PcConfig>.Instance.Parameters.Docu.GetControlName(i);
                    var name = $"{i}{(control != null ? $" {control.Name}" : string.Empty)}";

                    cbFilterValue.Items.Add(name);
                }
            }

            mLoading = false;
            cbFilterValue.SelectedIndex = 0;
        }

        private void FillRelayName()
        {
            mLoading = true;

            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "Name";

            // Only module values with a non-empty name are offered.
            foreach (var r in Singleton<PcConfig>.Instance.Parameters.Docu.ModuleValues.FindAll(mv => !string.IsNullOrEmpty(mv.Name)))
            {
                cbFilterValue.Items.Add(r);
            }

            mLoading = false;

            if (cbFilterValue.Items.Count > 0)
            {
                cbFilterValue.SelectedIndex = 0;
            }
        }
        #endregion


        #region Check-Funktionen
        private bool CheckNone(DriverLine i, Tuple<int, int> dummy)
        {
            return true;
        }

        // Zone + Detektoradresse in Item1 + Item2
        private bool CheckDetector(DriverLine i, Tuple<int, int> detector)
        {
            // A line matches if any of three rules holds: the detector's own control with bits 0,
            // 1, 3, 4 or 6; the detector's group control with bits 12 to 16; or the general
            // control with bits 7 to 11.
            bool retVal = false;

            // A null tuple, which GetValueDetector returns for a non-Detector, skips the detector
            // and group rules; only the general-control rule is then checked.
            var z = detector == null ? null : Singleton<PcConfig>.Instance.Parameters.Zones.FirstOrDefault(zone => zone.Number == detector.Item1);

            if (z != null)
            {
                var det = z.Detectors.FirstOrDefault(d => d.Address == detector.Item2);

                if (det != null)
                {
                    if (det.Control == i.Control && (i.Flags.CheckBit(0) || i.Flags.CheckBit(1) || i.Flags.CheckBit(3) || i.Flags.CheckBit(4) || i.Flags.CheckBit(6)))
                    {
                        retVal = true;
                    }

                    // The group is looked up from the detector's Group number.
                    var g = Singleton<PcConfig>.Instance.Parameters.Groups.FirstOrDefault(x => x.Number == det.Group);

                    if (g != null && i.Control == g.Control && (i.Flags.CheckBit(12) || i.Flags.CheckBit(13) || i.Flags.CheckBit(14) || i.Flags.CheckBit(15) || i.Flags.CheckBit(16)))
                    {
                        retVal = true;
                    }
                }
            }

            // This rule does not depend on the chosen detector, so such lines match for every
            // detector.
            if (i.Control == Singleton<PcConfig>.Instance.Parameters.GeneralControl && (i.Flags.CheckBit(7) || i.Flags.CheckBit(8) || i.Flags.CheckBit(9) || i.Flags.CheckBit(10) || i.Flags.CheckBit(11)))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Uses the same group bits 12 to 16 as CheckDetector; Item2 is ignored.
        /// </summary>
        private bool CheckGroup(DriverLine i, Tuple<int, int> groupNumber)
        {
            bool retVal = false;

            var g = Singleton<PcConfig>.Instance.Parameters.Groups.FirstOrDefault(group => group.Number == groupNumber.Item1);

            if (g != null && i.Control == g.Control && (i.Flags.CheckBit(12) || i.Flags.CheckBit(13) || i.Flags.CheckBit(14) || i.Flags.CheckBit(15) || i.Flags.CheckBit(16)))
            {
                retVal = true;
            }

            return retVal;
        }

        private bool CheckEvent(DriverLine i, Tuple<int, int> eventFlag)
        {
            // Item1 is the flag's bit index, taken from GetValueEvent.
            return i.Flags.CheckBit(eventFlag.Item1);
        }

        private bool CheckControl(DriverLine i, Tuple<int, int> control)
        {
            return i.Control == control.Item1;
        }

        private bool CheckRelaisName(DriverLine i, Tuple<int, int> relay)
        {
            // Item1 is the module address and Item2 a 1-based relay position, so Item2 = 3 reads
            // RelayValues[2]; only zone 0 MD2400 lines can match.
            return (i.Zone == 0 && i.Module == ControlModule.MD2400 && i.Address == relay.Item1 && i.RelayValues[relay.Item2 - 1] != 0);
        }
        #endregion

        #region GetValue-Funktionen
        private Tuple<int, int> GetValueNone(object b)
        {
            return Tuple.Create(0, 0);
        }

        private Tuple<int, int> GetValueDetector(object b)
        {
            var x = b as Detector;

            // A selection that is not a Detector gives null, which CheckDetector handles.
            return x == null ? null : Tuple.Create(x.Zone, x.Address);
        }

        private Tuple<int, int> GetValueGroup(object b)
        {
            var x = b as Group;

            return Tuple.Create(x.Number, 0);
        }

        private Tuple<int, int> GetValueEvent(object b)
        {
            var x = b as Data.Gui.ControlFlagGui;

            return Tuple.Create(x.Index, 0);
        }

        private Tuple<int, int> GetValueControl(object b)
        {
            // Reads the number before the first space, so "12 Lobby" gives 12; a null item or text
            // that does not parse gives 0.
            var number = int.TryParse((b as string)?.Split(' ')[0], out var control) ? control : 0;

            return Tuple.Create(number, 0);
        }

        private Tuple<int, int> GetRelayNameValue(object b)
        {
            var x = b as ModuleValue;

            // Address and ModulePointer become Item1 and Item2 for CheckRelaisName.
            return Tuple.Create(x.Address, x.ModulePointer);
        }
        #endregion
    }
}
