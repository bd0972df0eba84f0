/*
 * Shows the visible drivers grouped by control number, with one collapsible section per control,
 * built entirely in code by RefreshItems. The constructor only stores the driver list, so nothing
 * appears until RefreshItems is called. Each refresh clears and rebuilds the panel and mLines. For
 * every control it builds a fresh flag collection, registers it with the parameters, draws rotated
 * flag labels, and creates one UserControlDriverLine per driver that shares those flags.
 * SelectAll, ClearAll and EnableAll act on mLines, so they cover every line from the latest
 * refresh.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlDriverGrouping.xaml
    /// </summary>
    public partial class UserControlDriverGrouping : UserControl
    {
        /// <summary>
        /// Holds the caller's list itself, so drivers changed or added there show up on the next
        /// RefreshItems.
        /// </summary>
        private List<DriverLine> mDrivers;
        /// <summary>
        /// Every driver line across all control sections, refilled on each refresh.
        /// </summary>
        private List<UserControlDriverLine> mLines;

        public UserControlDriverGrouping(List<DriverLine> drivers)
        {
            InitializeComponent();
            mLines = new List<UserControlDriverLine>();
            mDrivers = drivers;
        }

        public void RefreshItems()
        {
            // Only visible drivers count. Duplicate control numbers collapse and are sorted, so
            // controls 3, 1, 3 yield sections 1 then 3.
            List<int> controls = mDrivers.FindAll(d => d.Visible).Select(drv => drv.Control).Distinct().ToList();
            controls.Sort();
            mLines.Clear();
            pnlItems.Children.Clear();
            foreach (int ctrl in controls)
            {
                ObservableCollection<ControlFlagGui> flags = new ObservableCollection<ControlFlagGui>();
                // The general control gets the GeneralFlag group, and every other control gets
                // DetectorsFlag.
                foreach (ControlFlag f in PcConfig.Instance.ControlFlags.FindAll(cf => cf.Groups.Contains(ctrl == PcConfig.Instance.Parameters.GeneralControl ? ControlFlagGroup.GeneralFlag : ControlFlagGroup.DetectorsFlag)))
                {
                    flags.Add(new ControlFlagGui(f));
                }
                // One collection per control is registered here, placed in the label tags and
                // handed to each driver line below, so a flag's Selected state is shared by all of
                // them.
                PcConfig.Instance.Parameters.SetControlFlags(ctrl, flags);

                StackPanel spLine = new StackPanel();
                spLine.Orientation = Orientation.Horizontal;
                spLine.Margin = new Thickness(0, 10, 0, 10);

                StackPanel spDetectors = new StackPanel();
                spDetectors.Margin = new Thickness(26, 0, 0, 0);

                Image imgAdd = new Image();
                // The Tag links the icon to its detectors panel for Node_MouseDown. It starts as
                // remove.png because the panel starts visible.
                imgAdd.Tag = spDetectors;
                imgAdd.Width = 16;
                imgAdd.Height = 16;
                imgAdd.Source = PcConfig.Instance.GetImage("remove.png");
                imgAdd.PreviewMouseDown += Node_MouseDown;
                RenderOptions.SetBitmapScalingMode(imgAdd, BitmapScalingMode.HighQuality);
                spLine.Children.Add(imgAdd);

                // Falls back to "<control text> 5"; if Docu has a name for the control, this
                // becomes "5 Name".
                string text = string.Format("{0} {1}", PcConfig.Instance.GetString("control"), ctrl);
                ControlName cn = PcConfig.Instance.Parameters.Docu.GetControlName(ctrl);
                if (cn != null)
                {
                    text = string.Format("{0} {1}", ctrl, cn.Name);
                }
                TextBlock txtCtrl = new TextBlock();
                txtCtrl.Text = text;
                txtCtrl.TextDecorations = TextDecorations.Underline;
                txtCtrl.Margin = new Thickness(10, 0, 0, 0);
                
                Button bSelectAll = new Button();
                bSelectAll.Content = PcConfig.Instance.GetString("select_all_control");
                bSelectAll.Tag = spDetectors;
                bSelectAll.Height = 24;
                bSelectAll.Margin = new Thickness(10, 0, 0, 0);
                bSelectAll.Foreground = new SolidColorBrush(Colors.White);
                bSelectAll.Style = FindResource("GradientButton") as Style;
                // The handler reads the panel from the sender's Tag, so it touches only this
                // control's lines. The cast holds because spDetectors is given only
                // UserControlDriverLine children.
                bSelectAll.Click += (object o, RoutedEventArgs i) =>
                {
                    foreach (UserControlDriverLine line in ((o as Button).Tag as StackPanel).Children)
                    {
                        line.Selected = true;
                    }
                };

                Button bDeselectAll = new Button();
                bDeselectAll.Content = PcConfig.Instance.GetString("deselect_all_control");
                bDeselectAll.Tag = spDetectors;
                bDeselectAll.Height = 24;
                bDeselectAll.Margin = new Thickness(10, 0, 0, 0);
                bDeselectAll.Foreground = new SolidColorBrush(Colors.White);
                bDeselectAll.Style = FindResource("GradientButton") as Style;
                bDeselectAll.Click += (object o, RoutedEventArgs i) =>
                {
                    foreach (UserControlDriverLine line in ((o as Button).Tag as StackPanel).Children)
                    {
                        line.Selected = false;
                    }
                };

                spLine.Children.Add(txtCtrl);
                spLine.Children.Add(bSelectAll);
                spLine.Children.Add(bDeselectAll);
                
                // The fixed height of 150 leaves room for the labels rotated by -55 degrees.
                Canvas cFlag = new Canvas();
                cFlag.Height = 150;
                cFlag.Margin = new Thickness(50, 0, 0, 0);
                
                int i = 0;
                foreach (ControlFlagGui f in flags)
                {
                    StackPanel sp = new StackPanel();
                    sp.LayoutTransform = new RotateTransform(-55);
                    sp.Tag = f;
                    Label l = new Label();
                    l.Content = f.Name;
                    sp.Children.Add(l);
                    cFlag.Children.Add(sp);
                    // Labels are spaced 20 px apart and aligned to the canvas bottom; for example,
                    // the fourth flag sits at left 60.
                    Canvas.SetLeft(sp, i * 20);
                    Canvas.SetBottom(sp, 0);
                    i++;
                }

                // Within a section, drivers keep the order they have in mDrivers.
                foreach (DriverLine drv in mDrivers.FindAll(drv => (drv.Control == ctrl) && drv.Visible))
                {
                    // SelectFlag lets a line set the shared flag's Selected state, and Dummy is
                    // passed as a callback that does nothing.
                    UserControlDriverLine item = new UserControlDriverLine(PcConfig.Instance.Parameters, drv, false, flags, null, SelectFlag, null, null, Dummy, true);
                    mLines.Add(item);
                    spDetectors.Children.Add(item);
                }
                // The section order is header, then flag labels, then driver lines.
                pnlItems.Children.Add(spLine);
                pnlItems.Children.Add(cFlag);
                pnlItems.Children.Add(spDetectors);
            }
        }
        public void SelectAll()
        {
            foreach (UserControlDriverLine c in mLines)
            {
                c.Selected = true;
            }
        }
        public void ClearAll()
        {
            foreach (UserControlDriverLine c in mLines)
            {
                c.Selected = false;
            }
        }
        public void EnableAll(bool on)
        {
            foreach (UserControlDriverLine c in mLines)
            {
                c.Enabled = on;
            }
        }
        private void Dummy()
        {
        }
        private void SelectFlag(ControlFlagGui flag, bool select)
        {
            flag.Selected = select;
        }
        /// <summary>
        /// The icon is chosen from the visibility before it flips: a visible panel collapses and
        /// shows add.png, and a collapsed one expands and shows remove.png.
        /// </summary>
        private void Node_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            StackPanel sp = img.Tag as StackPanel;
            img.Source = PcConfig.Instance.GetImage(sp.Visibility == Visibility.Visible ? "add.png" : "remove.png");
            sp.Visibility = sp.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
