/*
 * Pairs a data list box with a parallel list of check boxes, one per data item, so items can be
 * picked by ticking as well as by normal selection. Any change to the data items rebuilds the
 * check box list. A selection change in the data list updates the ticks, and ticking adds or
 * removes the item from the selection, with mBusy keeping that change from flowing back to the
 * ticks. Scrolling the data list moves the check box list to the same vertical offset, and a
 * localized hint text follows the language.
 */
using MisaVia;
using MD2400SA.Data.Gui;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    public partial class UserControlListBoxExtended : UserControlLanguage
    {
        /// <summary>
        /// True only while a check box handler is editing the selection, so LbData_SelectionChanged
        /// skips re-syncing the ticks that the edit came from.
        /// </summary>
        private bool mBusy;

        public event SelectionChangedEventHandler SelectionChanged;

        public event MouseEventHandler MouseMoveCustom;

        public SelectionMode SelectionMode { set => lbData.SelectionMode = value; }

        public Style ItemContainerStyle { set => lbData.ItemContainerStyle = value; }

        public Style ItemContainerStyleCb { set => lbCheckBoxes.ItemContainerStyle = value; }

        public DataTemplate ItemTemplate { set => lbData.ItemTemplate = value; }

        public ItemCollection Items { get => lbData.Items; }

        public object SelectedItem { get => lbData.SelectedItem; set => lbData.SelectedItem = value; }

        public IList SelectedItems { get => lbData.SelectedItems; }

        public UserControlListBoxExtended()
        {
            InitializeComponent();
            mBusy = false;
            lbData.SelectionChanged += LbData_SelectionChanged;
            ((INotifyCollectionChanged)lbData.Items).CollectionChanged += UserControlListBoxExtended_CollectionChanged;
        }

        protected override void LanguageChanged(object sender)
        {
            lblExtendedSelection.Text = Singleton<PcConfig>.Instance.GetString("multiple_selection_info");
        }

        public void ScrollIntoView(object item)
        {
            lbData.ScrollIntoView(item);
        }

        public void SelectAll() { lbData.SelectAll(); }

        public void UnselectAll() { lbData.UnselectAll(); }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first element whose runtime type
        /// matches exactly, so subclasses do not count. ApplyTemplate runs before the children are
        /// counted, so templated parts such as a list box's inner ScrollViewer exist by then.
        /// Returns null when nothing matches.
        /// </summary>
        private Visual GetDescendantByType(Visual element, System.Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }
        #region EventHandler
        private void UserControlListBoxExtended_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every rebuilt entry starts unticked, whatever the data list's current selection is;
            // for example, after adding a third item, all three entries are unticked until the
            // next selection change.
            lbCheckBoxes.Items.Clear();
            foreach (object b in lbData.Items)
            {
                lbCheckBoxes.Items.Add(new ListBoxSelectItem(b, false));
            }
        }

        private void LbData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mBusy)
            {
                foreach (ListBoxSelectItem item in lbCheckBoxes.Items)
                {
                    // Each entry is ticked exactly when its wrapped item is in the data list's
                    // selection.
                    item.Selected = lbData.SelectedItems.Contains(item.Item);
                }
            }
            // Forwarded on every selection change, including changes started from a check box.
            SelectionChanged?.Invoke(sender, e);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            mBusy = true;
            // The check box's DataContext is expected to be a ListBoxSelectItem built in the
            // collection handler; mBusy stays true around the add, so the resulting selection
            // change does not rewrite the ticks.
            lbData.SelectedItems.Add((((sender as CheckBox).DataContext) as ListBoxSelectItem).Item);
            mBusy = false;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            mBusy = true;
            lbData.SelectedItems.Remove((((sender as CheckBox).DataContext) as ListBoxSelectItem).Item);
            mBusy = false;
        }

        private void lbData_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewerData = GetDescendantByType(lbData, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewerCheckboxes = GetDescendantByType(lbCheckBoxes, typeof(ScrollViewer)) as ScrollViewer;
            // Only the vertical offset is copied, and only from the data list to the check boxes,
            // never the other way.
            scrollViewerCheckboxes.ScrollToVerticalOffset(scrollViewerData.VerticalOffset);
        }

        private void lbData_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Stops the wheel event at the data list and raises a fresh MouseWheel event on its
            // inner scroll viewer, so the scroll does not travel on to outer containers.
            e.Handled = true;
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = e.Source
            };
            (GetDescendantByType(lbData, typeof(ScrollViewer)) as ScrollViewer).RaiseEvent(eventArg);
        }

        private void lbData_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseMoveCustom != null)
            {
                MouseMoveCustom(sender, e);
            }
        }
        #endregion
    }
}
