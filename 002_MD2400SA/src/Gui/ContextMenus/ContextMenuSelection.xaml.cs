using MD2400SA.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.ContextMenus
{
    /// <summary>
    /// Selection menu for generic numbers
    /// </summary>
    public partial class ContextMenuSelection : ContextMenu
    {
        private int mRowSize;
        private Action<int> mCallBack;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rowSize">How many numbers per row</param>
        /// <param name="callBack">The callback when a number is selected</param>
        public ContextMenuSelection(int rowSize, Action<int> callBack)
        {
            InitializeComponent();
            Style = FindResource("ContextMenuStyle") as Style;
            mCallBack = callBack;
            mRowSize = rowSize;
        }

        /// <summary>
        /// Load values to select from
        /// </summary>
        /// <param name="values">List of values, values are removed from the List</param>
        public void LoadValues(List<int> values)
        {
            // Old rows are removed first so that reloading replaces the grid instead of appending
            // to it.
            pnlContent.Children.Clear();
            // Values are consumed from the front of the caller's list, which is left empty
            // afterwards; pass a copy if the list is needed later.
            while (values.Count > 0)
            {
                var sp = new StackPanel();
                sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                sp.Background = new SolidColorBrush(Color.FromRgb(244, 250, 240));
                // Each row takes up to mRowSize values, so the last row may be shorter; for
                // example 10 values with a row size of 4 give rows of 4, 4 and 2. A row size of
                // zero or less would never consume a value and the outer loop would not end.
                for (var i = 0; i < mRowSize && values.Count > 0; ++i)
                {
                    var l = new System.Windows.Controls.Label();
                    l.Content = values[0];
                    l.HorizontalContentAlignment = HorizontalAlignment.Center;
                    l.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    var b = new System.Windows.Controls.Border();
                    b.BorderThickness = new Thickness(.5);
                    b.CornerRadius = new CornerRadius(3);
                    b.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    b.Background = new SolidColorBrush(Constants.SelectionColor);
                    b.Width = 40;
                    b.Height = 25;
                    b.MouseEnter += Border_MouseEnter;
                    b.MouseLeave += Border_MouseLeave;
                    b.MouseDown += Border_MouseDown;
                    b.Margin = new Thickness(2);
                    // The number is stored in the Tag as a boxed int, which Border_MouseDown
                    // unboxes back to int for the callback.
                    b.Tag = values[0];
                    b.Child = l;
                    sp.Children.Add(b);
                    values.RemoveAt(0);
                }
                pnlContent.Children.Add(sp);
            }
        }

        /// <summary>
        /// Callback when selection happens
        /// </summary>
        /// <param name="sender">Current sender</param>
        /// <param name="e">Current mouse event args</param>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button selects the value, since MouseDown is not filtered by button.
            mCallBack((int)((sender as Border).Tag));
        }

        /// <summary>
        /// Draw when mouse leaves
        /// </summary>
        /// <param name="sender">Current sender</param>
        /// <param name="e">Current mouse event args</param>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Border).Background = new SolidColorBrush(Constants.SelectionColor);
        }

        /// <summary>
        /// Draw when mouse enter
        /// </summary>
        /// <param name="sender">Current sender</param>
        /// <param name="e">Current mouse event args</param>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Border).Background = new SolidColorBrush(Color.FromRgb(89, 145, 58));
        }
    }
}
