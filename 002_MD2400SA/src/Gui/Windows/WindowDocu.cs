/*
 * Edits the documentation parameters on a clone of the shared parameters and writes them back only
 * when accepted. The constructor records the global dirty flag, clones the parameters and clears
 * the clone's flag, so the flag then tracks only edits made here. Clicking the general or notes
 * icon builds a page control on the same clone and swaps it into pnlContent, but only if the page
 * already shown validates. The page's CheckValid event enables or disables OK. On closing, an
 * unaccepted window asks for confirmation when there are edits, and an accepted one passes the
 * clone to SetParametersConfigure.
 */
using System.Collections.Generic;
using MisaVia.Delegates;
using System.Windows.Input;
using MD2400SA.Gui.UserControls;
using MD2400SA.Data;
using System.Windows.Controls;
using System; 
using System.Windows;
using System.ComponentModel;
using MisaVia;
using MD2400SA.Utilities;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowDocu : WindowLanguage
    {
        /// <summary>
        /// Icons whose Selected state is kept exclusive by SelectConfiguringPart.
        /// </summary>
        private List<UserControlConfigureIcon> mItems;
        private UserControlConfigureIcon mCurrent;
        private ParameterSA mParameters;
        private bool mAccepted;
        /// <summary>
        /// Dirty state of the global parameters before editing, restored on accept when nothing was
        /// changed here.
        /// </summary>
        private bool mDirty;

        public WindowDocu() : base(false, false)
        {
            InitializeComponent();
            mAccepted = false;
            mDirty = PcConfig.Instance.Parameters.Dirty;
            mParameters = PcConfig.Instance.Parameters.CloneObject();
            // Reset so that Dirty on the clone becomes true only through edits made in this
            // window.
            mParameters.Dirty = false;

            // Add items
            mItems = new List<UserControlConfigureIcon>()
            {
                ucPersonalia,
                ucNotes
            };

            // Display first
            ucPersonalia.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left) { RoutedEvent = PreviewMouseDownEvent });

            // Events
            Closing += WindowDocu_Closing;
        }

        private void WindowDocu_Closing(object sender, CancelEventArgs e)
        {
            if (!mAccepted)
            {
                // Closing is blocked only when the clone has edits and the user does not answer
                // Yes. Otherwise the clone is discarded and nothing is written back.
                if (mParameters.Dirty && MessageBox.Show(PcConfig.Instance.GetString("warning_close_parameters_cancel"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                // With no edits here, the clone takes the earlier global flag, so accepting does
                // not clear a dirty state that existed before the window opened.
                if (!mParameters.Dirty)
                {
                    mParameters.Dirty = mDirty;
                }

                PcConfig.Instance.SetParametersConfigure(mParameters);
            }
        }

        protected override void LanguageChanged(object sender)
        {
            Title = PcConfig.Instance.GetString("docu");
            ucPersonalia.Text = PcConfig.Instance.GetString("general");
            ucNotes.Text = PcConfig.Instance.GetString("notes");
            btnAccept.Content = PcConfig.Instance.GetString("ok");
            btnCancel.Content = PcConfig.Instance.GetString("cancel");
            ttAccept.Content = PcConfig.Instance.GetString("ok_parameters_tt");
            ttCancel.Content = PcConfig.Instance.GetString("cancel_parameters_tt");
        }

        public void CloseForced()
        {
            // Marking the window as accepted makes the Closing handler commit the clone without
            // asking.
            mAccepted = true;
            Close(); 
        }

        private void SelectConfiguringPart(UserControlConfigureIcon item, UserControlLanguageValidate control)
        {
            if (mCurrent != item)
            {
                // The switch happens only when nothing is shown yet or the current page validates.
                // Otherwise the click is ignored and the user stays on the invalid page.
                if (pnlContent.Children.Count == 0 || ((pnlContent.Children[0] as UserControlLanguageValidate).Validated))
                {
                    // Select
                    foreach (UserControlConfigureIcon c in mItems)
                    {
                        c.Selected = c.Equals(item);
                    }

                    mCurrent = item;
                    // Only the page being added is subscribed, so the OK button follows the
                    // validity of the page on screen.
                    control.CheckValid += ConfigurePart_CheckValid;

                    // Element
                    pnlContent.Children.Clear(); 
                    pnlContent.Children.Add(control);
                }
            }
        }

        private void ConfigurePart_CheckValid(object sender, bool i)
        {
            btnAccept.IsEnabled = i;
        }

        private void Personalia_Clicked(object sender, EventArgs e)
        {
            // A new page control is created on every click, even when it is not shown. Both pages
            // edit the same clone, so changes from either page are kept together.
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlDocuPersonalia(mParameters));
        }

        private void Notes_Clicked(object sender, EventArgs e)
        {
            SelectConfiguringPart(sender as UserControlConfigureIcon, new UserControlDocuNotes(mParameters));
        }

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            mAccepted = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close(); 
        }
    }
}
