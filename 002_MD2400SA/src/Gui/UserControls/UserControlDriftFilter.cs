/*
 * Builds the drift filter choices for detector lists: the constructor registers seven named
 * ValueFilter entries in cbFilterName, each bundling four delegates. FillFilter refills
 * cbFilterValue with the choices for that filter. GetValue turns the selected cbFilterValue item
 * into an int. CheckValue tests a DetectorAnalog against that int, and CheckIgnore reads the
 * detector's IgnoreFilter flag. All Fill methods share the mLoading flag and the cbFilterValue
 * combo box with the base class, and each ends by setting a default selection.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    public class UserControlDriftFilter : UserControlFilter<DetectorAnalog, int>
    {
        public UserControlDriftFilter()
        {
            // The none entry pairs a single "---" placeholder with CheckDetector, which ignores
            // its value, so CheckValue lets every detector through.
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("none") { FillFilter = FillNone, IgnoreFilter = CheckIgnore, CheckValue = CheckDetector, GetValue = GetValueNone });
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("zone") { FillFilter = FillZone, IgnoreFilter = CheckIgnore, CheckValue = CheckZone, GetValue = GetValueZone });
            // drift_value uses GetValueBoolean, which returns the selected item's index, so low,
            // medium and high become 0, 1 and 2: exactly the cases CheckDriftValue switches on.
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("drift_value") { FillFilter = FillDriftValue, IgnoreFilter = CheckIgnore, CheckValue = CheckDriftValue, GetValue = GetValueBoolean });
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("drift") { FillFilter = FillBoolean, IgnoreFilter = CheckIgnore, CheckValue = CheckDrift, GetValue = GetValueBoolean });
            // With the min list defaulting to 0 and the max list defaulting to 100, a freshly
            // chosen percentage filter passes every detector whose DriftPercentage lies in 0..100.
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("drift_min_percent") { FillFilter = FillPercentage, IgnoreFilter = CheckIgnore, CheckValue = CheckDriftMin, GetValue = GetValuePercentage });
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("drift_max_percent") { FillFilter = FillPercentageMax, IgnoreFilter = CheckIgnore, CheckValue = CheckDriftMax, GetValue = GetValuePercentage });
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("soteria") { FillFilter = FillBoolean, IgnoreFilter = CheckIgnore, CheckValue = CheckSoteria, GetValue = GetValueBoolean });
            // Starting on index 0 selects the none entry.
            cbFilterName.SelectedIndex = 0;
        }

        private void FillNone()
        {
            // mLoading stays true while the list is cleared and refilled, and it is reset before
            // SelectedIndex is set, so only the final selection change happens with the flag
            // false.
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add("---");
            mLoading = false;
            cbFilterValue.SelectedIndex = 0;
        }
        private void FillZone()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            cbFilterValue.Items.Add(new Zone(1));
            cbFilterValue.Items.Add(new Zone(2));
            mLoading = false;
            cbFilterValue.SelectedIndex = 0;
        }
        private void FillDriftValue()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add(PcConfig.Instance.GetString("low"));
            cbFilterValue.Items.Add(PcConfig.Instance.GetString("medium"));
            cbFilterValue.Items.Add(PcConfig.Instance.GetString("high"));
            mLoading = false;
            cbFilterValue.SelectedIndex = 0;
        }
        private void FillBoolean()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add(PcConfig.Instance.GetString("no"));
            cbFilterValue.Items.Add(PcConfig.Instance.GetString("yes"));
            mLoading = false;
            // Defaults to "yes" (index 1), which GetValueBoolean returns as 1 and
            // Convert.ToBoolean reads as true.
            cbFilterValue.SelectedIndex = 1;
        }
        private void FillPercentage()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            // 0 to 100 in steps of 5 gives 21 items.
            for (int p = 0; p <= 100; p += 5)
            {
                cbFilterValue.Items.Add(p);
            }
            mLoading = false;
            cbFilterValue.SelectedIndex = 0;
        }
        private void FillPercentageMax()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            for (int p = 0; p <= 100; p += 5)
            {
                cbFilterValue.Items.Add(p);
            }
            mLoading = false;
            // The last index is 20, holding 100, so the max filter starts at its widest bound.
            cbFilterValue.SelectedIndex = cbFilterValue.Items.Count - 1;
        }

        private bool CheckIgnore(DetectorAnalog i)
        {
            return i.IgnoreFilter;
        }
        private bool CheckDetector(DetectorAnalog i, int dummy)
        {
            return true;
        }
        private bool CheckZone(DetectorAnalog i, int zone)
        {
            return i.Zone == zone;
        }
        /// <summary>
        /// The bands are (0,70), [70,100) and exactly 100; for example 85 falls in index 1
        /// (medium). A DriftPercentage of 0 or above 100 matches no band, and an index outside 0..2
        /// leaves ret false.
        /// </summary>
        private bool CheckDriftValue(DetectorAnalog i, int index)
        {
            bool ret = false;
            switch (index)
            {
                case 0:
                    ret = (i.DriftPercentage > 0) && (i.DriftPercentage < 70);
                    break;
                case 1:
                    ret = (i.DriftPercentage >= 70) && (i.DriftPercentage < 100);
                    break;
                case 2:
                    ret = i.DriftPercentage == 100;
                    break;
            }
            return ret;
        }
        private bool CheckDrift(DetectorAnalog i, int boolean)
        {
            // Convert.ToBoolean(int) is true for any nonzero value, so index 1 ("yes") matches
            // drifting detectors and 0 matches the rest.
            return i.Drift == Convert.ToBoolean(boolean);
        }
        private bool CheckDriftMin(DetectorAnalog i, int percentage)
        {
            return i.DriftPercentage >= percentage;
        }
        private bool CheckDriftMax(DetectorAnalog i, int percentage)
        {
            return i.DriftPercentage <= percentage;
        }
        private bool CheckSoteria(DetectorAnalog i, int boolean)
        {
            // A detector with no DetType passes for both yes and no.
            bool ret = true;
            bool b = Convert.ToBoolean(boolean);
            if (i.DetType != null)
            {
                ret = i.DetType.Soteria == b;
            }
            return ret;
        }
        private int GetValueNone(object b)
        {
            return 0;
        }
        private int GetValueZone(object b)
        {
            // This relies on the selected item being one of the Zone objects added by FillZone;
            // its Number is what CheckZone compares with the detector's Zone.
            return (b as Zone).Number;
        }
        private int GetValueBoolean(object b)
        {
            // Uses the item's position rather than its text, so the localized strings from
            // PcConfig do not affect the value. For example, "medium" gives 1.
            return cbFilterValue.Items.IndexOf(b);
        }
        private int GetValuePercentage(object b)
        {
            // Unboxes the int that FillPercentage or FillPercentageMax added.
            return (int)b;
        }
    }
}
