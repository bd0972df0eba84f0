/*
 * Filters analog detectors with three choices in the filter-name box: no filter, zone, and the
 * soteria flag. Each choice supplies four routines: one fills the value box, one lets a detector
 * bypass filtering, one checks a detector against an int value, and one converts the selected
 * value item to that int. The fill routines set mLoading while they rebuild the value box and
 * clear it before choosing the default index.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;

namespace MD2400SA.Gui.UserControls
{
    public class UserControlMonthOfManufactureFilter : UserControlFilter<DetectorAnalog, int>
    {
        public UserControlMonthOfManufactureFilter() : base()
        {
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("none")
            {
                FillFilter = FillNone,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckDetector,
                GetValue = GetValueNone
            });
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("zone")
            {
                FillFilter = FillZone,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckZone,
                GetValue = GetValueZone
            });
            cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("soteria")
            {
                FillFilter = FillBoolean,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckSoteria,
                GetValue = GetValueBoolean
            });
            cbFilterName.SelectedIndex = 0;
        }

        private void FillNone()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add("---");
            mLoading = false;
            // The default is chosen after mLoading is cleared, so the selection change it raises
            // happens outside loading.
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

        private void FillBoolean()
        {
            mLoading = true;
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add(Singleton<PcConfig>.Instance.GetString("no"));
            cbFilterValue.Items.Add(Singleton<PcConfig>.Instance.GetString("yes"));
            mLoading = false;
            // Index 1 is the "yes" entry, so the soteria filter starts by keeping soteria
            // detectors.
            cbFilterValue.SelectedIndex = 1;
        }

        private bool CheckIgnore(DetectorAnalog i) { return i.IgnoreFilter; }

        private bool CheckDetector(DetectorAnalog i, int dummy) { return true; }

        private bool CheckZone(DetectorAnalog i, int zone) { return i.Zone == zone; }

        /// <summary>
        /// The int is read as a boolean. Nonzero keeps detectors whose type has Soteria set, and
        /// zero keeps all the others. A detector with no type never passes the first case and
        /// always passes the second.
        /// </summary>
        private bool CheckSoteria(DetectorAnalog i, int boolean)
        {
            bool result = false;
            if (Convert.ToBoolean(boolean))
            {
                if (i.DetType == null)
                {
                    result = false;
                }
                else
                {
                    result = i.DetType.Soteria;
                }
            }
            else
            {
                result = i.DetType == null || !i.DetType.Soteria;
            }
            return result;
        }

        private int GetValueNone(object b) { return 0; }

        private int GetValueZone(object b) { return (b as Zone).Number; }

        /// <summary>
        /// Turns the chosen text back into 0 for "no" or 1 for "yes" by its position, which matches
        /// the order FillBoolean adds them in.
        /// </summary>
        private int GetValueBoolean(object b) { return cbFilterValue.Items.IndexOf(b); }
    }
}
