/*
 * Builds a styled context menu with one checkable item per SelectionGui, labelled with the
 * localized string for its LanguageTag. Toggling an item in either direction writes the new
 * checked state into that SelectionGui's Enabled flag. It then invokes the callback with the
 * parameter stored at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MisaVia;
using MD2400SA.Data.Gui;

namespace MD2400SA.Gui.ContextMenus
{
    public class ContextMenuDetectorSelection<T> : ContextMenu
    {
        private T mParameter;
        private Action<T> mCallBack;

        public ContextMenuDetectorSelection(List<SelectionGui> selections, Action<T> callBack, T parameter)
        {
            this.mCallBack = callBack;
            this.mParameter = parameter;

            this.Style = FindResource("ContextMenuStyle") as Style;

            foreach (SelectionGui s in selections)
            {
                MenuItem mi = new MenuItem();
                mi.Tag = s;
                // The initial check state is set before the Checked and Unchecked handlers are
                // attached below, so building the menu never fires the callback.
                mi.IsChecked = s.Enabled;
                mi.IsCheckable = true;

                mi.Checked += Mi_Checked;
                // Unchecked shares the Checked handler because it reads the current IsChecked
                // value, so one method covers both directions.
                mi.Unchecked += Mi_Checked;

                mi.Header = PcConfig.Instance.GetString(s.LanguageTag);
                mi.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                this.Items.Add(mi);
            }
        }

        private void Mi_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            SelectionGui sg = mi.Tag as SelectionGui;
            sg.Enabled = mi.IsChecked;
            this.mCallBack.Invoke(this.mParameter);
        }
    }
}
