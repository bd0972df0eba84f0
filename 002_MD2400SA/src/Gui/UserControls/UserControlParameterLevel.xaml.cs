/*
 * Edits the levels of a ParameterSA: choosing a level in cbLevels loads its name, four thresholds
 * and assigned detectors, and a second list shows detectors on other levels. Those candidates come
 * from a filter: each ValueFilter entry fills cbFilterValue (FillFilter), turns the chosen item
 * into an int key (GetValue) and returns matching detectors for the loaded level (FillValue).
 * Detectors move onto the level by button or by drag and drop, which sets each detector's Level
 * number. mLevel holds the loaded level, and mLoading blocks the change handlers while LoadLevel
 * fills controls. Edits set mParameter.Dirty.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Detector = MD2400SA.Data.Detector;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlParameterLevel.xaml
    /// </summary>
    public partial class UserControlParameterLevel : UserControlLanguageValidate
    {
        #region Members
        private ParameterSA mParameter;
        private Level mLevel;
        private bool mLoading;
        #endregion

        #region Constructor
        /// <summary>
        /// Levels are loaded before SelectionChanged is wired, so filling cbLevels does not load a
        /// level. LoadFirstLevel runs before the filter entries exist.
        /// </summary>
        public UserControlParameterLevel(ParameterSA parameter) : base()
        {
            InitializeComponent();

            mParameter = parameter;
            mLoading = false;
            CheckValid += UserControlParameterLevel_CheckValid;
            LoadLevels();
            LoadChangedEvents();
            LoadFirstLevel();

            // The order of the filter entries fixes their indexes; LoadLevel selects index 0, so
            // the "none" filter is the default for every newly loaded level.
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("none")
            {
                FillFilter = FillNone,
                FillValue = GetDetector,
                GetValue = GetValueNone
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("zone")
            {
                FillFilter = FillZone,
                FillValue = GetDetectorZone,
                GetValue = GetValueZone
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("group")
            {
                FillFilter = FillGroup,
                FillValue = GetDetectorGroup,
                GetValue = GetValueGroup
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("type")
            {
                FillFilter = FillType,
                FillValue = GetDetectorType,
                GetValue = GetValueType
            });
            cbFilterDetector.Items.Add(new ValueFilter<Detector, int>("level")
            {
                FillFilter = FillLevel,
                FillValue = GetDetectorLevel,
                GetValue = GetValueLevel
            });
            // The filter entries exist at this point, so a level loaded from here can list its
            // candidates through the default filter.
            cbLevels.SelectedIndex = 0;
        }

        /// <summary>
        /// Passes the reported validity on to the threshold control's validation state.
        /// </summary>
        private void UcLevel_CheckValid(object sender, bool i)
        {
            SetValidation(ucBoundries, i);
        }

        /// <summary>
        /// While the control reports invalid input, switching level and adding or removing levels
        /// are locked, so the invalid value stays on screen.
        /// </summary>
        private void UserControlParameterLevel_CheckValid(object sender, bool i)
        {
            cbLevels.IsEnabled = i;
            btnAdd.IsEnabled = i;
            btnRemove.IsEnabled = i;
        }
        #endregion

        #region Functions
        #region Language
        /// <summary>
        /// Re-reads every caption and tooltip from PcConfig by key whenever the base class reports
        /// a language change.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            //Level
            lblSelection.Content = Singleton<PcConfig>.Instance.GetString("selection");

            //Buttons
            btnAddText.Text = Singleton<PcConfig>.Instance.GetString("add");
            btnRemoveText.Text = Singleton<PcConfig>.Instance.GetString("remove");

            //Property labels
            lblName.Content = Singleton<PcConfig>.Instance.GetString("name");

            //General labels
            lblProperties.Content = Singleton<PcConfig>.Instance.GetString("properties");
            lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");
            lblCurrentLevel.Content = Singleton<PcConfig>.Instance.GetString("current_level");
            lblFilterDetector.Content = Singleton<PcConfig>.Instance.GetString("filter");
            btnAddToLevelText.Text = Singleton<PcConfig>.Instance.GetString("add_to_level");
            btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");

            //Tool tips
            ttAddLevel.Content = Singleton<PcConfig>.Instance.GetString("add_level_tt");
            ttRemoveLevel.Content = Singleton<PcConfig>.Instance.GetString("remove_level_tt");
            tbName.ToolTipTextBox = Singleton<PcConfig>.Instance.GetString("level_name_tt");
            tbName.ToolTipImage = Singleton<PcConfig>.Instance.GetString("invalid_value");
            ttFilterName.Content = Singleton<PcConfig>.Instance.GetString("filter_name_tt");
            ttFilterValue.Content = Singleton<PcConfig>.Instance.GetString("filter_value_tt");
            ttAddDetector.Content = Singleton<PcConfig>.Instance.GetString("add_detector_level_tt");
            ttSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all_detector_tt");
        }
        #endregion

        #region Loading
        /// <summary>
        /// Matches by Number rather than by reference, so a Level object from elsewhere selects the
        /// list's own instance. If nothing matches, the selection becomes null and only the
        /// detector count is refreshed.
        /// </summary>
        public void LoadLevelExtern(Level lvl)
        {
            cbLevels.SelectedItem = mParameter.Levels.Find(lv => lv.Number == lvl.Number);
        }

        /// <summary>
        /// tbName gets three hooks: a gate that decides whether a text change counts, a callback
        /// with validity and value, and a completion step that refreshes the level list.
        /// </summary>
        void LoadChangedEvents()
        {
            cbLevels.SelectionChanged += CbLevels_SelectionChanged;
            cbLevels.DisplayMemberPath = "FullName";

            tbName.MaxLength = Constants.LEVEL_MAX_LENGTH;
            tbName.TextChangedCheck = ChangeNameCheck;
            tbName.CallBack = ChangeNameCallBack;
            tbName.TimerElapsed = ChangeNameDone;

            lbDetectorsLevel.DisplayMemberPath = "FullName";
            cbFilterDetector.DisplayMemberPath = "Name";
        }

        /// <summary>
        /// With no levels, setting the index changes no selection, so the handler is called
        /// directly; because mLevel is null it only clears the count label.
        /// </summary>
        void LoadFirstLevel()
        {
            if (mParameter.Levels.Count == 0)
            {
                CbLevels_SelectionChanged(null, null);
                return;
            }
            cbLevels.SelectedIndex = 0;
        }
        #endregion

        #region Filter list methods
        /// <summary>
        /// A single placeholder gives cbFilterValue a selected item. GetValueNone maps it to 0,
        /// which GetDetector ignores, so every detector not on the level becomes a candidate.
        /// </summary>
        void FillNone()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add("---");
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Zone objects are the items, and GetValueZone reads their Number as the key.
        /// </summary>
        void FillZone()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            foreach (Zone z in mParameter.Zones)
            {
                cbFilterValue.Items.Add(z);
            }
            cbFilterValue.SelectedIndex = 0;
        }

        void FillGroup()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            // A pseudo-group numbered 0 heads the list, so choosing it lists the candidates whose
            // Group is 0.
            cbFilterValue.Items.Add(new Group(0) { Name = Singleton<PcConfig>.Instance.GetString("none") });
            foreach (Group g in mParameter.Groups)
            {
                cbFilterValue.Items.Add(g);
            }
            cbFilterValue.SelectedIndex = 0;
        }

        void FillType()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "Name";

            // Collects the type codes of detectors outside the loaded level, with duplicates. For
            // example, candidates of types 5, 5 and 7 give [5, 5, 7].
            List<int> typeCodes = new List<int>();
            foreach (Zone z in mParameter.Zones)
            {
                foreach (Detector d in z.Detectors)
                {
                    if (d.Level != mLevel.Number)
                    {
                        typeCodes.Add(d.Type.TypeCode);
                    }
                }
            }

            // Only catalogue types that occur among the candidates are offered. With [5, 5, 7],
            // these are the PcConfig types with TypeCode 5 or 7.
            foreach (MisaVia.Detector.DetectorType d in Singleton<PcConfig>.Instance.Detectors.FindAll(d => typeCodes.Distinct().Contains(d.TypeCode)))
            {
                cbFilterValue.Items.Add(d);
            }
            cbFilterValue.SelectedIndex = 0;
        }

        void FillLevel()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            // The loaded level is left out because its detectors are already shown in
            // lbDetectorsLevel.
            foreach (Level l in mParameter.Levels.FindAll(lvl => lvl.Number != mLevel.Number))
            {
                cbFilterValue.Items.Add(l);
            }
            cbFilterValue.SelectedIndex = 0;
        }
        #endregion

        #region Detectors
        /// <summary>
        /// Moves each detector from the candidate list to the level list and writes the level
        /// number into the detector itself, which is the actual data change. The count afterwards
        /// is read from mParameter, so it reflects the new assignments.
        /// </summary>
        void SetDetectorLevel(object[] detectors)
        {
            foreach (object o in detectors)
            {
                lbDetectorsNotLevel.Items.Remove(o);
                lbDetectorsLevel.Items.Add(o);
                // The sort is rebuilt for every item; it orders the level list by Zone, then
                // Address.
                lbDetectorsLevel.Items.SortDescriptions.Clear();
                lbDetectorsLevel.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Zone", System.ComponentModel.ListSortDirection.Ascending));
                lbDetectorsLevel.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Address", System.ComponentModel.ListSortDirection.Ascending));
                (o as Detector).Level = mLevel.Number;
            }
            mParameter.Dirty = true;
            UpdateDetectorCount();
        }

        /// <summary>
        /// The label is empty when no level is loaded, otherwise the level's count in parentheses,
        /// e.g. "(12)".
        /// </summary>
        void UpdateDetectorCount()
        {
            string cnt = string.Empty;
            if (mLevel != null)
            {
                cnt = string.Format("({0})", mParameter.GetDetectorCountLevel(mLevel.Number));
            }
            lblDetectorCount.Content = cnt;
        }

        /// <summary>
        /// The GetValue methods turn the selected cbFilterValue item into the int key that the
        /// matching FillValue method receives.
        /// </summary>
        int GetValueNone(object b)
        {
            return 0;
        }

        int GetValueZone(object b)
        {
            return (b as Zone).Number;
        }

        int GetValueGroup(object b)
        {
            return (b as Group).Number;
        }

        int GetValueType(object b)
        {
            return (b as MisaVia.Detector.DetectorType).TypeCode;
        }

        int GetValueLevel(object b)
        {
            return (b as Level).Number;
        }

        /// <summary>
        /// Gathers the level's detectors from every zone, in zone order.
        /// </summary>
        List<Detector> GetDetectorsFromLevel(Level lvl)
        {
            List<Detector> detectors = new List<Detector>();

            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Level == lvl.Number));
            }
            return detectors;
        }

        /// <summary>
        /// g is the loaded level passed as object; the int key is ignored, so every detector
        /// outside that level is returned.
        /// </summary>
        List<Detector> GetDetector(object g, int dummy)
        {
            List<Detector> detectors = new List<Detector>();

            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Level != (g as Level).Number));
            }
            return detectors;
        }

        /// <summary>
        /// An unknown zone number yields an empty list instead of failing on Find.
        /// </summary>
        List<Detector> GetDetectorZone(object g, int zone)
        {
            List<Detector> detectors = new List<Detector>();

            if (mParameter.Zones.Exists(z => z.Number == zone))
            {
                detectors.AddRange(mParameter.Zones.Find(z => z.Number == zone).Detectors.FindAll(d => d.Level != (g as Level).Number));                
            }

            return detectors;
        }

        /// <summary>
        /// Detectors outside the loaded level whose Group equals the key; key 0 comes from the
        /// "none" pseudo-group.
        /// </summary>
        List<Detector> GetDetectorGroup(object g, int group)
        {
            List<Detector> detectors = new List<Detector>();

            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Level != (g as Level).Number && d.Group == group));
            }

            return detectors;
        }

        /// <summary>
        /// Matches on the detector type's TypeCode, the same value GetValueType reads from the
        /// catalogue entry.
        /// </summary>
        List<Detector> GetDetectorType(object g, int type)
        {
            List<Detector> detectors = new List<Detector>();

            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Level != (g as Level).Number && d.Type.TypeCode == type));
            }
            return detectors;
        }

        /// <summary>
        /// The level key comes from FillLevel, which never offers the loaded level, so the first
        /// condition only guards against a matching key.
        /// </summary>
        List<Detector> GetDetectorLevel(object g, int level)
        {
            List<Detector> detectors = new List<Detector>();

            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Level != (g as Level).Number && d.Level == level));
            }
            return detectors;
        }
        #endregion
        #region Level
        /// <summary>
        /// mLoading stays true for the whole load, so the text, threshold and filter assignments
        /// below are not saved back as user edits.
        /// </summary>
        void LoadLevel(Level lvl)
        {
            mLoading = true;
            mLevel = lvl;
            // A reserved level can be viewed but its name and thresholds cannot be changed.
            tbName.IsEnabled = !lvl.Reserved;
            tbName.Text = lvl.Name;

            // The first ThreshHold argument is the index that ValueChanged switches on: 0, 1, 2
            // and 4 map to ThreshHold2, 3, 4 and 6.
            ThreshHold t2 = new ThreshHold(0, lvl.ThreshHold2);
            t2.ValueChanged += ValueChanged;
            ThreshHold t3 = new ThreshHold(1, lvl.ThreshHold3);
            t3.ValueChanged += ValueChanged;
            ThreshHold t4 = new ThreshHold(2, lvl.ThreshHold4);
            t4.ValueChanged += ValueChanged;
            ThreshHold t6 = new ThreshHold(4, lvl.ThreshHold6);
            t6.ValueChanged += ValueChanged;
            ucBoundries.CanModify = !lvl.Reserved;
            ucBoundries.LoadValues(new List<ThreshHold>() { t2, t3, t4, t6 });

            lbDetectorsLevel.Items.Clear();
            foreach (Detector d in GetDetectorsFromLevel(lvl))
            {
                lbDetectorsLevel.Items.Add(d);
            }
            // Select-all stays off until the candidate list is rebuilt for this level.
            btnSelectAll.IsEnabled = false;

            // Resetting to -1 first forces a SelectionChanged even when index 0 was already
            // selected, so the candidates are rebuilt for the new level.
            cbFilterDetector.SelectedIndex = -1;
            cbFilterDetector.SelectedIndex = 0;
            mLoading = false;
        }

        /// <summary>
        /// Called by each ThreshHold with its index and new value. Saving is skipped while a level
        /// loads, so loading does not mark the parameter dirty.
        /// </summary>
        void ValueChanged(object sender, int number, int value)
        {
            #region Save value if not loading
            if (!mLoading)
            {
                switch (number)
                {
                    case 0:
                        mLevel.ThreshHold2 = value;
                        break;
                    case 1:
                        mLevel.ThreshHold3 = value;
                        break;
                    case 2:
                        mLevel.ThreshHold4 = value;
                        break;
                    case 4:
                        mLevel.ThreshHold6 = value;
                        break;
                }
                mParameter.Dirty = true;
            }
            #endregion
        }
        #endregion
        #region Levels
        /// <summary>
        /// Rebuilds the combo box in the order of mParameter.Levels; callers reselect afterwards
        /// because clearing drops the selection.
        /// </summary>
        void LoadLevels()
        {
            cbLevels.Items.Clear();
            foreach (Level lvl in mParameter.Levels)
            {
                cbLevels.Items.Add(lvl);
            }
        }

        private void CbLevels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbLevels.SelectedItem != null)
            {
                LoadLevel(cbLevels.SelectedItem as Level);
            }
            UpdateDetectorCount();
        }

        /// <summary>
        /// At most 10 levels are allowed. The new level takes the first free number from 4 to 10;
        /// for example, with levels 1, 2, 3, 4 and 6, it gets 5. If 4 to 10 are all taken, the
        /// number stays 0.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (mParameter.Levels.Count < 10)
            {
                int defaultValue = 0;
                for (int i = 4; i <= 10; i++)
                {
                    if (!mParameter.Levels.Exists(lvl => lvl.Number == i))
                    {
                        defaultValue = i;
                        break;
                    }
                }
                mParameter.Levels.Add(new Level(defaultValue));
                mParameter.Dirty = true;
                // Levels are kept sorted by Number, so the reloaded list shows them in numeric
                // order; the new level is then selected by its number.
                mParameter.Levels.Sort((x, y) => x.Number.CompareTo(y.Number));
                LoadLevels();
                cbLevels.SelectedItem = mParameter.Levels.FirstOrDefault(lvl => lvl.Number == defaultValue);
                return;
            }

            MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("level_max_x_error"), 10),
                Singleton<PcConfig>.Instance.GetString("error"),
                 MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Only a non-reserved level without detectors can be removed; otherwise an error lists up
        /// to 10 detector names, with "..." when there are more.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (mLevel != null)
            {
                if (!mLevel.Reserved)
                {
                    List<Detector> notRemovedDetectors = new List<Detector>();
                    foreach (Zone z in mParameter.Zones)
                    {
                        foreach (Detector d in z.Detectors)
                        {
                            if (d.Level == mLevel.Number)
                            {
                                notRemovedDetectors.Add(d);
                            }
                        }
                    }

                    //Check if none detector can be removed
                    if (notRemovedDetectors.Count > 0)
                    {
                        StringBuilder error = new StringBuilder();
                        error.AppendFormat(Singleton<PcConfig>.Instance.GetString("remove_level_x_y_error"), mLevel.Name, notRemovedDetectors.Count);
                        error.Append(System.Environment.NewLine);
                        for (int i = 0; i < notRemovedDetectors.Count && i < 10; i++)
                        {
                            error.Append(System.Environment.NewLine);
                            error.Append(notRemovedDetectors[i].FullName);
                        }
                        if (notRemovedDetectors.Count > 10)
                        {
                            error.Append(System.Environment.NewLine);
                            error.Append("...");
                        }

                        MessageBox.Show(error.ToString(), Singleton<PcConfig>.Instance.GetString("error"),
                         MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    if (MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"), mLevel.Name),
                        Singleton<PcConfig>.Instance.GetString("warning"),
                        MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        // The selection keeps the same position, or moves one back when the last
                        // level was removed. For example, removing index 4 of 5 leaves 4 levels
                        // and selects index 3.
                        int removedIndex = cbLevels.SelectedIndex;
                        mParameter.Levels.Remove(mLevel);
                        LoadLevels();
                        cbLevels.SelectedIndex = removedIndex < mParameter.Levels.Count ? removedIndex : removedIndex - 1;
                        mParameter.Dirty = true;
                    }
                    return;
                }

                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("remove_level_error"),
                Singleton<PcConfig>.Instance.GetString("error"),
                 MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returning false while loading also keeps the tbName.Text assignment in LoadLevel from
        /// being handled as a rename.
        /// </summary>
        bool ChangeNameCheck()
        {
            // With no level loaded there is no name to change.
            return !mLoading && mLevel != null;
        }

        /// <summary>
        /// Invalid text only shows the validation state. A valid value equal to the current name
        /// does not mark the parameter dirty.
        /// </summary>
        void ChangeNameCallBack(bool valid, string value)
        {
            SetValidation(tbName, valid);
            if (valid && !value.Equals(mLevel.Name))
            {
                mLevel.Name = value;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// The combo box shows FullName, so the level is deselected, reselected and refreshed to
        /// show the new name. Reselecting reloads the level and resets tbName.Text, so the cursor
        /// position is saved and restored.
        /// </summary>
        void ChangeNameDone()
        {
            int cursor = tbName.CursorPosition;
            cbLevels.SelectedIndex = -1;
            cbLevels.SelectedItem = mLevel;
            cbLevels.Items.Refresh();
            tbName.CursorPosition = cursor;
        }
        #endregion

        /// <summary>
        /// Filling cbFilterValue sets its selection, and cbFilterValue_SelectionChanged then lists
        /// the candidates.
        /// </summary>
        private void cbFilterDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no level loaded there is no level to fill candidates for.
            if (cbFilterDetector.SelectedIndex != -1 && mLevel != null)
            {
                (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).FillFilter();
            }
        }

        /// <summary>
        /// The key is 0 when no value item is selected. The candidate list is rebuilt from scratch
        /// each time, and select-all is enabled only if it has entries.
        /// </summary>
        private void cbFilterValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbFilterDetector.SelectedIndex != -1)
            {
                int value = 0;
                if (cbFilterValue.SelectedItem != null)
                {
                    value = (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).GetValue(cbFilterValue.SelectedItem);
                }

                lbDetectorsNotLevel.Items.Clear();
                foreach (Detector d in (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).FillValue(mLevel, value))
                {
                    lbDetectorsNotLevel.Items.Add(d);
                }
                btnSelectAll.IsEnabled = lbDetectorsNotLevel.Items.Count > 0;
            }
        }

        /// <summary>
        /// The detector array travels in the FileDrop format. A drop is taken only when every item
        /// is a Detector, so a real file drop or a mixed payload is ignored.
        /// </summary>
        private void lbDetectorsLevel_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                object[] dropped = e.Data.GetData(DataFormats.FileDrop) as object[];
                if (dropped != null && dropped.All(o => o is Detector))
                {
                    SetDetectorLevel(dropped);
                }
            }
        }

        /// <summary>
        /// Any mouse move with the left button down starts a move drag of the current selection;
        /// DoDragDrop returns once the drop completes or is cancelled.
        /// </summary>
        private void lbDetectorsNotLevel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                object[] selection = new object[lbDetectorsNotLevel.SelectedItems.Count];
                lbDetectorsNotLevel.SelectedItems.CopyTo(selection, 0);
                DragDrop.DoDragDrop(this, new DataObject(DataFormats.FileDrop, selection), DragDropEffects.Move);
            }
        }

        /// <summary>
        /// The selection is copied into an array first, because SetDetectorLevel removes items from
        /// the list it came from.
        /// </summary>
        private void btnAddToLevel_Click(object sender, RoutedEventArgs e)
        {
            object[] selections = new object[lbDetectorsNotLevel.SelectedItems.Count];
            lbDetectorsNotLevel.SelectedItems.CopyTo(selections, 0);
            SetDetectorLevel(selections);
        }

        /// <summary>
        /// Selecting all candidates also enables the add button through the selection handler
        /// below.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            lbDetectorsNotLevel.SelectAll();
        }

        /// <summary>
        /// The add button is usable only while at least one candidate is selected.
        /// </summary>
        private void lbDetectorsNotLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnAddToLevel.IsEnabled = lbDetectorsNotLevel.SelectedItems.Count > 0;
        }
        #endregion
    }
}
