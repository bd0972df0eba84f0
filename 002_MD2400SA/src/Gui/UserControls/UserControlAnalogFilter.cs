using System;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MisaVia;
using System.Collections.Generic;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Filter for analog detector readings; each entry in the first combo pairs a filler for the
    /// value combo with a check that receives an int taken from the selected value.
    /// </summary>
    public class UserControlAnalogFilter : UserControlFilter<DetectorAnalog, int>
    {
        public UserControlAnalogFilter() : base()
        {
            // Vul de filters, deze filters worden gekoppeld aan een specifiek filter type
            // in dit geval is dat ints, omdat we naar andalogen gaan filteren.
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("none")
            {
                FillFilter = FillNone,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckDetector,
                GetValue = GetValueNone,
           });
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("zone")
            {
                FillFilter = FillZone,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckZone,
                GetValue = GetValueZone,
           });

            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("level")
            {
                FillFilter = FillLevel,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckLevel,
                GetValue = GetValueLevel,
           });

            // The greater and lesser filters use FillAnalog, and the value's index equals the
            // number itself, but GetValueBoolean still passes it as its index in the value combo.
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("analog_value_greater")
            {
                FillFilter = FillAnalog,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckAnalogGreater,
                GetValue = GetValueBoolean,
           });
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("analog_value_lesser")
            {
                FillFilter = FillAnalog,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckAnalogLesser,
                GetValue = GetValueBoolean,
           });
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("out_service")
            {
                FillFilter = FillBoolean,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckService,
                GetValue = GetValueBoolean,
           });
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("in_test")
            {
                FillFilter = FillBoolean,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckTest,
                GetValue = GetValueBoolean,
           });
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("drift")
            {
                FillFilter = FillBoolean,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckDrift,
                GetValue = GetValueBoolean,
           });
            this.cbFilterName.Items.Add(new ValueFilter<DetectorAnalog, int>("programmed")
            {
                FillFilter = FillBoolean,
                IgnoreFilter = CheckIgnore,
                CheckValue = CheckProgrammed,
                GetValue = GetValueBoolean,
           });

            // default selecteren en vullen van de tweede combo met de waardes die horen bij de geselecteerde filter
            this.cbFilterName.SelectedIndex = 0;
        }

        // Hier worden de filter functies aan de paren gekoppeld
        // het eerste is een pointer voor het vullen van de tweede combo box
        // het tweede een pointe voor het filteren
        #region filters filler
        private void FillNone()
        {
            // mLoading is raised while the items are replaced so the clear and the adds are
            // flagged as loading; it is lowered before SelectedIndex so the final selection is
            // not.
            this.mLoading = true;
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = string.Empty;
            this.cbFilterValue.Items.Add("---");
            this.mLoading = false;
            // Selecting index 0 after the clear makes the value combo hold a selection again.
            this.cbFilterValue.SelectedIndex = 0;
        }
        private void FillZone()
        {
            this.mLoading = true;
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = "FullName";
            // Only zones 1 and 2 are offered; GetValueZone reads the Number back from the selected
            // Zone.
            this.cbFilterValue.Items.Add(new Zone(1));
            this.cbFilterValue.Items.Add(new Zone(2));
            this.mLoading = false;
            this.cbFilterValue.SelectedIndex = 0;
        }

        private void FillLevel()
        {
            this.mLoading = true;
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = string.Empty;
            // The order of these entries matters: GetValueLevel returns the index, so fault is 0,
            // rest 1, prealarm 2, alarm 3 and shortcircuit 4, and CheckLevel compares that index
            // with Level.
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("fault"));
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("rest"));
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("prealarm"));
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("alarm"));
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("shortcircuit"));
            this.mLoading = false;
            // Index 1 selects "rest" by default.
            this.cbFilterValue.SelectedIndex = 1;
        }
        private void FillAnalog()
        {
            this.mLoading = true;
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = string.Empty;
            // We filteren op analog dus loop vanaf 0 tot 127
            for (int i = 0; i < 128; i++)
            {
                this.cbFilterValue.Items.Add(i);
            }
            this.mLoading = false;
            this.cbFilterValue.SelectedIndex = 0;
        }
        private void FillBoolean()
        {
            this.mLoading = true;
            this.cbFilterValue.Items.Clear();
            this.cbFilterValue.DisplayMemberPath = string.Empty;
            // "no" must come before "yes" so that GetValueBoolean gives 0 for no and 1 for yes.
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("no"));
            this.cbFilterValue.Items.Add(PcConfig.Instance.GetString("yes"));
            this.mLoading = false;
            // Index 1 selects "yes" by default.
            this.cbFilterValue.SelectedIndex = 1;
        }
        #endregion

        // Hier staan alle valu checkers
        #region values checker

        private bool CheckIgnore(DetectorAnalog i)
        {
            return i.IgnoreFilter;
        }
        private bool CheckDetector(DetectorAnalog i, int zone)
        {
            return true;
        }

        private bool CheckZone(DetectorAnalog i, int zone)
        {
            return i.Zone == zone;
        }
        private bool CheckLevel(DetectorAnalog i, int level)
        {
            List<int> filter = new List<int>();
            filter.Add(level);
            // A level of 3 is alarm by the FillLevel order; it also matches Level 4, so
            // shortcircuit detectors show under alarm.
            if(level == 3)
            {
                // Als we op alarm filteren moet shortcircuit ook in beeld worden gebracht
                filter.Add(4);
            }
            return filter.Contains(i.Level);
        }
        private bool CheckAnalogGreater(DetectorAnalog i, int analog)
        {
            bool ret = false;
            // A detector with a null or empty AnalogValue never passes the greater or lesser
            // filter.
            if (!string.IsNullOrEmpty(i.AnalogValue))
            {
                // int.Parse throws on text that is not an integer, so AnalogValue must hold digits
                // when it is not empty.
                ret = (int.Parse(i.AnalogValue) > analog);
            }
            return ret;
        }
        private bool CheckAnalogLesser(DetectorAnalog i, int analog)
        {
            bool ret = false;
            if (!string.IsNullOrEmpty(i.AnalogValue))
            {
                // Strictly lesser: with 50 selected, a reading of 50 does not match.
                ret = (int.Parse(i.AnalogValue) < analog);
            }
            return ret;
        }
        private bool CheckService(DetectorAnalog i, int boolean)
        {
            // Convert.ToBoolean turns 0 into false and any other value into true.
            return i.OutService == Convert.ToBoolean(boolean);
        }
        private bool CheckTest(DetectorAnalog i, int boolean)
        {
            return i.InTest == Convert.ToBoolean(boolean);
        }
        private bool CheckDrift(DetectorAnalog i, int boolean)
        {
            return i.Drift == Convert.ToBoolean(boolean);
        }
        private bool CheckProgrammed(DetectorAnalog i, int boolean)
        {
            // Op het moment dat je filtert op Geprogrammeerd is Yes, dan wil je kijken of niet AbsentProgram True is.
            // Als dit niet zo is, dan gaat hij er als normaal mee door.
            // Als je filtert op Geprogrammeerd is No dan wil je kijken of er in tegenovergestelde waarde gelijk aan No is.
            // Als dit zo is gaat hij er mee door.

            return !(i.AbsentProgram == Convert.ToBoolean(boolean));
        }
        #endregion

        // En het enige wat overblijft, is het opvragen van de Value values
        #region get values

        private int GetValueNone(object b)
        {
            return 0;
        }
        private int GetValueBoolean(object b)
        {
            // IndexOf gives -1 when b is not in the value combo.
            return this.cbFilterValue.Items.IndexOf(b);
        }
        private int GetValueZone(object b)
        {
            // Throws a NullReferenceException when b is not a Zone.
            return (b as Zone).Number;
        }
        private int GetValueLevel(object b)
        {
            return this.cbFilterValue.Items.IndexOf(b);
        }
        #endregion
    }
}
