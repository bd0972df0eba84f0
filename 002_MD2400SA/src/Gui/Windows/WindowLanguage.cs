/*
 * Base window that ties each window to the shared PcConfig singleton, sizes it for the screen and
 * can add silence and reset buttons. The constructor stores the flags and, for non-main windows,
 * subscribes to serial packets. Initialized picks the scaling, Loaded builds the buttons,
 * subscribes to PcConfig's events and calls each handler once with the current state, and Unloaded
 * removes every subscription. Subclasses must implement LanguageChanged and can override the other
 * handlers.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MD2400SA.Gui.Windows
{
    public abstract class WindowLanguage : Window
    {
        /// <summary>
        /// For the main window, packet subscription waits until Loaded and the screen-fit sizing is
        /// skipped, so it always gets the shared transform.
        /// </summary>
        private bool mMain;
        /// <summary>
        /// When true and the root content is a Grid, Loaded adds the silence and reset buttons, and
        /// CentralConnected enables or disables them.
        /// </summary>
        private bool mSilenceReset;
        private bool mResize;
        /// <summary>
        /// Stays null when mSilenceReset is false or Content is not a Grid, hence the null checks
        /// in CentralConnected.
        /// </summary>
        private Button mBtnSilence;
        private Button mBtnReset;



        /// <summary>
        /// Runs once on Loaded and again on every language change raised by PcConfig.
        /// </summary>
        protected abstract void LanguageChanged(object sender);

        /// <summary>
        /// An override that skips the base call leaves the silence and reset buttons' enabled state
        /// untouched.
        /// </summary>
        protected virtual void CentralConnected(object sender, bool i)
        {
            if (mSilenceReset)
            {
                if (mBtnSilence != null)
                {
                    mBtnSilence.IsEnabled = i;
                }
                if (mBtnReset != null)
                {
                    mBtnReset.IsEnabled = i;
                }
            }
        }

        protected virtual void TechnicianChanged(object sender, TechnicianModeSA i)
        {
        }

        /// <summary>
        /// Receives every packet on the shared serial link from subscription until Unloaded; the
        /// default ignores them.
        /// </summary>
        protected virtual void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
        }



        /// <param name="resize">True for the list windows (logbook, test control): they keep a
        /// resize grip so the list can be enlarged. False leaves the ResizeMode of the XAML.</param>
        public WindowLanguage(bool silence_reset = false, bool main = false, bool resize = false)
        {
            mMain = main;
            mSilenceReset = silence_reset;
            mResize = resize;
            mBtnReset = null;
            mBtnSilence = null;

            // Subscribed before the window's constructor sends its first request, so a reply that
            // comes before Loaded still reaches it. The main window is made before PcConfig has
            // its serial link and subscribes on Loaded.
            if (!main)
            {
                Singleton<PcConfig>.Instance.Serial.PacketReceived += PacketReceived;
            }
            Loaded += WindowLanguage_Loaded;
            Unloaded += WindowLanguage_Unloaded;
            Initialized += WindowLanguage_Initialized;
        }



        /// <summary>
        /// Treats the XAML MinWidth and MinHeight as the unscaled canvas. For example, with
        /// 800x600, ScalingFactor 1.5 and a 1280x1000 work area, 1200x900 fits and becomes the
        /// minimum size. With a 1280x720 work area, 900 exceeds 720, the ratios are 1.6 and 1.2,
        /// and the content is scaled by 1.2.
        /// </summary>
        private void WindowLanguage_Initialized(object sender, EventArgs e)
        {
            var useSharedScale = true;

            if (!mMain)
            {
                var canvas_w = MinWidth;
                var canvas_h = MinHeight;
                var sw = GetCurrentScreenWorkArea();

                if (canvas_w * Singleton<PcConfig>.Instance.ScalingFactor > sw.Width || canvas_h * Singleton<PcConfig>.Instance.ScalingFactor > sw.Height)
                {
                    // Pins the window to exactly the work area and removes resizing, so the fitted
                    // transform cannot be undone by the user.
                    useSharedScale = false;
                    MinWidth = sw.Width;
                    MinHeight = sw.Height;
                    MaxWidth = sw.Width;
                    MaxHeight = sw.Height;

                    // Taking the smaller of the two ratios keeps the aspect ratio so both axes fit.
                    var ratioWidth = sw.Width / canvas_w;
                    var ratioHeight = sw.Height / canvas_h;
                    var scale = Math.Min(ratioWidth, ratioHeight);
                    (Content as FrameworkElement).LayoutTransform
                        = new ScaleTransform(scale, scale);
                    ResizeMode = ResizeMode.CanMinimize;
                }
                else
                {
                    // Raises the minimum size to the scaled canvas before the shared transform is
                    // set below.
                    MinWidth = canvas_w * Singleton<PcConfig>.Instance.ScalingFactor;
                    MinHeight = canvas_h * Singleton<PcConfig>.Instance.ScalingFactor;
                }
            }

            // useSharedScale stays true unless the fit scaling above was applied. Main windows
            // always get the shared transform.
            if (useSharedScale)
            {
                (Content as FrameworkElement).LayoutTransform = Constants.ScaleTransform;
                if (mResize)
                {
                    ResizeMode = ResizeMode.CanResizeWithGrip;
                }
            }
        }

        private void WindowLanguage_Loaded(object sender, RoutedEventArgs e)
        {
            if (mSilenceReset)
            {
                // The panel goes into column 2, row 1. WPF clamps an index past the defined
                // columns or rows to the last one.
                if (Content is Grid)
                {
                    var content = Content as Grid;
                    var panel = new StackPanel()
                    {
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetColumn(panel, 2);
                    Grid.SetRow(panel, 1);

                    var childP1 = new StackPanel();
                    var childI1 = new Image();
                    childI1.Source = Singleton<PcConfig>.Instance.GetIcon("silence.ico");
                    RenderOptions.SetBitmapScalingMode(childI1, BitmapScalingMode.HighQuality);
                    childP1.Children.Add(childI1);
                    var childB1 = new Button()
                    {
                        Style = FindResource("LightGradientButton") as Style,
                        ToolTip = Singleton<PcConfig>.Instance.GetString("silence"),
                        Content = childP1,
                    };
                    childB1.Click += delegate (object o, RoutedEventArgs i)
                    {
                        // The reply timeout is handled by TimeoutCallBack, which does nothing, so
                        // a missing answer is silently ignored.
                        Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.Silence(0), TimeoutCallBack);
                    };

                    var childP2 = new StackPanel();
                    var childI2 = new Image();
                    childI2.Source = Singleton<PcConfig>.Instance.GetIcon("reset.ico");
                    RenderOptions.SetBitmapScalingMode(childI2, BitmapScalingMode.HighQuality);
                    childP2.Children.Add(childI2);
                    var childB2 = new Button()
                    {
                        Style = FindResource("LightGradientButton") as Style,
                        ToolTip = Singleton<PcConfig>.Instance.GetString("reset"),
                        Content = childP2,
                    };
                    childB2.Click += delegate (object o, RoutedEventArgs i)
                    {
                        Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.Reset(0), TimeoutCallBack);
                    };

                    panel.Children.Add(childB1);
                    panel.Children.Add(childB2);

                    // Kept so CentralConnected can toggle them with the connection state.
                    mBtnSilence = childB1;
                    mBtnReset = childB2;

                    content.Children.Add(panel);
                }
            }

            // Subscribed only after the buttons exist, so a connection event cannot arrive before
            // they are created.
            Singleton<PcConfig>.Instance.LanguageChanged += LanguageChanged;
            Singleton<PcConfig>.Instance.CentralConnected += CentralConnected;
            Singleton<PcConfig>.Instance.TechnicianChanged += TechnicianChanged;
            if (mMain)
            {
                Singleton<PcConfig>.Instance.Serial.PacketReceived += PacketReceived;
            }

            // The events only report changes, so the current language, connection and technician
            // mode are pushed once here to start in sync.
            LanguageChanged(this);
            CentralConnected(this, Singleton<PcConfig>.Instance.Connected);
            TechnicianChanged(this, Singleton<PcConfig>.Instance.TechnicianMode);
        }

        private void WindowLanguage_Unloaded(object sender, RoutedEventArgs e)
        {
            Singleton<PcConfig>.Instance.LanguageChanged -= LanguageChanged;
            Singleton<PcConfig>.Instance.CentralConnected -= CentralConnected;
            Singleton<PcConfig>.Instance.TechnicianChanged -= TechnicianChanged;
            // Removed for main and non-main windows alike, since each subscribed exactly once.
            // This drops the singleton's references to the closed window.
            Singleton<PcConfig>.Instance.Serial.PacketReceived -= PacketReceived;
        }



        /// <summary>
        /// Empty on purpose of the shown code: timeout data from silence and reset requests is
        /// discarded.
        /// </summary>
        private void TimeoutCallBack(List<byte> data)
        {
        }



        /// <summary>
        /// SystemParameters.WorkArea is the primary display's work area, whichever screen the
        /// window is on. Only Width and Height are set, so X and Y stay zero.
        /// </summary>
        private Rect GetCurrentScreenWorkArea()
        {
            return new Rect()
            {
                Width = SystemParameters.WorkArea.Width,
                Height = SystemParameters.WorkArea.Height,
            };
        }
    }
}
