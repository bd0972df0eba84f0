/*
 * Builds a context menu that lists the project's modules grouped by module type and hands the
 * clicked module to a callback. RefreshItems rebuilds the whole menu from mParameter.GetModules()
 * each time it is called, so it must run again whenever the module list changes. Each leaf item
 * stores its ModuleGui in Tag, and item_Click passes that Tag to the callback given to the
 * constructor. The category items only act as submenu headers and have no click handler of their
 * own.
 */
using MisaVia;
using MisaVia.Delegates;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.ContextMenus
{
    /// <summary>
    /// Context menu for module selection in wizard
    /// </summary>
    public class ContextMenuModule : ContextMenu
    {
        /// <summary>
        /// Source of the module list, read again on every RefreshItems call so the menu reflects
        /// the current modules.
        /// </summary>
        private Data.ParameterSA mParameter;
        /// <summary>
        /// Receives the Tag of the clicked leaf item, which RefreshItems always sets to a
        /// ModuleGui.
        /// </summary>
        private Action<object> mCallBack;

        /// <summary>
        /// Handler for hirachie changed
        /// </summary>
        public VoidGeneric<object> Changed = (b, c) => { };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameter">Global parameter</param>
        /// <param name="callBack">Callback when value is selected</param>
        public ContextMenuModule(Data.ParameterSA parameter, Action<object> callBack)
        {
            // Only stores the references; no items exist until RefreshItems is called.
            mParameter = parameter;
            mCallBack = callBack;
            Style = FindResource("ContextMenuStyle") as Style;
        }

        /// <summary>
        /// Refresh the drawn menu items
        /// </summary>
        public void RefreshItems()
        {
            // Clearing first keeps repeated refreshes from stacking duplicate categories and
            // items.
            Items.Clear();
            var modules = mParameter.GetModules();
            // The relay-card category is added unconditionally, unlike the others, so it appears
            // even with no RelayOut modules and then has an empty submenu.
            var items = new MenuItem();
            items.Header = Singleton<PcConfig>.Instance.GetString("relaycard");
            items.Template = FindResource("MenuItemTemplate") as ControlTemplate;
            foreach (ModuleGui m in modules.FindAll(x => x.Module == ControlModule.RelayOut))
            {
                MenuItem item = new MenuItem();
                // Keeping the module itself in Tag lets item_Click return it without searching the
                // list again.
                item.Tag = m;
                item.Header = m.Name;
                item.Click += item_Click;
                item.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                items.Items.Add(item);
            }
            Items.Add(items);

            // Every other category is added only when Exists finds at least one module of its
            // type. The order of these blocks fixes the menu order: relay card, output unit, I/O
            // unit, beacon, siren/flash, siren group. Example: two Loop modules and one AG1 give
            // three top-level entries, namely relay card, output unit holding two items, and
            // siren/flash holding one.
            if (modules.Exists(x => x.Module == ControlModule.Loop))
            {
                var s1 = new MenuItem();
                s1.Header = Singleton<PcConfig>.Instance.GetString("output_unit");
                s1.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                foreach (ModuleGui m in modules.FindAll(x => x.Module == ControlModule.Loop))
                {
                    MenuItem item = new MenuItem();
                    item.Tag = m;
                    item.Header = m.Name;
                    item.Click += item_Click;
                    item.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                    s1.Items.Add(item);
                }
                Items.Add(s1);
            }

            // Same pattern as the Loop block, with RelayAndInput modules under the "io_unit"
            // header.
            if (modules.Exists(x => x.Module == ControlModule.RelayAndInput))
            {
                var s1 = new MenuItem();
                s1.Header = Singleton<PcConfig>.Instance.GetString("io_unit");
                s1.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                foreach (ModuleGui m in modules.FindAll(x => x.Module == ControlModule.RelayAndInput))
                {
                    MenuItem item = new MenuItem();
                    item.Tag = m;
                    item.Header = m.Name;
                    item.Click += item_Click;
                    item.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                    s1.Items.Add(item);
                }
                Items.Add(s1);
            }

            // Same pattern, with BPA modules under the "lp_beacon" header.
            if (modules.Exists(x => x.Module == ControlModule.BPA))
            {
                var s1 = new MenuItem();
                s1.Header = Singleton<PcConfig>.Instance.GetString("lp_beacon");
                s1.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                foreach (ModuleGui m in modules.FindAll(x => x.Module == ControlModule.BPA))
                {
                    MenuItem item = new MenuItem();
                    item.Tag = m;
                    item.Header = m.Name;
                    item.Click += item_Click;
                    item.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                    s1.Items.Add(item);
                }
                Items.Add(s1);
            }

            // Same pattern, with AG1 modules under the "sirene_flash" header.
            if (modules.Exists(x => x.Module == ControlModule.AG1))
            {
                var s1 = new MenuItem();
                s1.Header = Singleton<PcConfig>.Instance.GetString("sirene_flash");
                s1.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                foreach (ModuleGui m in modules.FindAll(x => x.Module == ControlModule.AG1))
                {
                    MenuItem item = new MenuItem();
                    item.Tag = m;
                    item.Header = m.Name;
                    item.Click += item_Click;
                    item.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                    s1.Items.Add(item);
                }
                Items.Add(s1);
            }

            // Same pattern, with AG2 modules under the "sirene_group" header; this is the last
            // category in the menu.
            if (modules.Exists(x => x.Module == ControlModule.AG2))
            {
                var s1 = new MenuItem();
                s1.Header = Singleton<PcConfig>.Instance.GetString("sirene_group");
                s1.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                foreach (ModuleGui m in modules.FindAll(x => x.Module == ControlModule.AG2))
                {
                    MenuItem item = new MenuItem();
                    item.Tag = m;
                    item.Header = m.Name;
                    item.Click += item_Click;
                    item.Template = FindResource("MenuItemTemplate") as ControlTemplate;
                    s1.Items.Add(item);
                }
                Items.Add(s1);
            }
        }

        /// <summary>
        /// Callback when mouse click
        /// </summary>
        /// <param name="sender">The current sender</param>
        /// <param name="e">The current routed event args</param>
        private void item_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the leaf MenuItem the handler was attached to, so its Tag is the
            // ModuleGui set in RefreshItems.
            mCallBack((sender as MenuItem).Tag);
        }
    }
}
