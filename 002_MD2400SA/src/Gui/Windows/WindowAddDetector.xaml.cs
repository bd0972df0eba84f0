/*
 * Builds a dialog that shows every free address of one zone as a clickable tile and lets the user
 * pick a set of them to add as detectors to that zone. Changing the zone rebuilds the tile grid
 * and empties the selection, whose Border list is the only state that Apply reads. Tiles are
 * toggled by plain clicks, by Shift-click ranges that run from the last plainly clicked tile, or
 * by the Start/Stop range buttons. After every change the texts are refreshed through
 * LanguageChanged so the Apply button shows the current count. Apply turns the selected tiles into
 * Detector objects and passes them to the project in one call.
 */
using MD2400SA.Data;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowAddDetector : WindowLanguage
    {
        private bool mShift;         // Shift is pressed
        /// <summary>
        /// Zone number and address of the last plainly clicked tile, used as the anchor of a
        /// Shift-click range; null until such a click.
        /// </summary>
        private Tuple<int,int> mShiftFirst;   // first selection 
        private Tuple<int, int> mShiftLast;    // last selection
        private ParameterSA mParameters; // communal link to the current project
        /// <summary>
        /// The real selection state: tile Borders whose Tag holds an address, kept in the order
        /// they were selected; the tile colours only mirror it.
        /// </summary>
        private List<Border> mSelectionDetectors;       // list of currently selected detectors

        public int Zone
        {
            get
            {
                return (this.cbZone.SelectedItem as Zone).Number;
            }
        }

        public WindowAddDetector(ParameterSA parameters,int zone): base(false, false)
        {
            InitializeComponent();
            mParameters = parameters;
            mSelectionDetectors = new List<Border>();
            mShift = false;
            mShiftFirst = null;
            mShiftLast = null; 
            this.cbZone.DisplayMemberPath = "FullName";
            foreach(Zone z in mParameters.Zones)
            {
                cbZone.Items.Add(z);
            }            
            // The handler is attached before the initial selection is set, so setting
            // SelectedIndex or SelectedItem below already builds the tile grid.
            cbZone.SelectionChanged += CbZone_SelectionChanged;
            // A zone of 0 selects the first zone in the list.
            if (zone == 0)
            {
                cbZone.SelectedIndex = 0;
            }
            else
            {
                cbZone.SelectedItem = mParameters.Zones.Find((z) => { return z.Number == zone; });
            }
            PreviewKeyDown += new KeyEventHandler(WindowAddDetector_PreviewKeyDown);
            PreviewKeyUp += WindowAddDetector_PreviewKeyUp;
        }

        /// <summary>
        /// Also serves as the refresh after each selection change, because the Apply caption is
        /// formatted with the current number of selected tiles.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            this.Title = PcConfig.Instance.GetString("add_detectors");
            lblZone.Content = PcConfig.Instance.GetString("zone");
            lblRange.Content = PcConfig.Instance.GetString("range");      
            lblSelection.Content = PcConfig.Instance.GetString("selection");
            btnAddToSelectionText.Text = PcConfig.Instance.GetString("add_to_selection");
            btnRemoveFromSelectionText.Text = PcConfig.Instance.GetString("remove_from_selection");
            this.btnApply.Content = string.Format(PcConfig.Instance.GetString("add_x_detectors"), mSelectionDetectors.Count);       
            ttStart.Content = PcConfig.Instance.GetString("start_selection_tt");
            ttStop.Content = PcConfig.Instance.GetString("stop_selection_tt");
            ttAddSelection.Content = PcConfig.Instance.GetString("add_to_selection_tt");
            ttRemoveSelection.Content = PcConfig.Instance.GetString("remove_from_selection_tt");
        }
        /// <summary>
        /// Releasing any key, not only Shift, ends Shift mode and drops both anchors, so each Shift
        /// range needs a fresh plain click first.
        /// </summary>
        private void WindowAddDetector_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            mShift = false;
            mShiftFirst = null;
            mShiftLast = null;
        }

        private void WindowAddDetector_PreviewKeyDown(object sender,KeyEventArgs e)
        {
            if (e.Key.Equals(Key.LeftShift) || e.Key.Equals(Key.RightShift))
            {
                if (!mShift) 
                    mShift   = true;                
            }
        }

        /// <summary>
        /// Toggles a tile by default; addonly stops a selected tile from being cleared and
        /// removeonly stops a free tile from being selected, which the range buttons use.
        /// </summary>
        private void ManageSelection(Border b,bool addonly,bool removeonly)
        {
            if (mSelectionDetectors.Contains(b))
            {
                if (!addonly)
                {
                    ManageSelectionDirect(b, false);
                }
            }
            else
            {
                if(!removeonly)
                    ManageSelectionDirect(b,true);
            }
        }

        /// <summary>
        /// Does nothing when the tile is already in the requested state, so callers can apply it to
        /// a whole range without checking first.
        /// </summary>
        private void ManageSelectionDirect(Border b, bool add)
        {
            if (add)
            {
                if (!mSelectionDetectors.Contains(b))
                {
                    mSelectionDetectors.Add(b);
                    b.Background = new SolidColorBrush(Color.FromRgb(89, 145, 58));
                    (b.Child as Label).Foreground = new SolidColorBrush(Colors.White);
                }
            }
            else
            {
                if (mSelectionDetectors.Contains(b))
                {
                    mSelectionDetectors.Remove(b);
                    // Clearing restores the same background a new tile gets when the grid is
                    // built.
                    b.Background = new SolidColorBrush(Constants.SelectionColor);
                    (b.Child as Label).Foreground = new SolidColorBrush(Colors.Black);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid for the newly chosen zone. The old tiles are discarded, so the
        /// selection is emptied along with them; otherwise Apply would add addresses from the
        /// previous zone.
        /// </summary>
        private void CbZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<int> addresses = new List<int>();
            for(int i = 1; i <= ParameterSA.MAX_ADDRESS_SOTERIA;i++)
            {
                // An address gets a tile only when FreeValidAddress returns true for it.
                if(mParameters.FreeValidAddress(this.cbZone.SelectedIndex+1,i,true,true))                
                    addresses.Add(i);
            }
            mSelectionDetectors.Clear();
            this.pnlSelectDetectors.Children.Clear();
            // Lays out the tiles in rows of up to 20, taking each address from the front of the
            // list; for example, 45 free addresses give rows of 20, 20 and 5.
            while (addresses.Count > 0)
            {
                StackPanel pnl = new StackPanel();
                pnl.Orientation = Orientation.Horizontal;
                pnl.Background = new SolidColorBrush(Colors.White);
                for (int i = 0; (i < 20) && (addresses.Count > 0); i++)
                {
                    var content = new Label();
                    content.Content = addresses[0];
                    content.HorizontalContentAlignment = HorizontalAlignment.Center;
                    content.VerticalContentAlignment = VerticalAlignment.Center;
                    Border list = new Border();
                    list.BorderThickness = new Thickness(0.5);
                    list.CornerRadius = new CornerRadius(3);
                    list.BorderBrush = new SolidColorBrush(Colors.Black);       
                    list.Background = new SolidColorBrush(Constants.SelectionColor);
                    list.Width = 40;
                    list.Height = 25;
                    list.MouseDown += Border_MouseDown;
                    list.Margin = new Thickness(2);
                    // The address is stored in Tag so that selection, range and Apply code can
                    // read it back from the Border.
                    list.Tag = addresses[0];
                    list.Child = content;
                    pnl.Children.Add(list);
                    addresses.RemoveAt(0);
                }
                this.pnlSelectDetectors.Children.Add(pnl);
            }
            // Shows the Apply count as 0 again after the selection was cleared.
            LanguageChanged(this);
        }

        /// <summary>
        /// A plain click toggles the tile and makes it the new anchor, whether it ends up selected
        /// or cleared.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            int zone = (this.cbZone.SelectedItem as Zone).Number;
            int address = (int)(sender as Border).Tag;
            if (!mShift) // Noch kein Shift gedrückt, also einfach den Melder auswählen
            {
                mShiftFirst = Tuple.Create(zone,address);                
                ManageSelection(sender as Border,false,false);
                LanguageChanged(this);
            }
            else
            {
                // A Shift-click with no anchor does nothing, and it does not set a new anchor
                // either.
                if (mShiftFirst != null)
                {
                    // The anchor is not replaced here, so further Shift-clicks all reach back to
                    // the same first tile.
                    mShiftLast = Tuple.Create(zone,address);               
                    if(mShiftFirst.Item1 == mShiftLast.Item1) // Only if zone is the same
                    {
                        List<int> range = GeneralUtilities.GetRange(mShiftFirst.Item2, mShiftLast.Item2);
                        foreach (StackPanel sp in this.pnlSelectDetectors.Children)
                        {
                            foreach (Border b in sp.Children)
                            {
                                int detectorModify = (int)b.Tag;
                                if (range.Contains(detectorModify))
                                {                                   
                                    // The shift anchor keeps its state as the reference; every
                                    // other address in the range takes the anchor's state,
                                    // selected or cleared together.
                                    ManageSelectionDirect(b, mSelectionDetectors.Exists((t) => { return (int)t.Tag == mShiftFirst.Item2; }));
                                }
                            }
                        }
                        LanguageChanged(this);
                    }                    
                }
            }
        }

        /// <summary>
        /// The check only changes the template and tooltip; the range buttons parse the text again
        /// on their own and do not read this result.
        /// </summary>
        private void tbStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            ToolTip tt = new ToolTip();
            tt.Content = PcConfig.Instance.GetString("invalid_value");
            bool valid = ValidationUtilities.ValidateNumber(tbStart.Text, 1, ParameterSA.MAX_ADDRESS_SOTERIA);
            tbStart.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            tbStart.ToolTip = valid ? null : tt;
        }


        private void tbStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            ToolTip tt = new ToolTip();
            tt.Content = PcConfig.Instance.GetString("invalid_value");
            bool valid = ValidationUtilities.ValidateNumber(tbStop.Text, 1, ParameterSA.MAX_ADDRESS_SOTERIA);
            tbStop.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            tbStop.ToolTip = valid ? null : tt;
        }

        /// <summary>
        /// Only selects: tiles in the range that are already selected stay selected. Addresses in
        /// the range that have no tile are skipped. Nothing changes unless both boxes parse as
        /// integers.
        /// </summary>
        private void btnAddToSelection_Click(object sender, RoutedEventArgs e)
        {
            int start, stop;
            bool sSet = int.TryParse(this.tbStart.Text, out start);
            bool eSet = int.TryParse(this.tbStop.Text, out stop);
            if (sSet && eSet)
            {
                List<int> range = GeneralUtilities.GetRange(start, stop);
                foreach (StackPanel sp in this.pnlSelectDetectors.Children)
                    foreach (Border b in sp.Children)
                        if (range.Contains((int)b.Tag))
                            ManageSelection(b, true,false);
            }
            LanguageChanged(this);
        }

        /// <summary>
        /// The mirror of the add button: it only clears tiles in the range and never selects one.
        /// </summary>
        private void btnRemoveFromSelection_Click(object sender, RoutedEventArgs e)
        {
            int start, stop;
            bool sSet = int.TryParse(this.tbStart.Text, out start);
            bool eSet = int.TryParse(this.tbStop.Text, out stop);
            if (sSet && eSet)
            {
                List<int> range = GeneralUtilities.GetRange(start, stop);
                foreach (StackPanel sp in this.pnlSelectDetectors.Children)
                    foreach (Border b in sp.Children)
                        if (range.Contains((int)b.Tag))
                            ManageSelection(b,false,true);
            }
            LanguageChanged(this);
        }

        /// <summary>
        /// The detectors are built in the order the tiles were selected, each with its tile's
        /// address and the current zone number.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            List<Detector> detectortoadd = new List<Detector>();            
            foreach(Border b in mSelectionDetectors)
            {
                detectortoadd.Add(new Detector((int)b.Tag,(this.cbZone.SelectedItem as Zone).Number));
            }
            // The project is marked as changed only when AddDetectors reports success. The window
            // closes either way, so a failed add is not shown here.
            if (mParameters.AddDetectors((this.cbZone.SelectedItem as Zone).Number, detectortoadd, false , false ,false))
            {
                mParameters.Dirty = true;
            }           
            Close();
        }
    }
}
