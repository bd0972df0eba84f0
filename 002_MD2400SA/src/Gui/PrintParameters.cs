/*
 * Builds WPF element trees that show one panel configuration held in a ParameterSA.
 * GetParameterGui returns an interactive tree of header and body pairs for zones, groups, levels,
 * controls and options. Each header's image collapses or expands its body, and clicking an item
 * passes the item's Tag to the caller's callback. GetParameterGuiPrint returns a flat list of
 * rows, most with fixed heights, chosen by a bit mask. Both read the column lists built in the
 * constructor. The detector column list is also handed to context menus whose callbacks,
 * FillDetectorPanels or RefillPanelPrint, rebuild the detector tables from the current column set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using MisaVia;
using MisaVia.Detector;
using MD2400SA.Data;
using MD2400SA.Gui.ContextMenus;
using MD2400SA.Gui.Convertor;
using MD2400SA.Data.Gui;
using System.Collections.ObjectModel;
using MisaVia.Protocol;

namespace MD2400SA.Gui
{
    /// <summary>
    /// Holds the column layouts for the detector, detector-type, group and level tables, plus the
    /// detector panels of the latest on-screen build. The column lists are fields, so a column
    /// choice made through a context menu persists into later builds made by the same instance.
    /// </summary>
    public class PrintParameters
    {
        /// <summary>
        /// Receives the Tag of whatever item the user pressed. That Tag can be a Zone, a Group, a
        /// Level, the first DriverLine of a control, a Detector, or the ParameterSA itself for the
        /// options header. The callback gets it as a plain object and must work out the type
        /// itself.
        /// </summary>
        private Action<Object> mLoadComponent;
        /// <summary>
        /// Detector table columns, in display order. Each entry has a language tag for the header,
        /// a pixel width, and a Flag that picks the detector property shown by the switch
        /// statements below. Headers are drawn slanted for entries whose Rotate is set.
        /// </summary>
        private List<SelectionGui> mDetectorSelections;
        /// <summary>
        /// Columns of the printed detector-type count table. The switch that fills them maps Flag 0
        /// to the count and Flag 2 to the type name.
        /// </summary>
        private List<SelectionGui> mDetectorTypeSelections;
        /// <summary>
        /// Group table columns. Flag selects the group property shown in each cell.
        /// </summary>
        private List<SelectionGui> mGroupSelections;
        /// <summary>
        /// Level table columns. Flag selects the number, the name, a threshold band or the detector
        /// count.
        /// </summary>
        private List<SelectionGui> mLevelSelections;
        /// <summary>
        /// One entry per zone that has detectors, filled during the most recent GetParameterGui
        /// call. FillDetectorPanels walks this list to redraw every on-screen detector table after
        /// a column change.
        /// </summary>
        private List<DetectorGuiParameters> mDetectorGui;

        /// <summary>
        /// Stores the click callback and builds the four column lists. Position in a list sets a
        /// column's place on screen, and Flag sets what the column shows. Reordering the Add calls
        /// therefore moves columns without changing their content.
        /// </summary>
        public PrintParameters(Action<Object> loadComponent)
        {
            mLoadComponent = loadComponent;
            mDetectorGui = new List<DetectorGuiParameters>();

            mDetectorSelections = new List<SelectionGui>();
            // The third argument is the switch case used for the cell. Example: "control" is the
            // sixth entry but has Flag 7, and "led" is the seventh but has Flag 9. List position
            // and Flag must not be confused.
            mDetectorSelections.Add(new SelectionGui("address", 50, 0));
            mDetectorSelections.Add(new SelectionGui("name", 200, 1));
            mDetectorSelections.Add(new SelectionGui("type", 230, 2));
            mDetectorSelections.Add(new SelectionGui("mode", 50, 3));
            mDetectorSelections.Add(new SelectionGui("behaviour", 200, 4));
            mDetectorSelections.Add(new SelectionGui("control", 100, 7));
            mDetectorSelections.Add(new SelectionGui("led", 50, 9));
            mDetectorSelections.Add(new SelectionGui("group", 30, 5, true));
            mDetectorSelections.Add(new SelectionGui("level", 30, 6, true));
            mDetectorSelections.Add(new SelectionGui("scans", 30, 8, true));
            mDetectorSelections.Add(new SelectionGui("evacuation_intervention_short", 30, 10, true));
            mDetectorSelections.Add(new SelectionGui("group_dependant_short", 30, 11, true));

            // Every detector column starts enabled. The filter icons test for any disabled column,
            // so they start hidden until a column is switched off.
            foreach (SelectionGui s in mDetectorSelections)
            {
                s.Enabled = true;
            }

            // The constructor sets Enabled only on the detector columns. These lists keep whatever
            // Enabled value SelectionGui gives them, and every table built from them filters on
            // Enabled.
            mDetectorTypeSelections = new List<SelectionGui>();
            mDetectorTypeSelections.Add(new SelectionGui("type", 250, 2));
            mDetectorTypeSelections.Add(new SelectionGui("count", 70, 0));

            // Flags 0, 1, 3 and 4 appear here. The group switch also has a case 2 for the group's
            // control, but no column carries Flag 2, so that branch is reached only if such an
            // entry is added.
            mGroupSelections = new List<SelectionGui>();
            mGroupSelections.Add(new SelectionGui("number", 70, 0));
            mGroupSelections.Add(new SelectionGui("name", 200, 1));
            mGroupSelections.Add(new SelectionGui("evacuation_delayed", 200, 3));
            mGroupSelections.Add(new SelectionGui("detector_count", 200, 4));

            // Flags 0 to 5, 7 and 8 appear here. The level switches also handle Flag 6 (the band
            // starting at threshold 5), but no column carries it, so that case stays idle unless
            // an entry with Flag 6 is added.
            mLevelSelections = new List<SelectionGui>();
            mLevelSelections.Add(new SelectionGui("number", 70, 0));
            mLevelSelections.Add(new SelectionGui("name", 200, 1));
            mLevelSelections.Add(new SelectionGui("fault", 80, 2));
            mLevelSelections.Add(new SelectionGui("rest", 80, 3));
            mLevelSelections.Add(new SelectionGui("prealarm", 80, 4));
            mLevelSelections.Add(new SelectionGui("alarm", 80, 5));
            mLevelSelections.Add(new SelectionGui("shortcircuit", 80, 7));
            mLevelSelections.Add(new SelectionGui("detector_count", 200, 8));
        }

        /// <summary>
        /// Returns header and body elements in pairs: each zone first, then the groups, levels and
        /// controls sections when their collections are non-empty, and finally the options section,
        /// which is always added. The caller is expected to stack them in this order. Each header's
        /// image has the body panel as its Tag, which is how Node_MouseDown finds what to collapse.
        /// </summary>
        public List<FrameworkElement> GetParameterGui(ParameterSA parameter)
        {
            List<FrameworkElement> elements = new List<FrameworkElement>();
            // Detector panels from an earlier build are dropped here. After this call, column
            // changes redraw only the panels created below, and older trees stop following the
            // column menu.
            mDetectorGui.Clear();
            foreach (Zone zone in parameter.Zones)
            {
                StackPanel zoneNode = new StackPanel { Orientation = Orientation.Horizontal };
                StackPanel zonePanel = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
                // The image's Tag is the body panel it toggles. Node_MouseDown swaps the icon and
                // flips that panel between Visible and Collapsed.
                Image imageZone = new Image { Tag = zonePanel, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
                imageZone.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
                RenderOptions.SetBitmapScalingMode(imageZone, BitmapScalingMode.HighQuality);
                zoneNode.Children.Add(imageZone);
                TextBlock tbZone = new TextBlock { Text = zone.FullName, FontSize = 15, FontWeight = FontWeights.SemiBold, TextDecorations = TextDecorations.Underline };
                tbZone.MouseEnter += new MouseEventHandler(MouseEnterTextBlock);
                tbZone.MouseLeave += new MouseEventHandler(MouseLeaveTextBlock);
                tbZone.PreviewMouseDown += new MouseButtonEventHandler(LoadComponent);
                // The zone object is the value LoadComponent forwards when the zone title is
                // pressed.
                tbZone.Tag = zone;
                tbZone.Margin = new Thickness(10);
                zoneNode.Children.Add(tbZone);
                // Produces text such as "<zone fault> = <active>, <resistance> = 47". The labels
                // come from the language table, and the resistance value is printed as stored.
                TextBlock tbZoneFault = new TextBlock { Text = string.Format("{0} = {1}, {2} = {3}", Singleton<PcConfig>.Instance.GetString("zone_fault"), Singleton<PcConfig>.Instance.GetString(zone.ZoneFault ? "active" : "inactive"), Singleton<PcConfig>.Instance.GetString("resistance"), zone.Resistance) };
                zonePanel.Children.Add(tbZoneFault);
                // A zone without detectors still gets its title and fault line, but no detectors
                // subtree and no entry in mDetectorGui.
                if (zone.Detectors.Count > 0)
                {
                    StackPanel detectorNode = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 10, 0, 10) };
                    StackPanel detectors = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
                    Image imageDetector = new Image { Tag = detectors, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
                    imageDetector.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
                    RenderOptions.SetBitmapScalingMode(imageDetector, BitmapScalingMode.HighQuality);
                    // The filter icon shows whenever at least one detector column is disabled.
                    // Visibility.Hidden keeps its space in the layout, so the header row does not
                    // shift when the icon appears.
                    Image imageFilter = new Image { Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("filter.png"), Visibility = mDetectorSelections.Count(ds => !ds.Enabled) > 0 ? Visibility.Visible : Visibility.Hidden };
                    RenderOptions.SetBitmapScalingMode(imageFilter, BitmapScalingMode.HighQuality);
                    // The entry must be registered before FillDetectorPanel runs, because that
                    // call below looks it up by zone. Registering it also lets FillDetectorPanels
                    // redraw this zone later.
                    mDetectorGui.Add(new DetectorGuiParameters(detectors, imageFilter, zone));
                    TextBlock tbDetectors = new TextBlock { Text = string.Format("{0} ({1})", Singleton<PcConfig>.Instance.GetString("detectors"), zone.Detectors.Count), TextDecorations = TextDecorations.Underline, Margin = new Thickness(10, 0, 0, 0) };
                    tbDetectors.MouseEnter += new MouseEventHandler(MouseEnterTextBlock);
                    tbDetectors.MouseLeave += new MouseEventHandler(MouseLeaveTextBlock);
                    // Pressing the detectors label opens its context menu directly. The menu gets
                    // the shared column list and FillDetectorPanels, with a null state argument. A
                    // change made in any zone's menu therefore redraws every registered zone.
                    tbDetectors.PreviewMouseDown += new MouseButtonEventHandler(TbDetector_MouseDown);
                    tbDetectors.ContextMenu = new ContextMenuDetectorSelection<DetectorGuiParameters>(mDetectorSelections, FillDetectorPanels, null);
                    detectorNode.Children.Add(imageDetector);
                    detectorNode.Children.Add(tbDetectors);
                    detectorNode.Children.Add(imageFilter);
                    // Find returns the first entry whose Zone is this zone object, which is the
                    // entry just added unless the same Zone instance occurs twice in
                    // parameter.Zones.
                    FillDetectorPanel(mDetectorGui.Find(dg => dg.Zone == zone));
                    zonePanel.Children.Add(detectorNode);
                    zonePanel.Children.Add(detectors);
                }
                elements.Add(zoneNode);
                elements.Add(zonePanel);
            }
            // The groups section shares one header row across all groups. Header labels and cell
            // WrapPanels both take their width from sel.Length, so the columns line up.
            if (parameter.Groups.Count > 0)
            {
                StackPanel groupNode = new StackPanel { Orientation = Orientation.Horizontal };
                StackPanel group = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
                Image imageGroup = new Image { Tag = group, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
                imageGroup.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
                RenderOptions.SetBitmapScalingMode(imageGroup, BitmapScalingMode.HighQuality);
                groupNode.Children.Add(imageGroup);
                TextBlock tbGroups = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("group"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(10) };
                groupNode.Children.Add(tbGroups);
                StackPanel groupHeader = new StackPanel { Orientation = Orientation.Horizontal };
                group.Children.Add(groupHeader);
                group.Children.Add(new Separator { Height = 0.5 });
                foreach (SelectionGui sel in mGroupSelections.FindAll(sel => sel.Enabled))
                {
                    Label header = new Label { Width = sel.Length, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };
                    groupHeader.Children.Add(header);
                }
                foreach (Group gr in parameter.Groups)
                {
                    // Hover handlers recolour the row's cells. They expect every child of the row
                    // to be a WrapPanel whose first child is a Label, which is what the loop below
                    // builds. The group object in Tag is passed on to LoadComponent.
                    StackPanel groupInfo = new StackPanel { Orientation = Orientation.Horizontal };
                    groupInfo.MouseEnter += new MouseEventHandler(MouseEnterPanel);
                    groupInfo.MouseLeave += new MouseEventHandler(MouseLeavePanel);
                    groupInfo.Tag = gr;
                    groupInfo.PreviewMouseDown += new MouseButtonEventHandler(LoadComponent);
                    foreach (SelectionGui sel in mGroupSelections.FindAll(sel => sel.Enabled))
                    {
                        WrapPanel info = new WrapPanel { Width = sel.Length };
                        Label header = new Label();
                        // A Flag with no matching case leaves an empty label, so an unknown column
                        // still takes its width.
                        switch (sel.Flag)
                        {
                            case 0:
                                header.Content = gr.Number;
                                break;
                            case 1:
                                header.Content = gr.Name;
                                break;
                            case 2:
                                header.Content = gr.Control == 0 ? Singleton<PcConfig>.Instance.GetString("none") : gr.Control.ToString();
                                break;
                            case 3:
                                header.Content = Singleton<PcConfig>.Instance.GetString(gr.EvacDelayed ? "yes" : "no");
                                break;
                            case 4:
                                // The count comes from the parameter object, keyed by group
                                // number, not from this group instance.
                                header.Content = parameter.GetDetectorCountGroup(gr.Number);
                                break;
                        }
                        info.Children.Add(header);
                        groupInfo.Children.Add(info);
                    }
                    group.Children.Add(groupInfo);
                }
                elements.Add(groupNode);
                elements.Add(group);
            }
            // Level cells differ from group cells: each TextBlock sits inside a Border so the
            // number cell can be outlined. MouseEnterPanel and MouseLeavePanel handle this
            // Border-wrapped shape as well.
            if (parameter.Levels.Count > 0)
            {
                StackPanel levelNode = new StackPanel { Orientation = Orientation.Horizontal };
                StackPanel level = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
                Image imageLevel = new Image { Tag = level, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
                imageLevel.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
                RenderOptions.SetBitmapScalingMode(imageLevel, BitmapScalingMode.HighQuality);
                levelNode.Children.Add(imageLevel);
                TextBlock tbLevels = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("level"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(10) };
                levelNode.Children.Add(tbLevels);
                StackPanel levelHeader = new StackPanel { Orientation = Orientation.Horizontal };
                level.Children.Add(levelHeader);
                level.Children.Add(new Separator { Height = 0.5 });
                foreach (SelectionGui sel in mLevelSelections.FindAll(sel => sel.Enabled))
                {
                    Label header = new Label { Width = sel.Length, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };
                    levelHeader.Children.Add(header);

                }

                foreach (Level lv in parameter.Levels)
                {
                    StackPanel levelInfo = new StackPanel { Orientation = Orientation.Horizontal };
                    levelInfo.MouseEnter += new MouseEventHandler(MouseEnterPanel);
                    levelInfo.MouseLeave += new MouseEventHandler(MouseLeavePanel);
                    levelInfo.Tag = lv;
                    levelInfo.PreviewMouseDown += new MouseButtonEventHandler(LoadComponent);
                    foreach (SelectionGui sel in mLevelSelections.FindAll(sel => sel.Enabled))
                    {
                        WrapPanel info = new WrapPanel { Width = sel.Length };
                        TextBlock header = new TextBlock { Margin = new Thickness(2) };
                        // The border starts transparent and is coloured only by case 0, which
                        // outlines level numbers above 3.
                        Border bdLevelNumber = new Border { CornerRadius = new CornerRadius(5), Background = Brushes.Transparent, BorderThickness = new Thickness(1), Margin = new Thickness(3), Child = header };
                        switch (sel.Flag)
                        {
                            case 0:
                                // Levels 1 to 3 get no tooltip and a transparent border. Any
                                // higher number, for example 4, gets a tomato border and a tooltip
                                // holding the "not_en54" language string.
                                ToolTip tlpLevel = new ToolTip { Content = Singleton<PcConfig>.Instance.GetString("not_en54") };
                                header.Text = lv.Number.ToString();
                                header.ToolTip = lv.Number <= 3 ? null : tlpLevel;
                                bdLevelNumber.BorderBrush = lv.Number <= 3 ? Brushes.Transparent : Brushes.Tomato;
                                break;
                            case 1:
                                header.Text = lv.Name;
                                break;
                            case 2:
                                // The bands split the range 0 to 128 by thresholds. Fault covers 0
                                // to T2 and rest covers T2+1 to T3-1. Example: T2 = 20 and T3 = 40
                                // give "0-20" and "21-39".
                                header.Text = string.Format("0-{0}", lv.ThreshHold2);
                                break;
                            case 3:
                                // When the next threshold minus one falls below the current lower
                                // threshold, the upper bound is replaced by that lower threshold.
                                // Example: T2 = 10 and T3 = 10 give "11-10", because the clamp
                                // compares 9 with T2 and not with T2+1.
                                header.Text = string.Format("{0}-{1}", lv.ThreshHold2 + 1, (lv.ThreshHold3 - 1) < lv.ThreshHold2 ? lv.ThreshHold2 : lv.ThreshHold3 - 1);
                                break;
                            case 4:
                                // Prealarm runs from T3 to T4-1. Example: T3 = 40 and T4 = 60 give
                                // "40-59". With T4 = 40, 39 is below 40, so the text becomes
                                // "40-40".
                                header.Text = string.Format("{0}-{1}", lv.ThreshHold3, (lv.ThreshHold4 - 1) < lv.ThreshHold3 ? lv.ThreshHold3 : lv.ThreshHold4 - 1);
                                break;
                            case 5:
                                // The alarm band on screen runs from T4 up to T6-1. Example: T4 =
                                // 60 and T6 = 100 give "60-99".
                                header.Text = string.Format("{0}-{1}", lv.ThreshHold4, (lv.ThreshHold6 - 1) < lv.ThreshHold4 ? lv.ThreshHold4 : lv.ThreshHold6 - 1);
                                break;
                            case 6:
                                // Band starting at threshold 5. No entry in mLevelSelections
                                // carries Flag 6, so this case renders only if such a column is
                                // added.
                                header.Text = string.Format("{0}-{1}", lv.ThreshHold5, (lv.ThreshHold6 - 1) < lv.ThreshHold5 ? lv.ThreshHold5 : lv.ThreshHold6 - 1);
                                break;
                            case 7:
                                // The short-circuit band ends at 128. When T6 equals 128 a single
                                // "128" is shown. Otherwise, for example T6 = 100, the text is
                                // "100-128".
                                header.Text = lv.ThreshHold6 == 128 ? string.Format("{0}", lv.ThreshHold6) : string.Format("{0}-{1}", lv.ThreshHold6, 128);
                                break;
                            case 8:
                                header.Text = parameter.GetDetectorCountLevel(lv.Number).ToString();
                                break;
                        }
                        info.Children.Add(bdLevelNumber);
                        levelInfo.Children.Add(info);
                    }
                    level.Children.Add(levelInfo);
                }
                elements.Add(levelNode);
                elements.Add(level);
            }
            // The header count includes every driver line. Sections are created only for control
            // numbers 1 to 100 that own at least one line, so lines whose Control lies outside
            // that range are counted but not drawn.
            if (parameter.Drivers.Count > 0)
            {
                StackPanel controlsNode = new StackPanel { Orientation = Orientation.Horizontal };
                StackPanel controlsPanel = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
                Image imageControls = new Image { Tag = controlsPanel, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
                imageControls.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
                RenderOptions.SetBitmapScalingMode(imageControls, BitmapScalingMode.HighQuality);
                controlsNode.Children.Add(imageControls);
                TextBlock tbControls = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, Text = string.Format("{0} ({1})", Singleton<PcConfig>.Instance.GetString("control"), parameter.Drivers.Count), TextDecorations = TextDecorations.Underline, Margin = new Thickness(10) };
                controlsNode.Children.Add(tbControls);
                for (int control = 1; control <= 100; control++)
                {
                    // FindAll keeps the lines in their order in parameter.Drivers, which sets the
                    // order of the rows below.
                    List<DriverLine> drivers = parameter.Drivers.FindAll(drv => drv.Control == control);
                    if (drivers.Count > 0)
                    {
                        StackPanel driverNode = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 10, 0, 10) };
                        StackPanel driverPanel = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
                        Image imageDriver = new Image { Tag = driverPanel, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
                        imageDriver.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
                        RenderOptions.SetBitmapScalingMode(imageDriver, BitmapScalingMode.HighQuality);
                        driverNode.Children.Add(imageDriver);
                        // Without a documented name the title reads "<control> 5". With one it
                        // becomes "5 Pump room", the number followed by the stored name.
                        string name = string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("control"), control);
                        ControlName cname = parameter.Docu.GetControlName(control);
                        if (cname != null)
                        {
                            name = string.Format("{0} {1}", control, cname.Name);
                        }
                        TextBlock tbControl = new TextBlock { Text = name, TextDecorations = TextDecorations.Underline, Margin = new Thickness(10, 0, 0, 0) };
                        tbControl.MouseEnter += new MouseEventHandler(MouseEnterTextBlock);
                        tbControl.MouseLeave += new MouseEventHandler(MouseLeaveTextBlock);
                        tbControl.PreviewMouseDown += new MouseButtonEventHandler(LoadComponent);
                        // Pressing the control title loads the first driver line of this control,
                        // not the whole group of lines.
                        tbControl.Tag = drivers[0];
                        driverNode.Children.Add(tbControl);

                        // Flag labels are rotated 55 degrees and placed 20 px apart along the
                        // canvas bottom. Each flag box below is 16 px wide with a 2 px margin on
                        // both sides, also 20 px per step, so each box sits under its label.
                        Canvas flagPanel = new Canvas { Height = 100, Margin = new Thickness(0, 0, 0, 0) };
                        driverPanel.Children.Add(flagPanel);
                        int flagLeft = 0;
                        ObservableCollection<ControlFlagGui> cflags = new ObservableCollection<ControlFlagGui>();
                        // The general control takes flags from the General group and every other
                        // control from the Driver group. The collection is passed to
                        // parameter.SetControlFlags before any label is drawn, and labels are
                        // drawn in the collection's order afterwards.
                        foreach (ControlFlag cf in Singleton<PcConfig>.Instance.ControlFlags.FindAll(cf => cf.Groups.Contains(control == parameter.GeneralControl ? ControlFlagGroup.General : ControlFlagGroup.Driver)))
                        {
                            cflags.Add(new ControlFlagGui(cf));
                        }
                        parameter.SetControlFlags(control, cflags);
                        foreach (ControlFlagGui flag in cflags)
                        {
                            // The flag object in Tag supplies the bit index for each box below.
                            // The Label, as child 0, becomes the hover target of those boxes.
                            StackPanel itemFlag = new StackPanel { LayoutTransform = new RotateTransform(-55), Tag = flag };
                            Label lblText = new Label { Content = flag.Name };
                            itemFlag.Children.Add(lblText);
                            flagPanel.Children.Add(itemFlag);
                            Canvas.SetLeft(itemFlag, flagLeft * 20);
                            Canvas.SetBottom(itemFlag, 0);
                            flagLeft++;
                        }

                        // The gold "failsafe" badge appears when any Include-module line of this
                        // control matches a documented module value at the same zone and address
                        // with FailSafe set. It sits 345 px past the last flag label. Example: 6
                        // flags put it at 6*20+345 = 465.
                        if (drivers.Exists(dl => dl.Module == ControlModule.Include && parameter.Docu.ModuleValues.Exists(mv => mv.Zone == dl.Zone && mv.Address == dl.Address && mv.FailSafe)))
                        {
                            Border failsafe = new Border { Background = new SolidColorBrush(Colors.Gold), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 0, 5), Child = new Label { Content = Singleton<PcConfig>.Instance.GetString("failsafe") } };
                            flagPanel.Children.Add(failsafe);
                            Canvas.SetBottom(failsafe, 0);
                            Canvas.SetLeft(failsafe, (flagLeft * 20) + 345);
                        }

                        foreach (DriverLine drv in drivers)
                        {
                            Border panel = new Border { BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.LightGray), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 0, 5) };
                            StackPanel info = new StackPanel { Orientation = Orientation.Horizontal, Height = 32 };

                            // Only StackPanel children are flag labels, so the badge Border is
                            // skipped. The boxes therefore match the labels in number and order.
                            foreach (FrameworkElement el in flagPanel.Children)
                            {
                                if (el is StackPanel)
                                {
                                    StackPanel stFlag = el as StackPanel;
                                    ControlFlagGui flag = (ControlFlagGui)stFlag.Tag;
                                    // A box is filled with the selection colour when bit
                                    // flag.Index of drv.Flags is set. Its Tag is the flag's Label,
                                    // which CbFlag_MouseEnter and CbFlag_MouseLeave recolour.
                                    Border border = new Border { Width = 16, Height = 16, CornerRadius = new CornerRadius(3), Margin = new Thickness(2), VerticalAlignment = VerticalAlignment.Center, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Black), Tag = stFlag.Children[0], Background = new SolidColorBrush(Utils.CheckBit(drv.Flags, flag.Index) ? Constants.SelectionColor : Colors.Transparent) };
                                    border.MouseEnter += new MouseEventHandler(CbFlag_MouseEnter);
                                    border.MouseLeave += new MouseEventHandler(CbFlag_MouseLeave);
                                    info.Children.Add(border);
                                }
                            }

                            // Fixed at 200 px and right-aligned, so the relay cells that follow
                            // start at the same x position on every row.
                            TextBlock tbText = new TextBlock { Width = 200, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Text = parameter.GetModuleName(drv.Module, drv.Zone, drv.Address) };
                            info.Children.Add(tbText);
                            switch (drv.Module)
                            {
                                case ControlModule.Include:
                                    // Include modules always show four relay cells, numbered 1 to
                                    // 4. GetModuleValue takes that 1-based number, while
                                    // RelayValues and the PositionRelay bit use the 0-based i.
                                    // Example: relay 3 reads RelayValues[2], bit 2, and module
                                    // value 3.
                                    for (int i = 0; i < 4; i++)
                                    {
                                        Border relay = new Border { BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Black), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
                                        StackPanel info2 = new StackPanel { Orientation = Orientation.Horizontal };
                                        Border failsafe = new Border { Height = 20, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Transparent), CornerRadius = new CornerRadius(3), Margin = new Thickness(5) };
                                        TextBlock tbFailSafe = new TextBlock { Text = (i + 1).ToString(), Margin = new Thickness(2, 0, 2, 0) };
                                        ModuleValue mv = parameter.Docu.GetModuleValue(drv.Zone, drv.Address, i + 1);
                                        // A relay whose documented module value has FailSafe set
                                        // gets a gold number box. A null result leaves the box
                                        // transparent.
                                        if (mv != null && mv.FailSafe)
                                        {
                                            failsafe.Background = Brushes.Gold;
                                        }
                                        failsafe.Child = tbFailSafe;
                                        info2.Children.Add(failsafe);
                                        Image imRelay = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) };
                                        // The check icon needs both conditions: a relay value of 2
                                        // and the matching PositionRelay bit. Otherwise the image
                                        // keeps no source but still takes its 16 px.
                                        if (drv.RelayValues[i] == 2 && Utils.CheckBit(drv.PositionRelay, i))
                                        {
                                            imRelay.Source = Singleton<PcConfig>.Instance.GetIcon("check.ico");
                                        }
                                        RenderOptions.SetBitmapScalingMode(imRelay, BitmapScalingMode.HighQuality);

                                        info2.Children.Add(imRelay);
                                        relay.Child = info2;
                                        info.Children.Add(relay);
                                    }
                                    break;
                                // DIN-rail modules show one word, pulse or continuous, taken from
                                // the first relay value only. Any other module type gets no extra
                                // cell after its name.
                                case ControlModule.DinRail230V:
                                case ControlModule.DinRail24V:
                                    TextBlock tbAction = new TextBlock { Text = Singleton<PcConfig>.Instance.GetString(drv.RelayValues[0] == (byte)ControlModuleValue.Pulso ? "pulse" : "continuous"), VerticalAlignment = VerticalAlignment.Center };
                                    info.Children.Add(tbAction);
                                    break;
                            }

                            panel.Child = info;
                            driverPanel.Children.Add(panel);
                        }
                        controlsPanel.Children.Add(driverNode);
                        controlsPanel.Children.Add(driverPanel);
                    }
                }
                elements.Add(controlsNode);
                elements.Add(controlsPanel);
            }

            // The options section is added whether or not the other sections exist, and pressing
            // its title loads the whole parameter object.
            StackPanel optionsNode = new StackPanel { Orientation = Orientation.Horizontal };
            StackPanel options = new StackPanel { Margin = new Thickness(26, 0, 0, 0) };
            Image imageOptions = new Image { Tag = options, Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
            imageOptions.PreviewMouseDown += new MouseButtonEventHandler(Node_MouseDown);
            RenderOptions.SetBitmapScalingMode(imageOptions, BitmapScalingMode.HighQuality);
            optionsNode.Children.Add(imageOptions);
            TextBlock tbOptions = new TextBlock { Text = Singleton<PcConfig>.Instance.GetString("options"), FontSize = 15, FontWeight = FontWeights.SemiBold, TextDecorations = TextDecorations.Underline, Margin = new Thickness(10) };
            tbOptions.MouseEnter += new MouseEventHandler(MouseEnterTextBlock);
            tbOptions.MouseLeave += new MouseEventHandler(MouseLeaveTextBlock);
            tbOptions.Tag = parameter;
            tbOptions.PreviewMouseDown += new MouseButtonEventHandler(LoadComponent);
            optionsNode.Children.Add(tbOptions);
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("central_name"), parameter.CentralName));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("project_name"), parameter.ProjectName));
            // A general control of 0 is shown as the "none" text instead of the number.
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("control_general"), parameter.GeneralControl != 0 ? parameter.GeneralControl.ToString() : Singleton<PcConfig>.Instance.GetString("none")));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("drift_fault"), Singleton<PcConfig>.Instance.GetString(parameter.Buzzer ? "drift_message_control" : "drift_only_log")));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("winter_summer"), Singleton<PcConfig>.Instance.GetString(parameter.SummerWinter ? "yes" : "no")));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("auto_reset_faults"), Singleton<PcConfig>.Instance.GetString(parameter.AutomaticResetFault ? "yes" : "no")));
            options.Children.Add(CreateValueOptions(string.Format("{0} 1", Singleton<PcConfig>.Instance.GetString("repeat_panel")), Singleton<PcConfig>.Instance.GetString(parameter.RepeatPanel1 == 1 ? "yes" : "no")));
            // Repeat panel 1 reads yes when its value is 1, and repeat panel 2 when its value is
            // 2. Any other value reads no.
            options.Children.Add(CreateValueOptions(string.Format("{0} 2", Singleton<PcConfig>.Instance.GetString("repeat_panel")), Singleton<PcConfig>.Instance.GetString(parameter.RepeatPanel2 == 2 ? "yes" : "no")));
            // The "access_code_x" language string is used as a format template, and the panel
            // number 1 or 2 is inserted into it.
            options.Children.Add(CreateValueOptions(string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x"), 1), parameter.AccesCode1));
            options.Children.Add(CreateValueOptions(string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x"), 2), parameter.AccesCode2));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("silence_always_service"), Singleton<PcConfig>.Instance.GetString(parameter.SilenceAlwaysService ? "yes" : "no")));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("sirene_on_off_control"), Singleton<PcConfig>.Instance.GetString(parameter.SireneControl == 0 ? "warning" : "warning_evacuation")));
            // When direct evacuation is on, the time follows as two-digit hour and minute.
            // Example: 7:05 gives "<yes> 07:05". When it is off, only the "no" text is shown.
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("evacuation_direct"), string.Format("{0}{1}", Singleton<PcConfig>.Instance.GetString(parameter.EvacDirectSwitch ? "yes" : "no"), parameter.EvacDirectSwitch ? string.Format(" {0:D2}:{1:D2}", parameter.EvacDirectTime.Hour, parameter.EvacDirectTime.Minute) : string.Empty)));
            options.Children.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("evacuation_reaction_time"), parameter.EvacReactionTimeMinutes.ToString()));
            elements.Add(optionsNode);
            elements.Add(options);
            return elements;
        }

        /// <summary>
        /// Builds a flat printable list in a fixed order. That order is zones, detector-type
        /// counts, analog values, drift, month of manufacture, groups, levels, fire scenarios,
        /// controls, options and documentation. Bits of filter pick sections: 1 zone 1, 2 zone 2, 4
        /// counts, 8 analog, 16 drift, 32 groups, 64 levels, 128 scenarios, 256 controls, 512
        /// options, 1024 documentation, 2048 month of manufacture. Example: 515 prints both zones
        /// and the options. The panel argument is used only so the detector context menu can
        /// rebuild into it.
        /// </summary>
        public List<FrameworkElement> GetParameterGuiPrint(ParameterSA parameter, StackPanel panel, int filter)
        {
            List<FrameworkElement> elements = new List<FrameworkElement>();
            foreach (Zone zone in parameter.Zones)
            {
                // Only zones numbered 1 and 2 can be printed, each behind its own bit. A zone with
                // any other number is skipped whatever the filter holds.
                if (((zone.Number == 1) && ((filter & 1) == 1)) || ((zone.Number == 2) && ((filter & 2) == 2)))
                {
                    // Zone 1 gets no top margin so it starts flush at the top of the output. Zone
                    // 2 gets 10 px to separate it from zone 1's rows.
                    TextBlock zoneNode = new TextBlock { Text = zone.FullName, Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, (zone.Number == 1) ? 0 : 10, 0, 10) };
                    TextBlock zoneInfo = new TextBlock { Height = 20, Text = string.Format("{0} = {1}, {2} = {3}", Singleton<PcConfig>.Instance.GetString("zone_fault"), Singleton<PcConfig>.Instance.GetString(zone.ZoneFault ? "active" : "inactive"), Singleton<PcConfig>.Instance.GetString("resistance"), zone.Resistance) };

                    elements.Add(zoneNode);
                    elements.Add(zoneInfo);

                    if (zone.Detectors.Count > 0)
                    {
                        StackPanel detectorNode = new StackPanel { Height = 20, Margin = new Thickness(0, 10, 0, 10), Orientation = Orientation.Horizontal };
                        Image imageFilter = new Image { Width = 16, Height = 16, Source = Singleton<PcConfig>.Instance.GetImage("filter.png"), Visibility = mDetectorSelections.Count(ds => !ds.Enabled) > 0 ? Visibility.Visible : Visibility.Hidden };
                        RenderOptions.SetBitmapScalingMode(imageFilter, BitmapScalingMode.HighQuality);
                        TextBlock tbDetectors = new TextBlock { Height = 20, Text = string.Format("{0} ({1})", Singleton<PcConfig>.Instance.GetString("detectors"), zone.Detectors.Count), TextDecorations = TextDecorations.Underline };
                        tbDetectors.MouseEnter += new MouseEventHandler(MouseEnterTextBlock);
                        tbDetectors.MouseLeave += new MouseEventHandler(MouseLeaveTextBlock);
                        tbDetectors.PreviewMouseDown += new MouseButtonEventHandler(TbDetector_MouseDown);
                        // In print output the menu rebuilds through RefillPanelPrint. The state
                        // object captures panel, parameter and filter, so a column change re-runs
                        // this whole method into the same panel.
                        tbDetectors.ContextMenu = new ContextMenuDetectorSelection<DetectorGuiPrintParameters>(mDetectorSelections, RefillPanelPrint, new DetectorGuiPrintParameters(panel, parameter, filter));
                        if (zone.Detectors.Count > 0)
                        {
                            // The header area is 115 px high to leave room for the slanted labels,
                            // which extend above the 30 px data columns.
                            StackPanel detectorHeaderPanel = new StackPanel { Height = 115 };
                            StackPanel detectorHeader = new StackPanel { Height = 110, Orientation = Orientation.Horizontal };

                            // A rotated header takes 120 px in layout while its column below is
                            // only sel.Length wide, 30 for every rotated entry. RenderTransform
                            // does not affect layout, so each such header pushes later ones 90 px
                            // too far right. The translate, decreased by 90 each time, pulls each
                            // label back. Example: the third rotated header moves by -190.
                            int translate = -10;
                            foreach (SelectionGui sel in mDetectorSelections.FindAll(sel => sel.Enabled))
                            {
                                Label header = new Label { VerticalAlignment = VerticalAlignment.Bottom, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };

                                if (sel.Rotate)
                                {
                                    TransformGroup tg1 = new TransformGroup();
                                    tg1.Children.Add(new RotateTransform(-60));
                                    tg1.Children.Add(new TranslateTransform(translate, 15));

                                    translate -= 90;

                                    header.RenderTransform = tg1;
                                    header.VerticalContentAlignment = VerticalAlignment.Bottom;
                                    header.Width = 120;
                                }
                                else
                                {
                                    header.Width = sel.Length;
                                }
                                detectorHeader.Children.Add(header);
                            }
                            detectorHeaderPanel.Children.Add(detectorHeader);
                            detectorHeaderPanel.Children.Add(new Separator { Height = 0.5 });

                            detectorNode.Children.Add(tbDetectors);
                            detectorNode.Children.Add(imageFilter);
                            elements.Add(detectorNode);
                            elements.Add(detectorHeaderPanel);
                        }

                        foreach (Detector detector in zone.Detectors)
                        {
                            // Rows start at 25 px. The name column adds 15 px for each extra text
                            // line, wireless or siren group, so multi-line names are not clipped.
                            StackPanel detectorInfo = new StackPanel { Margin = new Thickness(0, 2, 0, 0), Height = 25, Orientation = Orientation.Horizontal };

                            foreach (SelectionGui sel in mDetectorSelections.FindAll(sel => sel.Enabled))
                            {
                                WrapPanel info = new WrapPanel { Width = sel.Length, Background = Brushes.Transparent };
                                // Inactive detectors print in blue and active ones in black.
                                TextBlock header = new TextBlock { Margin = new Thickness(5, 0, 0, 0), Foreground = new SolidColorBrush(detector.Active ? Colors.Black : Colors.Blue) };
                                switch (sel.Flag)
                                {
                                    case 0:
                                        header.Text = detector.Address.ToString();
                                        break;
                                    case 1:
                                        StringBuilder tooltip = new StringBuilder();
                                        tooltip.Append(detector.Name);
                                        if (detector.Wireless)
                                        {
                                            tooltip.Append(Environment.NewLine);
                                            tooltip.Append(Singleton<PcConfig>.Instance.GetString("wireless"));
                                            // The height grows only when the name column is
                                            // enabled, because this code sits inside the name
                                            // case.
                                            detectorInfo.Height += 15;
                                        }
                                        if ((detector.SireneGroupNumber != 0) && detector.Type.SireneGroup)
                                        {
                                            tooltip.Append(Environment.NewLine);
                                            tooltip.Append(string.Format("{0} : {1}", Singleton<PcConfig>.Instance.GetString("sirene_group"), detector.SireneGroupNumber));
                                            detectorInfo.Height += 15;
                                        }
                                        header.Text = tooltip.ToString();
                                        break;
                                    case 2:
                                        header.Text = detector.Type.Name;
                                        break;
                                    case 3:
                                        // A type with no NVM data prints an empty mode cell. The
                                        // on-screen table shows the not-applicable text instead.
                                        header.Text = detector.Type.NVM == null ? string.Empty : detector.Type.NVM.Mode.ToString();
                                        break;
                                    case 4:
                                        StringBuilder behaviour = new StringBuilder();
                                        // The behaviour name is looked up in PcConfig.Behaviour by
                                        // value. The code expects every detector behaviour to have
                                        // an entry there, since the Find result is used directly.
                                        behaviour.Append(Singleton<PcConfig>.Instance.Behaviour.Find(beh => beh.Value == detector.Behaviour).Name);
                                        if (detector.Behaviour == DetectorBehaviour.ServiceTimeOut)
                                        {
                                            // The service timeout behaviour gets its minutes
                                            // appended. Example: 15 gives "<name> -> 15 min.".
                                            behaviour.AppendFormat(" -> {0} min.", detector.TimeOutService);
                                        }
                                        header.Text = behaviour.ToString();
                                        break;
                                    case 5:
                                        header.Text = detector.Group.ToString();
                                        break;
                                    case 6:
                                        header.Text = detector.Level.ToString();
                                        break;
                                    case 7:
                                        header.Text = detector.Control == 0 ? Singleton<PcConfig>.Instance.GetString("none") : detector.Control.ToString();
                                        break;
                                    case 8:
                                        header.Text = detector.Scans.ToString();
                                        break;
                                    case 9:
                                        // Types without an LED print an empty cell. Types with one
                                        // print yes or no from the detector's LED setting.
                                        header.Text = detector.Type.Led ? Singleton<PcConfig>.Instance.GetString(detector.LED ? "yes" : "no") : string.Empty;
                                        break;
                                    case 10:
                                        header.Text = detector.EvacIntervention.ToString();
                                        break;
                                    case 11:
                                        // The group-dependant value is meaningful only for the
                                        // GroupDependant and ServiceTimeOut behaviours. Every
                                        // other behaviour prints "-".
                                        header.Text = detector.Behaviour != DetectorBehaviour.GroupDependant && detector.Behaviour != DetectorBehaviour.ServiceTimeOut ? "-" : detector.GroupDependant.ToString();
                                        break;
                                }
                                info.Children.Add(header);
                                detectorInfo.Children.Add(info);
                            }
                            elements.Add(detectorInfo);
                        }
                    }
                }
            }

            // The type pattern both checks the bit and captures the counts. A null result from
            // GetDetectorCount fails the pattern, so the section is skipped.
            if (((filter & 4) == 4) && parameter.GetDetectorCount() is Dictionary<DetectorType, int> dt)
            {
                if (dt.Count > 0)
                {
                    TextBlock detectorCountTitle = new TextBlock { Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("detector_type"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                    StackPanel detectorCountHeaderPanel = new StackPanel { Height = 30 };
                    StackPanel detectorCountHeader = new StackPanel { Orientation = Orientation.Horizontal };
                    foreach (SelectionGui sel in mDetectorTypeSelections.FindAll(args => args.Enabled))
                    {
                        Label header = new Label { Width = sel.Length, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };
                        detectorCountHeader.Children.Add(header);
                    }
                    detectorCountHeaderPanel.Children.Add(detectorCountHeader);
                    detectorCountHeaderPanel.Children.Add(new Separator() { Height = 0.5 });
                    elements.Add(detectorCountTitle);
                    elements.Add(detectorCountHeaderPanel);

                    foreach (KeyValuePair<DetectorType, int> kvp in dt)
                    {
                        StackPanel countInfo = new StackPanel { Orientation = Orientation.Horizontal, Height = 25 };

                        foreach (SelectionGui sel in mDetectorTypeSelections.FindAll(args => args.Enabled))
                        {
                            Label info = new Label { Width = sel.Length };
                            // Count and type name fill their columns. A column with any other Flag
                            // stays an empty, fixed-width label.
                            switch (sel.Flag)
                            {
                                case 0:
                                    info.Content = kvp.Value;
                                    break;
                                case 2:
                                    info.Content = kvp.Key.Name;
                                    break;
                            }
                            countInfo.Children.Add(info);
                        }
                        elements.Add(countInfo);
                    }
                }
            }

            // The outer loop has no increment of its own, because the inner loop advances i. This
            // places ten values per 30 px row. Example: 23 values give rows of 10, 10 and 3.
            if (((filter & 8) == 8) && (parameter.AnalogValues.Count > 0))
            {
                TextBlock analogTitle = new TextBlock { Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("analog_values"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                elements.Add(analogTitle);

                for (int i = 0; i < parameter.AnalogValues.Count;)
                {
                    StackPanel value = new StackPanel { Height = 30, Orientation = Orientation.Horizontal };
                    for (int j = 0; j < 10 && i < parameter.AnalogValues.Count; j++, i++)
                    {
                        // Present values get a light background and absent ones grey. The small
                        // square's colour comes from LevelColorConvertor using the value's level.
                        Border bdValue = new Border { Padding = new Thickness(5), Margin = new Thickness(2), CornerRadius = new CornerRadius(3), Background = new SolidColorBrush(parameter.AnalogValues[i].Present ? Color.FromArgb(255, 244, 244, 240) : Colors.LightGray) };
                        DockPanel dpValue = new DockPanel { LastChildFill = false };
                        // The address is printed as "zone.detector", for example "1.12", in a 30
                        // px column.
                        TextBlock adr = new TextBlock { Width = 30, Text = string.Format("{0}.{1}", parameter.AnalogValues[i].Zone, parameter.AnalogValues[i].Detector) };
                        dpValue.Children.Add(adr);
                        DockPanel.SetDock(adr, Dock.Left);
                        Border bdAnalog = new Border { CornerRadius = new CornerRadius(3), Width = 30, Background = new SolidColorBrush(LevelColorConvertor.GetColorFromLevel(parameter.AnalogValues[i].Level)) };
                        TextBlock tbAnalog = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Text = parameter.AnalogValues[i].Analog };
                        bdAnalog.Child = tbAnalog;
                        dpValue.Children.Add(bdAnalog);
                        DockPanel.SetDock(bdAnalog, Dock.Right);
                        bdValue.Child = dpValue;
                        value.Children.Add(bdValue);
                    }
                    elements.Add(value);
                }
            }

            if (((filter & 16) == 16) && (parameter.DriftValues.Count > 0))
            {
                TextBlock analogTitle = new TextBlock { Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("drift"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                elements.Add(analogTitle);

                for (int i = 0; i < parameter.DriftValues.Count;)
                {
                    StackPanel value = new StackPanel { Height = 30, Orientation = Orientation.Horizontal };
                    for (int j = 0; j < 10 && i < parameter.DriftValues.Count; j++, i++)
                    {
                        Border bdValue = new Border { Padding = new Thickness(5), Margin = new Thickness(2), CornerRadius = new CornerRadius(3), Background = new SolidColorBrush(parameter.DriftValues[i].Present ? Color.FromArgb(255, 244, 244, 240) : Colors.LightGray) };
                        DockPanel dpValue = new DockPanel { LastChildFill = false };
                        TextBlock adr = new TextBlock { Width = 30, Text = string.Format("{0}.{1}", parameter.DriftValues[i].Zone, parameter.DriftValues[i].Detector) };
                        dpValue.Children.Add(adr);
                        DockPanel.SetDock(adr, Dock.Left);
                        // The drift square's colour comes from DriftValueConvertor using the raw
                        // drift value.
                        Border bdAnalog = new Border { CornerRadius = new CornerRadius(3), Width = 30, Background = new SolidColorBrush(DriftValueConvertor.GetColorFromValue(parameter.DriftValues[i].DriftValue)) };
                        // A drift value of -1 prints an empty square. Other values are cast to int
                        // before "%" is appended, so any fraction is dropped. Example: 12.7 gives
                        // "12%".
                        TextBlock tbAnalog = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Text = parameter.DriftValues[i].DriftValue == -1 ? string.Empty : string.Format("{0}%", (int)parameter.DriftValues[i].DriftValue) };
                        bdAnalog.Child = tbAnalog;
                        dpValue.Children.Add(bdAnalog);
                        DockPanel.SetDock(bdAnalog, Dock.Right);
                        bdValue.Child = dpValue;
                        value.Children.Add(bdValue);
                    }
                    elements.Add(value);
                }
            }

            // Month-of-manufacture cells are taller, 45 px per row, and sixteen go on each row.
            // The "zone.detector" location sits on top and the stored value below.
            if (((filter & 2048) == 2048) && (parameter.MonthOfManufactures.Count > 0))
            {
                TextBlock monthOfManufacture = new TextBlock { Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("month_of_manufacture"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                elements.Add(monthOfManufacture);

                for (int i = 0; i < parameter.MonthOfManufactures.Count;)
                {
                    StackPanel value = new StackPanel { Height = 45, Orientation = Orientation.Horizontal };
                    for (int j = 0; j < 16 && i < parameter.MonthOfManufactures.Count; j++, i++)
                    {
                        Border bdValue = new Border { Padding = new Thickness(5), Margin = new Thickness(2), CornerRadius = new CornerRadius(3), Background = new SolidColorBrush(Colors.LightGray) };
                        DockPanel dpValue = new DockPanel { LastChildFill = false };
                        TextBlock tbLocation = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Text = string.Format("{0}.{1}", parameter.MonthOfManufactures[i].Zone, parameter.MonthOfManufactures[i].Detector) };
                        dpValue.Children.Add(tbLocation);
                        DockPanel.SetDock(tbLocation, Dock.Top);
                        TextBlock tbMonthOfManufacture = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Text = parameter.MonthOfManufactures[i].Value };
                        dpValue.Children.Add(tbMonthOfManufacture);
                        DockPanel.SetDock(tbMonthOfManufacture, Dock.Bottom);
                        bdValue.Child = dpValue;
                        value.Children.Add(bdValue);
                    }
                    elements.Add(value);
                }
            }

            // Printed groups use the same column list as the screen. The cells are plain Labels
            // with no hover or click handlers, and every row is fixed at 25 px.
            if (((filter & 32) == 32) && (parameter.Groups.Count > 0))
            {
                TextBlock groupsNode = new TextBlock { Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("group"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                StackPanel groupHeaderPanel = new StackPanel { Height = 30 };
                StackPanel groupHeader = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (SelectionGui sel in mGroupSelections.FindAll(sel => sel.Enabled))
                {
                    Label header = new Label { Width = sel.Length, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };
                    groupHeader.Children.Add(header);
                }
                groupHeaderPanel.Children.Add(groupHeader);
                groupHeaderPanel.Children.Add(new Separator() { Height = 0.5 });
                elements.Add(groupsNode);
                elements.Add(groupHeaderPanel);

                foreach (Group gr in parameter.Groups)
                {
                    StackPanel groupInfo = new StackPanel { Orientation = Orientation.Horizontal, Height = 25 };
                    foreach (SelectionGui sel in mGroupSelections.FindAll(sel => sel.Enabled))
                    {
                        Label info = new Label { Width = sel.Length };
                        switch (sel.Flag)
                        {
                            case 0:
                                info.Content = gr.Number;
                                break;
                            case 1:
                                info.Content = gr.Name;
                                break;
                            case 2:
                                info.Content = gr.Control == 0 ? Singleton<PcConfig>.Instance.GetString("none") : gr.Control.ToString();
                                break;
                            case 3:
                                info.Content = Singleton<PcConfig>.Instance.GetString(gr.EvacDelayed ? "yes" : "no");
                                break;
                            case 4:
                                info.Content = parameter.GetDetectorCountGroup(gr.Number);
                                break;
                        }
                        groupInfo.Children.Add(info);
                    }
                    elements.Add(groupInfo);
                }
            }

            // Printed levels use plain Labels without the outline and tooltip that the screen
            // version puts on level numbers above 3.
            if (((filter & 64) == 64) && (parameter.Levels.Count > 0))
            {
                TextBlock levelsNode = new TextBlock { Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, Text = Singleton<PcConfig>.Instance.GetString("level"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                StackPanel levelHeaderPanel = new StackPanel { Height = 30 };
                StackPanel levelHeader = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (SelectionGui sel in mLevelSelections.FindAll(sel => sel.Enabled))
                {
                    Label header = new Label { Width = sel.Length, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };
                    levelHeader.Children.Add(header);
                }
                levelHeaderPanel.Children.Add(levelHeader);
                levelHeaderPanel.Children.Add(new Separator() { Height = 0.5 });
                elements.Add(levelsNode);
                elements.Add(levelHeaderPanel);

                foreach (Level lv in parameter.Levels)
                {
                    StackPanel levelInfo = new StackPanel { Orientation = Orientation.Horizontal, Height = 25 };
                    foreach (SelectionGui sel in mLevelSelections.FindAll(sel => sel.Enabled))
                    {
                        Label info = new Label { Width = sel.Length };
                        switch (sel.Flag)
                        {
                            case 0:
                                info.Content = lv.Number;
                                break;
                            case 1:
                                info.Content = lv.Name;
                                break;
                            case 2:
                                info.Content = string.Format("0-{0}", lv.ThreshHold2);
                                break;
                            case 3:
                                info.Content = string.Format("{0}-{1}", lv.ThreshHold2 + 1, (lv.ThreshHold3 - 1) < lv.ThreshHold2 ? lv.ThreshHold2 : lv.ThreshHold3 - 1);
                                break;
                            case 4:
                                info.Content = string.Format("{0}-{1}", lv.ThreshHold3, (lv.ThreshHold4 - 1) < lv.ThreshHold3 ? lv.ThreshHold3 : lv.ThreshHold4 - 1);
                                break;
                            case 5:
                                // The alarm band starts at T4 and ends at T6-1 unless the clamp
                                // test on T5-1 replaces the end with T4. Example: T4 = 60, T5 = 80
                                // and T6 = 100 give "60-99".
                                info.Content = string.Format("{0}-{1}", lv.ThreshHold4, (lv.ThreshHold5 - 1) < lv.ThreshHold4 ? lv.ThreshHold4 : lv.ThreshHold6 - 1);
                                break;
                            case 6:
                                info.Content = string.Format("{0}-{1}", lv.ThreshHold5, (lv.ThreshHold6 - 1) < lv.ThreshHold5 ? lv.ThreshHold5 : lv.ThreshHold6 - 1);
                                break;
                            case 7:
                                info.Content = lv.ThreshHold6 == 128 ? string.Format("{0}", lv.ThreshHold6) : string.Format("{0}-{1}", lv.ThreshHold6, 128);
                                break;
                            case 8:
                                info.Content = parameter.GetDetectorCountLevel(lv.Number);
                                break;
                        }
                        levelInfo.Children.Add(info);
                    }
                    elements.Add(levelInfo);
                }
            }

            // Each scenario prints its name, then one block per control with its flags and driver
            // rows, then its detectors. A scenario without driver lines prints only its name and
            // detectors.
            if (((filter & 128) == 128) && (parameter.FireScenarios.Count > 0))
            {
                foreach (FireScenario scenario in parameter.FireScenarios)
                {
                    TextBlock tbFireScario = new TextBlock { Text = scenario.Name, Height = 20, FontSize = 15, FontWeight = FontWeights.SemiBold, TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                    elements.Add(tbFireScario);

                    if (scenario.DriverLines.Count > 0)
                    {
                        // Controls are taken from visible driver lines, with duplicates removed
                        // and sorted ascending. The rows drawn for a control are selected below by
                        // control number alone, so a control listed through one visible line shows
                        // all of its lines in the scenario.
                        List<int> controls = (from d in scenario.DriverLines
                                              where d.Visible
                                              select d.Control).
                                              Distinct().
                                              ToList();
                        controls.Sort();
                        foreach (int control in controls)
                        {
                            ObservableCollection<ControlFlagGui> cflags = new ObservableCollection<ControlFlagGui>();
                            // This block takes the general control number and the control names
                            // from the configuration held in PcConfig.Parameters, not from the
                            // parameter argument. Flags are passed to parameter.SetControlFlags as
                            // in the other control sections.
                            foreach (ControlFlag cf in Singleton<PcConfig>.Instance.ControlFlags.FindAll(cf => cf.Groups.Contains(control == Singleton<PcConfig>.Instance.Parameters.GeneralControl ? ControlFlagGroup.General : ControlFlagGroup.Driver)))
                            {
                                cflags.Add(new ControlFlagGui(cf));
                            }
                            parameter.SetControlFlags(control, cflags);

                            string name = Singleton<PcConfig>.Instance.GetString("control") + " " + control.ToString();
                            ControlName cname = Singleton<PcConfig>.Instance.Parameters.Docu.GetControlName(control);
                            if (cname != null)
                            {
                                name = control.ToString() + " " + cname.Name;
                            }
                            TextBlock driverCountHeader = new TextBlock { Text = name, Height = 20, TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 0, 0, 0) };
                            elements.Add(driverCountHeader);

                            // The printed flag canvas is 150 px high, 50 px more than on screen,
                            // leaving more room for the rotated labels.
                            Canvas flagPanel = new Canvas { Height = 150, Margin = new Thickness(0, 0, 0, 0) };
                            int flagLeft = 0;
                            foreach (ControlFlagGui flag in cflags)
                            {
                                StackPanel itemFlag = new StackPanel { LayoutTransform = new RotateTransform(-55), Tag = flag };
                                Label lblText = new Label { Content = flag.Name };
                                itemFlag.Children.Add(lblText);
                                flagPanel.Children.Add(itemFlag);
                                Canvas.SetLeft(itemFlag, flagLeft * 20);
                                Canvas.SetBottom(itemFlag, 0);
                                flagLeft++;
                            }
                            elements.Add(flagPanel);

                            // The badge test scans every driver line of the scenario, not only
                            // this control's lines, and places the badge 330 px past the last flag
                            // label.
                            if (scenario.DriverLines.Exists(dl => dl.Module == ControlModule.Include && parameter.Docu.ModuleValues.Exists(mv => mv.Zone == dl.Zone && mv.Address == dl.Address && mv.FailSafe)))
                            {
                                Border failsafe = new Border { Background = new SolidColorBrush(Colors.Gold), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 0, 5), Child = new Label { Content = Singleton<PcConfig>.Instance.GetString("failsafe") } };
                                flagPanel.Children.Add(failsafe);
                                Canvas.SetBottom(failsafe, 0);
                                Canvas.SetLeft(failsafe, (flagLeft * 20) + 330);
                            }

                            foreach (DriverLine drv in scenario.DriverLines.FindAll(dl => dl.Control == control))
                            {
                                Border driverBorder = new Border { Height = 32, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.LightGray), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 0, 5) };
                                StackPanel info = new StackPanel { Orientation = Orientation.Horizontal, Height = 32 };
                                foreach (FrameworkElement el in flagPanel.Children)
                                {
                                    if (el is StackPanel)
                                    {
                                        StackPanel stFlag = el as StackPanel;
                                        ControlFlagGui flag = (ControlFlagGui)stFlag.Tag;
                                        // The boxes mirror the on-screen ones: filled when bit
                                        // flag.Index of drv.Flags is set, and tagged with the
                                        // label. No hover handlers are attached in print output.
                                        Border border = new Border { Width = 16, Height = 16, CornerRadius = new CornerRadius(3), Margin = new Thickness(2), VerticalAlignment = VerticalAlignment.Center, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Black), Background = new SolidColorBrush(Utils.CheckBit(drv.Flags, flag.Index) ? Constants.SelectionColor : Colors.Transparent), Tag = stFlag.Children[0] };

                                        info.Children.Add(border);
                                    }
                                }
                                TextBlock tbText = new TextBlock { Width = 200, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Text = parameter.GetModuleName(drv.Module, drv.Zone, drv.Address) };
                                info.Children.Add(tbText);

                                switch (drv.Module)
                                {
                                    case ControlModule.Include:
                                        for (int i = 0; i < 4; i++)
                                        {
                                            Border relay = new Border { BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Black), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
                                            StackPanel info2 = new StackPanel { Orientation = Orientation.Horizontal };
                                            Border failsafe = new Border { Height = 20, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Transparent), CornerRadius = new CornerRadius(3), Margin = new Thickness(5) };
                                            TextBlock tbFailSafe = new TextBlock { Text = (i + 1).ToString(), Margin = new Thickness(2, 0, 2, 0) };
                                            ModuleValue mv = parameter.Docu.GetModuleValue(drv.Zone, drv.Address, i + 1);
                                            if (mv != null && mv.FailSafe)
                                            {
                                                failsafe.Background = Brushes.Gold;
                                            }
                                            failsafe.Child = tbFailSafe;
                                            info2.Children.Add(failsafe);
                                            Image imRelay = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) };
                                            if (drv.RelayValues[i] == 2)
                                            {
                                                if (Utils.CheckBit(drv.PositionRelay, i))
                                                {
                                                    imRelay.Source = Singleton<PcConfig>.Instance.GetIcon("check.ico");
                                                }
                                            }
                                            RenderOptions.SetBitmapScalingMode(imRelay, BitmapScalingMode.HighQuality);

                                            info2.Children.Add(imRelay);
                                            relay.Child = info2;
                                            info.Children.Add(relay);
                                        }
                                        break;
                                    case ControlModule.DinRail230V:
                                    case ControlModule.DinRail24V:
                                        TextBlock tbAction = new TextBlock { Text = Singleton<PcConfig>.Instance.GetString(drv.RelayValues[0] == (byte)ControlModuleValue.Pulso ? "pulse" : "continuous"), VerticalAlignment = VerticalAlignment.Center };
                                        info.Children.Add(tbAction);
                                        break;
                                }

                                driverBorder.Child = info;
                                elements.Add(driverBorder);
                            }
                        }
                    }

                    // The scenario's detectors print four per 30 px row. Each cell is a 30 px
                    // "zone.address" column and a 220 px name. Only the first row gets a 5 px top
                    // margin. Example: 9 detectors give rows of 4, 4 and 1.
                    int detectorIndex = 0;

                    while (detectorIndex < scenario.Detectors.Count)
                    {
                        StackPanel detectorsInfo = new StackPanel { HorizontalAlignment = HorizontalAlignment.Left, Height = 30, Margin = new Thickness(0, (detectorIndex == 0) ? 5 : 0, 5, 0), Orientation = Orientation.Horizontal };
                        for (int i = 0; i < 4 && detectorIndex < scenario.Detectors.Count; i++, detectorIndex++)
                        {
                            TextBlock tbAdr = new TextBlock { Width = 30, Text = string.Format("{0}.{1}", scenario.Detectors[detectorIndex].Zone, scenario.Detectors[detectorIndex].Address) };
                            detectorsInfo.Children.Add(tbAdr);
                            TextBlock tbName = new TextBlock { Width = 220, HorizontalAlignment = HorizontalAlignment.Left, Text = scenario.Detectors[detectorIndex].Name };
                            detectorsInfo.Children.Add(tbName);
                        }
                        elements.Add(detectorsInfo);
                    }
                }
            }
            // Printed controls follow the on-screen layout for controls 1 to 100, with larger
            // titles and a 150 px flag canvas. The title's Tag is set to the first line, but no
            // handler reads it here.
            if (((filter & 256) == 256) && (parameter.Drivers.Count > 0))
            {
                for (int control = 1; control <= 100; control++)
                {
                    List<DriverLine> drivers = parameter.Drivers.FindAll(drv => drv.Control == control);
                    if (drivers.Count > 0)
                    {
                        string name = Singleton<PcConfig>.Instance.GetString("control") + " " + control.ToString();
                        ControlName cname = parameter.Docu.GetControlName(control);
                        if (cname != null)
                        {
                            name = control.ToString() + " " + cname.Name;
                        }
                        TextBlock tbControl = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, Height = 20, Text = name, TextDecorations = TextDecorations.Underline, Tag = drivers[0] };
                        elements.Add(tbControl);

                        Canvas flagPanel = new Canvas { Height = 150, Margin = new Thickness(0, 0, 0, 0) };
                        int flagLeft = 0;
                        ObservableCollection<ControlFlagGui> cflags = new ObservableCollection<ControlFlagGui>();
                        foreach (ControlFlag cf in Singleton<PcConfig>.Instance.ControlFlags.FindAll(cf => cf.Groups.Contains(control == parameter.GeneralControl ? ControlFlagGroup.General : ControlFlagGroup.Driver)))
                        {
                            cflags.Add(new ControlFlagGui(cf));
                        }
                        parameter.SetControlFlags(control, cflags);
                        foreach (ControlFlagGui flag in cflags)
                        {
                            StackPanel itemFlag = new StackPanel { LayoutTransform = new RotateTransform(-55), Tag = flag };
                            Label lblText = new Label { Content = flag.Name };
                            itemFlag.Children.Add(lblText);
                            flagPanel.Children.Add(itemFlag);
                            Canvas.SetLeft(itemFlag, flagLeft * 20);
                            Canvas.SetBottom(itemFlag, 0);
                            flagLeft++;
                        }
                        elements.Add(flagPanel);

                        if (drivers.Exists(dl => dl.Module == ControlModule.Include && parameter.Docu.ModuleValues.Exists(mv => mv.Zone == dl.Zone && mv.Address == dl.Address && mv.FailSafe)))
                        {
                            Border failsafe = new Border { Background = new SolidColorBrush(Colors.Gold), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 0, 5), Child = new Label { Content = Singleton<PcConfig>.Instance.GetString("failsafe") } };
                            flagPanel.Children.Add(failsafe);
                            Canvas.SetBottom(failsafe, 0);
                            Canvas.SetLeft(failsafe, (flagLeft * 20) + 345);
                        }

                        foreach (DriverLine drv in drivers)
                        {
                            Border driverBorder = new Border { BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.LightGray), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 0, 5), Height = 32 };
                            StackPanel info = new StackPanel { Orientation = Orientation.Horizontal, Height = 32 };

                            foreach (FrameworkElement el in flagPanel.Children)
                            {
                                if (el is StackPanel)
                                {
                                    StackPanel stFlag = el as StackPanel;
                                    ControlFlagGui flag = (ControlFlagGui)stFlag.Tag;
                                    Border border = new Border { Width = 16, Height = 16, CornerRadius = new CornerRadius(3), Margin = new Thickness(2), VerticalAlignment = VerticalAlignment.Center, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Black), Background = new SolidColorBrush(Utils.CheckBit(drv.Flags, flag.Index) ? Constants.SelectionColor : Colors.Transparent), Tag = stFlag.Children[0] };
                                    info.Children.Add(border);
                                }
                            }

                            TextBlock tbText = new TextBlock { Width = 200, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Text = parameter.GetModuleName(drv.Module, drv.Zone, drv.Address) };
                            info.Children.Add(tbText);
                            switch (drv.Module)
                            {
                                case ControlModule.Include:
                                    for (int i = 0; i < 4; i++)
                                    {
                                        Border relay = new Border { BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Black), CornerRadius = new CornerRadius(3), Margin = new Thickness(0, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
                                        StackPanel info2 = new StackPanel { Orientation = Orientation.Horizontal };
                                        Border failsafe = new Border { Height = 20, BorderThickness = new Thickness(0.5), BorderBrush = new SolidColorBrush(Colors.Transparent), CornerRadius = new CornerRadius(3), Margin = new Thickness(5) };
                                        TextBlock tbFailSafe = new TextBlock { Text = (i + 1).ToString(), Margin = new Thickness(2, 0, 2, 0) };
                                        ModuleValue mv = parameter.Docu.GetModuleValue(drv.Zone, drv.Address, i + 1);
                                        if (mv != null && mv.FailSafe)
                                        {
                                            failsafe.Background = Brushes.Gold;
                                        }
                                        failsafe.Child = tbFailSafe;
                                        info2.Children.Add(failsafe);
                                        Image imRelay = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) };
                                        if (drv.RelayValues[i] == 2)
                                        {
                                            if (Utils.CheckBit(drv.PositionRelay, i))
                                            {
                                                imRelay.Source = Singleton<PcConfig>.Instance.GetIcon("check.ico");
                                            }
                                        }
                                        RenderOptions.SetBitmapScalingMode(imRelay, BitmapScalingMode.HighQuality);

                                        info2.Children.Add(imRelay);
                                        relay.Child = info2;
                                        info.Children.Add(relay);
                                    }
                                    break;
                                case ControlModule.DinRail230V:
                                case ControlModule.DinRail24V:
                                    TextBlock tbAction = new TextBlock { Text = Singleton<PcConfig>.Instance.GetString(drv.RelayValues[0] == (byte)ControlModuleValue.Pulso ? "pulse" : "continuous"), VerticalAlignment = VerticalAlignment.Center };
                                    info.Children.Add(tbAction);
                                    break;
                            }

                            driverBorder.Child = info;
                            elements.Add(driverBorder);
                        }
                    }
                }
            }

            // The option rows match the on-screen options section, so a change to one list of
            // options should be made in both places.
            if ((filter & 512) == 512)
            {
                TextBlock options = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, Height = 20, Text = Singleton<PcConfig>.Instance.GetString("options"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                elements.Add(options);
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("central_name"), parameter.CentralName));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("project_name"), parameter.ProjectName));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("control_general"), parameter.GeneralControl != 0 ? parameter.GeneralControl.ToString() : Singleton<PcConfig>.Instance.GetString("none")));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("drift_fault"), Singleton<PcConfig>.Instance.GetString(parameter.Buzzer ? "drift_message_control" : "drift_only_log")));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("winter_summer"), Singleton<PcConfig>.Instance.GetString(parameter.SummerWinter ? "yes" : "no")));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("auto_reset_faults"), Singleton<PcConfig>.Instance.GetString(parameter.AutomaticResetFault ? "yes" : "no")));
                elements.Add(CreateValueOptions(string.Format("{0} 1", Singleton<PcConfig>.Instance.GetString("repeat_panel")), Singleton<PcConfig>.Instance.GetString(parameter.RepeatPanel1 == 1 ? "yes" : "no")));
                elements.Add(CreateValueOptions(string.Format("{0} 2", Singleton<PcConfig>.Instance.GetString("repeat_panel")), Singleton<PcConfig>.Instance.GetString(parameter.RepeatPanel2 == 2 ? "yes" : "no")));
                elements.Add(CreateValueOptions(string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x"), 1), parameter.AccesCode1));
                elements.Add(CreateValueOptions(string.Format(Singleton<PcConfig>.Instance.GetString("access_code_x"), 2), parameter.AccesCode2));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("silence_always_service"), Singleton<PcConfig>.Instance.GetString(parameter.SilenceAlwaysService ? "yes" : "no")));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("sirene_on_off_control"), Singleton<PcConfig>.Instance.GetString(parameter.SireneControl == 0 ? "warning" : "warning_evacuation")));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("evacuation_direct"), string.Format("{0}{1}", Singleton<PcConfig>.Instance.GetString(parameter.EvacDirectSwitch ? "yes" : "no"), parameter.EvacDirectSwitch ? string.Format(" {0:D2}:{1:D2}", parameter.EvacDirectTime.Hour, parameter.EvacDirectTime.Minute) : string.Empty)));
                elements.Add(CreateValueOptions(Singleton<PcConfig>.Instance.GetString("evacuation_reaction_time"), parameter.EvacReactionTimeMinutes.ToString()));
            }
            // The documentation section prints customer and installer side by side, then
            // installation data, then three free-text notes.
            if ((filter & 1024) == 1024)
            {
                TextBlock docu = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, Height = 20, Text = Singleton<PcConfig>.Instance.GetString("docu"), TextDecorations = TextDecorations.Underline, Margin = new Thickness(0, 10, 0, 10) };
                elements.Add(docu);

                elements.Add(CreateDoubleValueTitle(Singleton<PcConfig>.Instance.GetString("customer"), Singleton<PcConfig>.Instance.GetString("installer")));
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("location"), parameter.Docu.Customer.Location, Singleton<PcConfig>.Instance.GetString("location"), parameter.Docu.Installer.Location));
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("address"), parameter.Docu.Customer.Address, Singleton<PcConfig>.Instance.GetString("address"), parameter.Docu.Installer.Address));
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("phone"), parameter.Docu.Customer.Phone, Singleton<PcConfig>.Instance.GetString("phone"), parameter.Docu.Installer.Phone));
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("mail"), parameter.Docu.Customer.Email, Singleton<PcConfig>.Instance.GetString("mail"), parameter.Docu.Installer.Email));
                // The number of contact rows is the larger of the two contact counts. The shorter
                // side is padded with empty text, and only the first row carries the "contacts"
                // label. Example: 3 customer and 1 installer contacts give 3 rows, with the
                // installer side blank in rows 2 and 3.
                for (int i = 0; i < Math.Max(parameter.Docu.Customer.Contacts.Count, parameter.Docu.Installer.Contacts.Count); i++)
                {
                    string customer = i < parameter.Docu.Customer.Contacts.Count ? parameter.Docu.Customer.Contacts[i] : string.Empty;
                    string installer = i < parameter.Docu.Installer.Contacts.Count ? parameter.Docu.Installer.Contacts[i] : string.Empty;

                    elements.Add(CreateDoubleValue(i == 0 ? Singleton<PcConfig>.Instance.GetString("contacts") : string.Empty, customer, i == 0 ? Singleton<PcConfig>.Instance.GetString("contacts") : string.Empty, installer));
                }
                elements.Add(CreateDoubleValueTitle(Singleton<PcConfig>.Instance.GetString("installation"), string.Empty));
                // Installation values are paired with units added here: amperes for the two
                // currents and "AH" for the battery.
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("technician"), parameter.Docu.Installation.Technician, Singleton<PcConfig>.Instance.GetString("current_rest"), string.Format("{0} A", parameter.Docu.Installation.CurrentRest)));
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("date"), parameter.Docu.Installation.Date.ToShortDateString(), Singleton<PcConfig>.Instance.GetString("current_alarm"), string.Format("{0} A", parameter.Docu.Installation.CurrentAlarm)));
                elements.Add(CreateDoubleValue(Singleton<PcConfig>.Instance.GetString("product_number"), parameter.Docu.Installation.ProductNumber, Singleton<PcConfig>.Instance.GetString("battery"), string.Format("{0} AH", parameter.Docu.Installation.Battery)));
                elements.Add(CreateDoubleValueTitle(Singleton<PcConfig>.Instance.GetString("notes"), string.Empty));
                // The note block is measured and arranged before it joins any tree so that its
                // ActualHeight can be copied into Height. The note then carries a fixed height
                // like the other printed rows.
                TextBlock tbNote1 = new TextBlock { Width = 1000, Margin = new Thickness(5, 0, 0, 5), HorizontalAlignment = HorizontalAlignment.Left, TextWrapping = TextWrapping.Wrap, Text = parameter.Docu.GeneralNotes };
                tbNote1.Measure(new Size());
                tbNote1.Arrange(new Rect());
                tbNote1.Height = tbNote1.ActualHeight;
                elements.Add(tbNote1);
                elements.Add(CreateDoubleValueTitle(Singleton<PcConfig>.Instance.GetString("fuse"), string.Empty));
                TextBlock tbNote2 = new TextBlock { Width = 1000, Margin = new Thickness(5, 0, 0, 5), HorizontalAlignment = HorizontalAlignment.Left, TextWrapping = TextWrapping.Wrap, Text = parameter.Docu.FuseNotes };
                tbNote2.Measure(new Size());
                tbNote2.Arrange(new Rect());
                tbNote2.Height = tbNote2.ActualHeight;
                elements.Add(tbNote2);
                elements.Add(CreateDoubleValueTitle(Singleton<PcConfig>.Instance.GetString("fuse_case"), string.Empty));
                TextBlock tbNote3 = new TextBlock { Width = 1000, Margin = new Thickness(5, 0, 0, 5), HorizontalAlignment = HorizontalAlignment.Left, TextWrapping = TextWrapping.Wrap, Text = parameter.Docu.FuseCaseNotes };
                tbNote3.Measure(new Size());
                tbNote3.Arrange(new Rect());
                tbNote3.Height = tbNote3.ActualHeight;
                elements.Add(tbNote3);
            }
            return elements;
        }

        /// <summary>
        /// Redraws the detector table of every zone registered by the latest GetParameterGui call
        /// using the current column set. The argument, passed as null by the context menu, is not
        /// read.
        /// </summary>
        private void FillDetectorPanels(DetectorGuiParameters b)
        {
            foreach (DetectorGuiParameters dgp in mDetectorGui)
            {
                FillDetectorPanel(dgp);
            }
        }

        /// <summary>
        /// Rebuilds one zone's detector table in place: it refreshes the filter icon, clears the
        /// panel, adds a header row when the zone has detectors, then adds one row per detector.
        /// Rows and headers use the same enabled-column filter, so they stay aligned.
        /// </summary>
        private void FillDetectorPanel(DetectorGuiParameters parameters)
        {
            int fl = 0;
            int translate = -10;
            parameters.ImageFilter.Visibility = mDetectorSelections.Count(ds => !ds.Enabled) > 0 ? Visibility.Visible : Visibility.Hidden;
            parameters.Panel.Children.Clear();
            if (parameters.Zone.Detectors.Count > 0)
            {
                StackPanel detectorHeader = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (SelectionGui sel in mDetectorSelections.FindAll(sel => sel.Enabled))
                {
                    // fl gathers one bit per enabled column Flag. Example: enabling only address,
                    // name and type sets bits 0, 1 and 2, giving 7.
                    fl = Utils.SetBit(fl, sel.Flag, true);
                    Label header = new Label { VerticalAlignment = VerticalAlignment.Bottom, Content = Singleton<PcConfig>.Instance.GetString(sel.LanguageTag) };
                    if (sel.Rotate)
                    {
                        TransformGroup tg1 = new TransformGroup();
                        tg1.Children.Add(new RotateTransform(-60));
                        tg1.Children.Add(new TranslateTransform(translate, 15));
                        // The same drift compensation as in print: each rotated 120 px header sits
                        // over a narrower column, so later slanted labels are shifted left by a
                        // further 90 px each.
                        translate -= 90;
                        header.RenderTransform = tg1;
                        header.VerticalContentAlignment = VerticalAlignment.Bottom;
                        header.Width = 120;
                    }
                    else
                    {
                        header.Width = sel.Length;
                    }
                    detectorHeader.Children.Add(header);
                }
                parameters.Panel.Children.Add(detectorHeader);
                // The separator under the header is inset 5 px on both sides, unlike the
                // separators between address gaps below.
                parameters.Panel.Children.Add(new Separator() { Height = 0.5, Margin = new Thickness(5, 0, 5, 0) });

            }
            for (int i = 0; i < parameters.Zone.Detectors.Count; i++)
            {
                Detector detector = parameters.Zone.Detectors[i];
                StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
                panel.MouseEnter += new MouseEventHandler(MouseEnterPanel);
                panel.MouseLeave += new MouseEventHandler(MouseLeavePanelDetector);
                // The detector in Tag is what LoadComponent forwards when the row is pressed.
                panel.Tag = detector;
                panel.PreviewMouseDown += new MouseButtonEventHandler(LoadComponent);
                foreach (SelectionGui sel in mDetectorSelections.FindAll(sel => sel.Enabled))
                {
                    WrapPanel info = new WrapPanel { Width = sel.Length, Background = Brushes.Transparent };
                    // The Active flag is stored in Tag so MouseLeavePanelDetector can restore blue
                    // for inactive or black for active after the hover colour.
                    TextBlock headerInfo = new TextBlock { Margin = new Thickness(2), Foreground = new SolidColorBrush(detector.Active ? Colors.Black : Colors.Blue), Tag = detector.Active };
                    Border border = new Border { CornerRadius = new CornerRadius(5), Background = Brushes.Transparent, BorderThickness = new Thickness(1), Margin = new Thickness(3), Child = headerInfo };
                    switch (sel.Flag)
                    {
                        case 0:
                            headerInfo.Text = detector.Address.ToString();
                            break;
                        case 1:
                            StringBuilder tooltip = new StringBuilder();
                            tooltip.Append(detector.Name);
                            if (detector.Wireless)
                            {
                                tooltip.Append(Environment.NewLine);
                                tooltip.Append(Singleton<PcConfig>.Instance.GetString("wireless"));
                            }
                            if ((detector.SireneGroupNumber != 0) && (detector.Type.SireneGroup))
                            {
                                tooltip.Append(Environment.NewLine);
                                tooltip.Append(string.Format("{0} : {1}", Singleton<PcConfig>.Instance.GetString("sirene_group"), detector.SireneGroupNumber));
                            }
                            headerInfo.Text = tooltip.ToString();
                            break;
                        case 2:
                            // Types for which PcConfig.CheckEN54 returns false get a tomato
                            // outline and a tooltip with the "not_en54" language string. Passing
                            // types keep a transparent border.
                            ToolTip tlpType = new ToolTip { Content = Singleton<PcConfig>.Instance.GetString("not_en54") };
                            headerInfo.Text = detector.Type.Name;
                            headerInfo.ToolTip = Singleton<PcConfig>.Instance.CheckEN54(detector.Type) ? null : tlpType;
                            border.BorderBrush = Singleton<PcConfig>.Instance.CheckEN54(detector.Type) ? Brushes.Transparent : Brushes.Tomato;
                            break;
                        case 4:
                            StringBuilder behaviour = new StringBuilder();
                            behaviour.Append(Singleton<PcConfig>.Instance.Behaviour.Find(beh => beh.Value == detector.Behaviour).Name);
                            if (detector.Behaviour == DetectorBehaviour.ServiceTimeOut)
                            {
                                behaviour.AppendFormat(" -> {0} min.", detector.TimeOutService);
                            }
                            headerInfo.Text = behaviour.ToString();
                            break;
                        case 5:
                            headerInfo.Text = detector.Group.ToString();
                            break;
                        case 6:
                            // Detector levels above 3 get the same tomato outline and tooltip as
                            // level numbers in the levels table, for example level 5. Levels 1 to
                            // 3 stay plain.
                            ToolTip tlpLevel = new ToolTip { Content = Singleton<PcConfig>.Instance.GetString("not_en54") };
                            headerInfo.Text = detector.Level.ToString();
                            headerInfo.ToolTip = detector.Level <= 3 ? null : tlpLevel;
                            border.BorderBrush = detector.Level <= 3 ? Brushes.Transparent : Brushes.Tomato;
                            break;
                        case 7:
                            headerInfo.Text = detector.Control == 0 ? Singleton<PcConfig>.Instance.GetString("none") : detector.Control.ToString();
                            break;
                        case 8:
                            headerInfo.Text = detector.Scans.ToString();
                            break;
                        case 9:
                            // On screen a type without an LED shows the not-applicable text rather
                            // than the empty cell used in print.
                            headerInfo.Text = detector.Type.Led ? Singleton<PcConfig>.Instance.GetString(detector.LED ? "yes" : "no") : Singleton<PcConfig>.Instance.GetString("not_applicable_short");
                            break;
                        case 10:
                            headerInfo.Text = detector.EvacIntervention.ToString();
                            break;
                        case 11:
                            headerInfo.Text = detector.Behaviour != DetectorBehaviour.GroupDependant && detector.Behaviour != DetectorBehaviour.ServiceTimeOut ? "-" : detector.GroupDependant.ToString();
                            break;
                        // The case order in the switch does not matter. Here a mode that differs
                        // from the type's ModeDefault gets a gold outline and a tooltip with the
                        // "not_default_mode" language string. A type without NVM data shows the
                        // not-applicable text.
                        case 3:
                            if (detector.Type.NVM == null)
                            {
                                headerInfo.Text = Singleton<PcConfig>.Instance.GetString("not_applicable_short");
                            }
                            else
                            {
                                ToolTip tlpMode = new ToolTip { Content = Singleton<PcConfig>.Instance.GetString("not_default_mode") };
                                headerInfo.Text = detector.Type.NVM.Mode.ToString();
                                headerInfo.ToolTip = detector.Type.NVM.ModeDefault != detector.Type.NVM.Mode ? tlpMode : null;
                                border.BorderBrush = detector.Type.NVM.ModeDefault != detector.Type.NVM.Mode ? Brushes.Gold : Brushes.Transparent;
                            }
                            break;
                    }
                    info.Children.Add(border);
                    panel.Children.Add(info);
                }
                parameters.Panel.Children.Add(panel);
                // A separator goes between two neighbouring rows whose addresses are not
                // consecutive. Example: addresses 1, 2 and 5 give a separator between 2 and 5
                // only. The test follows the list order, and no separator follows the last
                // detector.
                if ((i < parameters.Zone.Detectors.Count - 1) && ((parameters.Zone.Detectors[i].Address + 1) != parameters.Zone.Detectors[i + 1].Address))
                {
                    parameters.Panel.Children.Add(new Separator() { Height = 0.5 });
                }
            }
        }

        /// <summary>
        /// Empties the panel and fills it with a fresh print build from the stored parameter and
        /// filter. The new build creates new context menus pointing at the same panel, so later
        /// column changes can refill it again.
        /// </summary>
        private void RefillPanelPrint(DetectorGuiPrintParameters parameter)
        {
            parameter.Panel.Children.Clear();
            foreach (FrameworkElement element in GetParameterGuiPrint(parameter.Parameter, parameter.Panel, parameter.Filter))
            {
                parameter.Panel.Children.Add(element);
            }
        }

        /// <summary>
        /// A single option row: the name in a fixed 300 px label and the value after it, 28 px
        /// high.
        /// </summary>
        private StackPanel CreateValueOptions(string name, string val)
        {
            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal, Height = 28 };
            Label lblName = new Label { Width = 300, Content = name };
            Label lblValue = new Label { Content = val };
            sp.Children.Add(lblName);
            sp.Children.Add(lblValue);
            return sp;
        }

        /// <summary>
        /// A section title row with two underlined 600 px columns. The second column is empty for
        /// single-column titles such as the notes.
        /// </summary>
        private StackPanel CreateDoubleValueTitle(string value1, string value2)
        {
            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal, Height = 30, Margin = new Thickness(0, 5, 0, 0) };
            TextBlock tb1 = new TextBlock { Text = value1, Width = 600, TextDecorations = TextDecorations.Underline, Margin = new Thickness(5, 0, 0, 0) };
            TextBlock tb2 = new TextBlock { Text = value2, Width = 600, TextDecorations = TextDecorations.Underline };
            sp.Children.Add(tb1);
            sp.Children.Add(tb2);
            return sp;
        }

        /// <summary>
        /// Row height is 20 px times the larger line count of the two values. Example: a two-line
        /// customer address beside a one-line installer address gives 40 px. Both values are split,
        /// so neither may be null. The prefixes may be empty, as they are for the extra contact
        /// rows.
        /// </summary>
        private StackPanel CreateDoubleValue(string prefix1, string value1, string prefix2, string value2)
        {
            int size1 = value1.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length;
            int size2 = value2.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length;
            int size = Math.Max(size1, size2);
            // The split used here only counts lines broken by the current
            // platform's newline sequence.
            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal, Height = 20 * size, Margin = new Thickness(0, 5, 0, 0) };
            TextBlock tb1 = new TextBlock { Text = prefix1, Width = 200, Margin = new Thickness(5, 0, 0, 0) };
            TextBlock tb2 = new TextBlock { Text = value1, Width = 400 };
            TextBlock tb3 = new TextBlock { Text = prefix2, Width = 300 };
            TextBlock tb4 = new TextBlock { Text = value2, Width = 400 };
            sp.Children.Add(tb1);
            sp.Children.Add(tb2);
            sp.Children.Add(tb3);
            sp.Children.Add(tb4);
            return sp;
        }

        #region Gui commands

        /// <summary>
        /// Opens the detectors label's context menu on any mouse button press. Marking the event
        /// handled stops the press from being processed further.
        /// </summary>
        private void TbDetector_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBlock).ContextMenu.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Toggles the panel stored in the image's Tag. A visible panel collapses and the icon
        /// becomes add.png. A collapsed panel reappears and the icon returns to remove.png.
        /// Collapsed also frees the panel's layout space.
        /// </summary>
        private void Node_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            StackPanel node = img.Tag as StackPanel;
            img.Source = Singleton<PcConfig>.Instance.GetImage(node.Visibility == Visibility.Visible ? "add.png" : "remove.png");
            node.Visibility = node.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Resets the title text to black when the pointer leaves it. Titles are always drawn
        /// black, so no saved colour is needed.
        /// </summary>
        private void MouseLeaveTextBlock(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Shows that a title can be pressed by colouring it with the selection colour.
        /// </summary>
        private void MouseEnterTextBlock(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).Foreground = new SolidColorBrush(Constants.SelectionColor);
        }

        /// <summary>
        /// Used for group and level rows. Every child must be a WrapPanel, because the foreach
        /// casts each one. A first child that is a Label is recoloured directly, and one that is a
        /// Border has its TextBlock child recoloured.
        /// </summary>
        private void MouseLeavePanel(object sender, MouseEventArgs e)
        {
            foreach (WrapPanel wp in (sender as StackPanel).Children)
            {
                if (wp.Children[0] is Label)
                {
                    (wp.Children[0] as Label).Foreground = new SolidColorBrush(Colors.Black);
                }
                if (wp.Children[0] is Border)
                {
                    ((wp.Children[0] as Border).Child as TextBlock).Foreground = new SolidColorBrush(Colors.Black);
                }
            }
        }

        /// <summary>
        /// Used for detector rows, which draw inactive detectors in blue. The colour is restored
        /// from the bool stored in the TextBlock's Tag, so every cell's TextBlock must carry that
        /// Tag.
        /// </summary>
        private void MouseLeavePanelDetector(object sender, MouseEventArgs e)
        {
            foreach (WrapPanel wp in (sender as StackPanel).Children)
            {
                if (wp.Children[0] is Label)
                {
                    Label lb = wp.Children[0] as Label;
                    lb.Foreground = new SolidColorBrush((bool)lb.Tag ? Colors.Black : Colors.Blue);
                }
                if (wp.Children[0] is Border)
                {
                    TextBlock tb = ((wp.Children[0] as Border).Child as TextBlock);
                    tb.Foreground = new SolidColorBrush((bool)tb.Tag ? Colors.Black : Colors.Blue);
                }
            }
        }

        /// <summary>
        /// Paints every cell of the hovered row with the selection colour, handling both the Label
        /// cells of group rows and the Border-wrapped TextBlocks of level and detector rows.
        /// </summary>
        private void MouseEnterPanel(object sender, MouseEventArgs e)
        {
            foreach (WrapPanel wp in (sender as StackPanel).Children)
            {
                if (wp.Children[0] is Label)
                {
                    (wp.Children[0] as Label).Foreground = new SolidColorBrush(Constants.SelectionColor);
                }
                if (wp.Children[0] is Border)
                {
                    ((wp.Children[0] as Border).Child as TextBlock).Foreground = new SolidColorBrush(Constants.SelectionColor);
                }
            }
        }

        /// <summary>
        /// The box's Tag is the flag's rotated Label, so leaving a box resets the label above it to
        /// black.
        /// </summary>
        private void CbFlag_MouseLeave(object sender, MouseEventArgs e)
        {
            ((sender as Border).Tag as Label).Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Highlights the label of the hovered flag box so the user can see which flag the box
        /// belongs to.
        /// </summary>
        private void CbFlag_MouseEnter(object sender, MouseEventArgs e)
        {
            ((sender as Border).Tag as Label).Foreground = new SolidColorBrush(Color.FromRgb(0x97, 0xC6, 0x76));
        }

        /// <summary>
        /// Forwards the pressed element's Tag to the caller's callback. Every element wired to this
        /// handler above has its Tag set.
        /// </summary>
        private void LoadComponent(object sender, MouseButtonEventArgs e)
        {
            mLoadComponent((sender as FrameworkElement).Tag as Object);
        }

        #endregion

        /// <summary>
        /// Links a zone to its detector table panel and filter icon so FillDetectorPanel can redraw
        /// them later.
        /// </summary>
        internal class DetectorGuiParameters
        {
            public StackPanel Panel { get; private set; }
            public Image ImageFilter { get; private set; }
            public Zone Zone { get; private set; }

            public DetectorGuiParameters(StackPanel panel, Image img, Zone zone)
            {
                Panel = panel;
                ImageFilter = img;
                Zone = zone;
            }
        }

        /// <summary>
        /// Captures the target panel, parameter and filter of one print build so RefillPanelPrint
        /// can repeat it with the same arguments.
        /// </summary>
        internal class DetectorGuiPrintParameters
        {
            public StackPanel Panel { get; private set; }
            public ParameterSA Parameter { get; private set; }
            public int Filter { get; private set; }

            public DetectorGuiPrintParameters(StackPanel panel, ParameterSA parameter, int filter)
            {
                Panel = panel;
                Parameter = parameter;
                Filter = filter;
            }
        }
    }
}
