/*
 * Wraps a text box with a fault image and debounces its edits: each valid change restarts a 500 ms
 * DispatcherTimer, and TimerElapsed runs 500 ms after the last valid change. TextChangedCheck,
 * when set, can veto a change before any validation. CallBack receives the validity and text of
 * every change that passes that check. The remaining properties only pass values on to the inner
 * text box or image.
 */
using MD2400SA.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlTextBoxTimer.xaml
    /// </summary>
    public partial class UserControlTextBoxTimer : UserControl
    {
        public Func<bool> TextChangedCheck { get; set; }

        /// <summary>
        /// Called on the dispatcher thread by the timer tick.
        /// </summary>
        public Action TimerElapsed { get; set; }

        public Action<bool, string> CallBack { get; set; }

        public int CursorPosition
        {
            get { return tbName.SelectionStart; }
            // Places the caret at value with nothing selected.
            set { tbName.Select(value, 0); }
        }

        public int MaxLength
        {
            set { tbName.MaxLength = value; }
        }

        public double WidthBox
        {
            set { tbName.Width = value; }
        }

        public string Text
        {
            set { tbName.Text = value; }
        }

        public string ToolTipTextBox
        {
            set { tbName.ToolTip = value; }
        }

        public string ToolTipImage
        {
            set { imgName.ToolTip = value; }
        }

        /// <summary>
        /// Initializes a new instance of the UserControlTextBoxTimer class.
        /// </summary>
        public UserControlTextBoxTimer()
        {
            // Required to initialize variables
            InitializeComponent();
            mTimer = new DispatcherTimer();
            mTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            mTimer.Tick += MTimer_Tick;
        }

        private void MTimer_Tick(object sender, EventArgs e)
        {
            if (TimerElapsed != null)
                TimerElapsed();

            // Stopping after the tick makes the timer one-shot until the next valid edit starts it
            // again.
            mTimer.Stop();
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null check lets every change through; a false result skips validation, callback
            // and timer.
            if (TextChangedCheck == null || TextChangedCheck())
            {
                bool noErrors = ValidationUtilities.ValidateText(tbName.Text);
                tbName.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
                imgName.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;

                if (CallBack != null)
                    CallBack(noErrors, tbName.Text);

                // Invalid text neither starts nor stops the timer, so a tick pending from an
                // earlier valid edit still fires.
                if (noErrors)
                {
                    // Stopping before Start makes the full 500 ms count again from this edit.
                    if (mTimer.IsEnabled)
                        mTimer.Stop();
                    mTimer.Start();
                }
            }
        }

        private DispatcherTimer mTimer;
    }
}
