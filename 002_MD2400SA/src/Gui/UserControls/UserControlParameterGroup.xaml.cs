/*
 * Edits the detector groups of a ParameterSA in a WPF control. The control has a group picker,
 * name and delayed-evacuation fields, a list of the detectors already in the group, and a list of
 * candidate detectors chosen through a filter. Selecting a group runs LoadGroup, which resets the
 * filter combo box. cbFilterDetector_SelectionChanged then calls the chosen filter's FillFilter to
 * populate cbFilterValue. cbFilterValue_SelectionChanged maps the chosen value to an int with
 * GetValue and lists candidates with FillValue. mLoading blocks write-back while model values are
 * pushed into controls, and every user edit sets mParameter.Dirty.
 */
using MisaVia;
using MisaVia.Detector;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlParameterGroup.xaml
    /// </summary>
    public partial class UserControlParameterGroup : UserControlLanguageValidate
    {
        /// <summary>
        /// Model being edited: groups, zones and levels are all read from it, and every change
        /// marks it Dirty.
        /// </summary>
        private ParameterSA mParameter;
        /// <summary>
        /// Group currently shown; FillGroup, SetDetectorGroups and the property handlers read its
        /// Number and fields.
        /// </summary>
        private Group mGroup;

        /// <summary>
        /// True only while code writes model values into controls, so ChangeNameCheck and
        /// CbEvacDelayed_Checked do not treat those writes as user edits.
        /// </summary>
        private bool mLoading;
        /// <summary>
        /// When true, LoadGroup starts each group on filter entry 2 ("group") instead of entry 0
        /// ("none").
        /// </summary>
        private bool mWizard;

        public UserControlParameterGroup(ParameterSA parameter, bool wizard = false)
        {            
            InitializeComponent();

            mParameter = parameter;
            mLoading = false;
            mWizard = wizard;

            // UserControlValidate
            CheckValid += UserControlParameterGroup_CheckValid;

            // The combo box is filled before the SelectionChanged handler is attached, and the
            // handler is attached before LoadFirstGroup so that selecting index 0 loads that
            // group.
            LoadGroups();
            LoadChangedEvents();

            // With no groups, LoadFirstGroup calls the selection handler directly to disable the
            // name and checkbox fields and clear the count.
            LoadFirstGroup();

            // Filter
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
        }


        #region UserControlValidate
        /// <summary>
        /// The flag i is applied to the group selector and both add/remove buttons together.
        /// </summary>
        private void UserControlParameterGroup_CheckValid(object sender, bool i)
        {
            cbGroups.IsEnabled = i;
            btnAdd.IsEnabled = i;
            btnRemove.IsEnabled = i;
        }
        #endregion


        /// <summary>
        /// Re-reads every caption and tooltip from the string table so that a language switch
        /// updates the control in place.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            lblSelection.Content = Singleton<PcConfig>.Instance.GetString("selection");
            lblFilterDetector.Content = Singleton<PcConfig>.Instance.GetString("filter");

            btnAddSingleText.Text = Singleton<PcConfig>.Instance.GetString("add");
            btnAddText.Text = Singleton<PcConfig>.Instance.GetString("add_range");
            btnRemoveText.Text = Singleton<PcConfig>.Instance.GetString("remove");
            lblProperties.Content = Singleton<PcConfig>.Instance.GetString("properties");

            lblName.Content = Singleton<PcConfig>.Instance.GetString("name");

            // The asterisk ties the checkbox to the footnote label, which the mouse-enter handler
            // colours red.
            cbEvacDelayed.Content = $"{Singleton<PcConfig>.Instance.GetString("evacuation_delayed")}*";
            lblEvacDelayed.Content = $"*{Singleton<PcConfig>.Instance.GetString("error_send_parameters_evac_delayed")}";

            lblDetectors.Content = Singleton<PcConfig>.Instance.GetString("detectors");
            lblCurrentGroup.Content = Singleton<PcConfig>.Instance.GetString("current_group");
            btnAddToGroupText.Text = Singleton<PcConfig>.Instance.GetString("add_to_group");
            btnSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all");

            ttAddGroup.Content = Singleton<PcConfig>.Instance.GetString("add_group_tt");
            ttAddSingleGroup.Content = Singleton<PcConfig>.Instance.GetString("add_group_single_tt");
            ttRemoveGroup.Content = Singleton<PcConfig>.Instance.GetString("remove_group_tt");
            tbName.ToolTipTextBox = Singleton<PcConfig>.Instance.GetString("group_name_tt");
            tbName.ToolTipImage = Singleton<PcConfig>.Instance.GetString("invalid_value");
            ttGroupEvacDelayed.Content = Singleton<PcConfig>.Instance.GetString("group_evac_delayed_tt");
            ttFilterName.Content = Singleton<PcConfig>.Instance.GetString("filter_name_tt");
            ttFilterValue.Content = Singleton<PcConfig>.Instance.GetString("filter_value_tt");
            ttAddDetector.Content = Singleton<PcConfig>.Instance.GetString("add_detector_group_tt");
            ttSelectAll.Content = Singleton<PcConfig>.Instance.GetString("select_all_detector_tt");
        }



        #region Load
        /// <summary>
        /// Rebuilds the combo box in the order of mParameter.Groups; clearing drops the current
        /// selection, so callers that add or remove groups reselect afterwards.
        /// </summary>
        public void LoadGroups()
        {
            cbGroups.Items.Clear();
            foreach (Group g in mParameter.Groups)
            {
                cbGroups.Items.Add(g);
            }
        }

        /// <summary>
        /// The null sender and args are acceptable because CbGroups_SelectionChanged reads only
        /// cbGroups itself.
        /// </summary>
        public void LoadFirstGroup()
        {
            if (mParameter.Groups.Count == 0)
            {
                CbGroups_SelectionChanged(null, null);
                return;
            }

            cbGroups.SelectedIndex = 0;
        }

        /// <summary>
        /// Matches by Number rather than by reference, so a Group object from elsewhere selects the
        /// instance held in mParameter.Groups; with no match, Find returns null and the selection
        /// is cleared.
        /// </summary>
        public void LoadGroupExtern(Group group)
        {
            cbGroups.SelectedItem = mParameter.Groups.Find(g => g.Number == group.Number);
        }


        private void LoadChangedEvents()
        {
            // Contorl
            cbGroups.SelectionChanged += CbGroups_SelectionChanged;
            // Properties

            cbGroups.DisplayMemberPath = "FullName";
            // tbName receives three callbacks: ChangeNameCheck gates change handling,
            // ChangeNameCallBack receives validity and text, and ChangeNameDone runs when its
            // timer elapses.
            tbName.MaxLength = Constants.GROUP_MAX_LENGTH;
            tbName.TextChangedCheck = ChangeNameCheck;
            tbName.CallBack = ChangeNameCallBack;
            tbName.TimerElapsed = ChangeNameDone;

            // Bool
            cbEvacDelayed.Checked += CbEvacDelayed_Checked;
            // One handler serves both events because it reads IsChecked instead of assuming the
            // direction.
            cbEvacDelayed.Unchecked += CbEvacDelayed_Checked;

            // Filter
            cbFilterDetector.DisplayMemberPath = "Name";
        }

        /// <summary>
        /// Loads g into the editor fields and the in-group list, then restarts the candidate filter
        /// for it.
        /// </summary>
        private void LoadGroup(Group g)
        {
            mLoading = true;
            mGroup = g;
            tbName.Text = g.Name;
            cbEvacDelayed.IsChecked = g.EvacDelayed;
            lbDetectorsGroup.Items.Clear();

            // Detectors arrive grouped by zone, in the order they are stored within each zone.
            List<Detector> detectors = GetDetectorsFromGroup(g);
            foreach (Detector d in detectors)
            {
                lbDetectorsGroup.Items.Add(d);
            }
            // Stays disabled until cbFilterValue_SelectionChanged finds at least one candidate.
            btnSelectAll.IsEnabled = false;

            // Setting -1 first guarantees a real selection change even when the same filter was
            // already chosen, so FillFilter reruns for the new group. Candidates exclude the
            // current group, so the old list would be stale.
            cbFilterDetector.SelectedIndex = -1;
            cbFilterDetector.SelectedIndex = mWizard ? 2 : 0;

            mLoading = false;
        }

        
        #endregion



        #region Filter
        #region Fill
        /// <summary>
        /// Shows a single "---" placeholder; DisplayMemberPath is emptied so the plain string is
        /// displayed, and GetValueNone ignores the entry anyway.
        /// </summary>
        private void FillNone()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = string.Empty;
            cbFilterValue.Items.Add("---");
            cbFilterValue.SelectedIndex = 0;
        }

        private void FillZone()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            foreach (Zone z in mParameter.Zones)
            {
                cbFilterValue.Items.Add(z);
            }
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// The synthetic Group(0) entry yields key 0 through GetValueGroup, so GetDetectorGroup
        /// then lists detectors whose Group is 0. The current group is left out because its
        /// detectors are already in the other list.
        /// </summary>
        private void FillGroup()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";
            cbFilterValue.Items.Add(new Group(0) { Name = Singleton<PcConfig>.Instance.GetString("none") });

            foreach (Group g in mParameter.Groups.FindAll(g => g.Number != mGroup.Number))
            {
                cbFilterValue.Items.Add(g);
            }
            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Offers only the types that would produce candidates. For example, if the detectors
        /// outside the group have type codes 5, 5 and 7, codes is [5, 5, 7] and the types with
        /// codes 5 and 7 are listed in PcConfig order.
        /// </summary>
        private void FillType()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "Name";

            var codes = new List<int>();
            foreach (Zone z in mParameter.Zones)
            {
                foreach (Detector d in z.Detectors)
                {
                    if (d.Group != mGroup.Number)
                    {
                        codes.Add(d.Type.TypeCode);
                    }
                }
            }

            // Duplicates in codes are harmless because the lambda only tests membership.
            foreach (DetectorType d in Singleton<PcConfig>.Instance.Detectors.FindAll(d => codes.Distinct().Contains(d.TypeCode)))
            {
                cbFilterValue.Items.Add(d);
            }
            cbFilterValue.SelectedIndex = 0;
        }

        private void FillLevel()
        {
            cbFilterValue.Items.Clear();
            cbFilterValue.DisplayMemberPath = "FullName";

            foreach (Level l in mParameter.Levels)
            {
                cbFilterValue.Items.Add(l);
            }
            cbFilterValue.SelectedIndex = 0;
        }
        #endregion




        /// <summary>
        /// Assigns the given detectors to mGroup. The array must hold only Detector objects, or
        /// Cast throws.
        /// </summary>
        private void SetDetectorGroups(object[] detectors)
        {
            List<Tuple<Detector, int>> changed = new List<Tuple<Detector, int>>();
            foreach (Detector d in detectors.Cast<Detector>().ToList())
            {
                // Each pair holds a detector and its target group number, in the form ChangeGroup
                // takes.
                changed.Add(Tuple.Create(d, mGroup.Number));
            }

            // The two list boxes are updated only when ChangeGroup returns false, while Dirty is
            // set either way.
            if (!mParameter.ChangeGroup(changed, false))
            {
                foreach (Tuple<Detector, int> c in changed)
                {
                    lbDetectorsNotGroup.Items.Remove(c.Item1);
                    lbDetectorsGroup.Items.Add(c.Item1);
                }
            }
            mParameter.Dirty = true;

            // Sorting the items view by Zone and then Address keeps newly moved detectors in place
            // among the existing ones.
            lbDetectorsGroup.Items.SortDescriptions.Clear();
            lbDetectorsGroup.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Zone", System.ComponentModel.ListSortDirection.Ascending));
            lbDetectorsGroup.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Address", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Shows the group's detector count as "(n)", or an empty label when no group has been
        /// loaded.
        /// </summary>
        private void UpdateDetectorCount()
        {
            string name = string.Empty;
            if (mGroup != null)
            {
                name = $"({mParameter.GetDetectorCountGroup(mGroup.Number)})";
            }

            lblDetectorCount.Content = name;
        }


        #region Filter      
        /// <summary>
        /// The "none" filter needs no key; GetDetector ignores the value.
        /// </summary>
        private int GetValueNone(object b)
        {
            return 0;
        }

        /// <summary>
        /// These mappers cast with as, so each must only receive entries filled by its own Fill
        /// method.
        /// </summary>
        private int GetValueZone(object b)
        {
            return (b as Zone).Number;
        }

        private int GetValueGroup(object b)
        {
            return (b as Group).Number;
        }

        private int GetValueType(object b)
        {
            return (b as DetectorType).TypeCode;
        }

        private int GetValueLevel(object b)
        {
            return (b as Level).Number;
        }


        private List<Detector> GetDetectorsFromGroup(Group g)
        {
            // Group
            List<Detector> detectors = new List<Detector>();
            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Group == g.Number));
            }
            return detectors;
        }

        /// <summary>
        /// The parameter is typed object to fit the FillValue delegate; it returns every detector
        /// outside the group.
        /// </summary>
        private List<Detector> GetDetector(object g, int dummy)
        {
            List<Detector> detectors = new List<Detector>();
            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Group != (g as Group).Number));
            }
            return detectors;
        }

        /// <summary>
        /// Exists is checked before Find, so an unknown zone number gives an empty list instead of
        /// a null dereference.
        /// </summary>
        private List<Detector> GetDetectorZone(object g, int zone)
        {
            List<Detector> detectors = new List<Detector>();
            if (mParameter.Zones.Exists(z => z.Number == zone))
            {
                detectors.AddRange(mParameter.Zones.Find(z => z.Number == zone).Detectors.FindAll(d => d.Group != (g as Group).Number));
            }
            return detectors;
        }

        /// <summary>
        /// With key 0 from FillGroup's "none" entry, this returns detectors whose Group is 0.
        /// </summary>
        private List<Detector> GetDetectorGroup(object g, int group)
        {
            List<Detector> detectors = new List<Detector>();
            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Group != (g as Group).Number && d.Group == group));
            }
            return detectors;
        }

        private List<Detector> GetDetectorType(object g, int type)
        {
            List<Detector> detectors = new List<Detector>();
            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Group != (g as Group).Number && d.Type.TypeCode == type));
            }
            return detectors;
        }

        private List<Detector> GetDetectorLevel(object g, int level)
        {
            List<Detector> detectors = new List<Detector>();
            foreach (Zone z in mParameter.Zones)
            {
                detectors.AddRange(z.Detectors.FindAll(d => d.Group != (g as Group).Number && d.Level == level));
            }
            return detectors;
        }
        #endregion
        #endregion




        #region Buttons
        #region Add
        /// <summary>
        /// When the selection is cleared, only the checkbox is reset, under mLoading so the model
        /// is not written. The name box and checkbox are disabled whenever nothing is selected.
        /// </summary>
        private void CbGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbGroups.SelectedItem != null)
            {
                LoadGroup(cbGroups.SelectedItem as Group);
            }
            else
            {
                mLoading = true;
                cbEvacDelayed.IsChecked = false;
                mLoading = false;
            }

            UpdateDetectorCount();

            // Buttons
            tbName.IsEnabled = cbGroups.SelectedItem != null;
            cbEvacDelayed.IsEnabled = cbGroups.SelectedItem != null;
        }


        /// <summary>
        /// Picks the lowest unused group number from 1 upward; for groups 1, 2 and 4 it picks 3.
        /// </summary>
        private void btnAddSingle_Click(object sender, RoutedEventArgs e)
        {
            if (mParameter.Groups.Count < Constants.MAX_GROUPS)
            {
                int defaultValue = 0;
                for (int i = 1; i <= Constants.MAX_GROUPS; i++)
                {
                    if (!mParameter.Groups.Exists(g => g.Number == i))
                    {
                        defaultValue = i;
                        break;
                    }
                }

                if (mParameter.AddGroups(new List<int>() { defaultValue }))
                {
                    mParameter.Dirty = true;
                    LoadGroups();
                    // Reselects by number because LoadGroups rebuilt the items.
                    cbGroups.SelectedItem = mParameter.Groups.FirstOrDefault(gr => gr.Number == defaultValue);
                }
            }
            else
            {
                MessageBox.Show($"{string.Format(Singleton<PcConfig>.Instance.GetString("group_max_x_error"), Constants.MAX_GROUPS)}", $"{Singleton<PcConfig>.Instance.GetString("error")}", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Suggests the lowest free number as the dialog default, with the range bounded by 1 and
        /// MAX_GROUPS.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (mParameter.Groups.Count < Constants.MAX_GROUPS)
            {
                int def = 0;
                for (int i = 1; i <= Constants.MAX_GROUPS; i++)
                {
                    if (!mParameter.Groups.Exists(g => g.Number == i))
                    {
                        def = i;
                        break;
                    }
                }

                WindowSelectRange w = new WindowSelectRange("add_groups", 1, Constants.MAX_GROUPS, def) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                if (w.ShowDialog() == true)
                {
                    // Computes the group total after merging, counting numbers that already exist
                    // once. With existing groups {1, 2, 3} and chosen numbers {3, 4}, that is 2 +
                    // 2 = 4.
                    if (mParameter.Groups.Count(g => !w.Values.Contains(g.Number)) + w.Values.Count > Constants.MAX_GROUPS)
                    {
                        MessageBox.Show($"{string.Format(Singleton<PcConfig>.Instance.GetString("group_max_x_error"), Constants.MAX_GROUPS)}", $"{Singleton<PcConfig>.Instance.GetString("error")}", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    if (mParameter.AddGroups(w.Values))
                    {
                        mParameter.Dirty = true;
                        LoadGroups();
                        // Selects the group for the first chosen number.
                        cbGroups.SelectedItem = mParameter.Groups.FirstOrDefault(gr => gr.Number == w.Values[0]);
                    }
                }
            }
            else
            {
                MessageBox.Show($"{string.Format(Singleton<PcConfig>.Instance.GetString("group_max_x_error"), Constants.MAX_GROUPS)}", $"{Singleton<PcConfig>.Instance.GetString("error")}", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        #region Remove
        /// <summary>
        /// Refuses to remove a group that detectors reference as Group or GroupDependant, listing
        /// at most ten of them followed by "...". Otherwise it removes the group only after a Yes
        /// answer.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Check for detectors in group
            if (mGroup != null)
            {
                var detectors = new List<Detector>();
                foreach (Zone z in mParameter.Zones)
                {
                    foreach (Detector d in z.Detectors)
                    {
                        if (d.Group == mGroup.Number || d.GroupDependant == mGroup.Number)
                        {
                            detectors.Add(d);
                        }
                    }
                }

                if (detectors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Singleton<PcConfig>.Instance.GetString("remove_group_x_y_error"), mGroup.Name, detectors.Count);
                    sb.Append(Environment.NewLine);
                    for (int i = 0; i < detectors.Count && i < 10; i++)
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append(detectors[i].FullName);
                    }

                    if (detectors.Count > 10)
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append("...");
                    }

                    MessageBox.Show(sb.ToString(), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"), mGroup.Name), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    int selected = cbGroups.SelectedIndex;

                    mParameter.Groups.Remove(mGroup);
                    LoadGroups();

                    // Set new selected
                    cbGroups.SelectedIndex = (selected < mParameter.Groups.Count) ? selected : selected - 1;

                    // Finished
                    mParameter.Dirty = true;
                }
            }
        }
        #endregion
        #endregion





        #region Properties
        // Text
        private bool ChangeNameCheck()
        {
            // Returns false while LoadGroup writes the stored name into tbName.
            return !mLoading;
        }

        /// <summary>
        /// Writes the name only when it is valid and different, so unchanged text does not set
        /// Dirty.
        /// </summary>
        private void ChangeNameCallBack(bool valid, string value)
        {
            // Valdiation
            SetValidation(tbName, valid);

            if (valid && !value.Equals(mGroup.Name))
            {
                mGroup.Name = value;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Clearing and restoring the selection reruns CbGroups_SelectionChanged and LoadGroup, and
        /// Refresh redraws the changed FullName. LoadGroup rewrites tbName.Text, so the cursor
        /// position is saved and restored around this.
        /// </summary>
        private void ChangeNameDone()
        {
            int index = tbName.CursorPosition;

            cbGroups.SelectedIndex = -1;
            cbGroups.SelectedItem = mGroup;
            cbGroups.Items.Refresh();
            tbName.CursorPosition = index;
        }

        // Combobox
        private void cbControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// GetValueOrDefault stores an indeterminate checkbox as false.
        /// </summary>
        private void CbEvacDelayed_Checked(object sender, RoutedEventArgs e)
        {
            if (!mLoading)
            {
                mGroup.EvacDelayed = cbEvacDelayed.IsChecked.GetValueOrDefault();
                mParameter.Dirty = true;
            }
        }

        private void cbEvacDelayed_MouseEnter(object sender, MouseEventArgs e)
        {
            lblEvacDelayed.Foreground = new SolidColorBrush(Colors.Red);
        }

        private void cbEvacDelayed_MouseLeave(object sender, MouseEventArgs e)
        {
            lblEvacDelayed.Foreground = new SolidColorBrush(Colors.Black);
        }
        #endregion




        #region Detectors
        /// <summary>
        /// Index -1 occurs during LoadGroup's reset step and is skipped.
        /// </summary>
        private void cbFilterDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbFilterDetector.SelectedIndex != -1)
            {
                (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).FillFilter();
            }
        }

        /// <summary>
        /// Uses key 0 when no value is selected, then rebuilds the candidate list for mGroup and
        /// enables Select All only when the list is not empty.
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
                lbDetectorsNotGroup.Items.Clear();
                foreach (Detector d in (cbFilterDetector.SelectedItem as ValueFilter<Detector, int>).FillValue(mGroup, value))
                {
                    lbDetectorsNotGroup.Items.Add(d);
                }
                btnSelectAll.IsEnabled = lbDetectorsNotGroup.Items.Count > 0;
            }
        }

        /// <summary>
        /// Takes the object array that lbDetectorsNotGroup_MouseMove packs under the FileDrop
        /// format, and accepts it only when every element is a Detector.
        /// </summary>
        private void lbDetectorsGroup_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                object[] dropped = e.Data.GetData(DataFormats.FileDrop) as object[];
                if (dropped != null && dropped.All(o => o is Detector))
                {
                    SetDetectorGroups(dropped);
                }
            }
        }


        /// <summary>
        /// Drags a snapshot of the selected candidates whenever the left button is held; DoDragDrop
        /// blocks until the drop completes.
        /// </summary>
        private void lbDetectorsNotGroup_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var detectors = new object[lbDetectorsNotGroup.SelectedItems.Count];
                lbDetectorsNotGroup.SelectedItems.CopyTo(detectors, 0);

                DragDrop.DoDragDrop(this, new DataObject(DataFormats.FileDrop, detectors), DragDropEffects.Move);
            }
        }

        private void btnAddToGroup_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selection into an array because SetDetectorGroups removes items from the
            // list whose SelectedItems would otherwise be enumerated.
            object[] detectors = new object[lbDetectorsNotGroup.SelectedItems.Count];
            lbDetectorsNotGroup.SelectedItems.CopyTo(detectors, 0);

            SetDetectorGroups(detectors);

            // Reset Count
            UpdateDetectorCount();
            mParameter.Dirty = true;
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            lbDetectorsNotGroup.SelectAll();
        }

        /// <summary>
        /// Add to Group is enabled only while at least one candidate is selected.
        /// </summary>
        private void lbDetectorsNotGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnAddToGroup.IsEnabled = lbDetectorsNotGroup.SelectedItems.Count > 0;
        }
        #endregion
    }
}
