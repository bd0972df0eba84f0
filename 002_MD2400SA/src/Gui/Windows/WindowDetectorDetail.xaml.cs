/*
 * Keeps the detail window tied to one DetectorAnalog at a time. Show swaps the PropertyChanged
 * subscription and the DataContext, and Detector_PropertyChanged refreshes what the bindings do
 * not cover. Step moves through the shared collection with wrap-around. Closing calls Show(null),
 * so the detector shown last no longer holds the window's handler.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Shows one scanned detector of the analog view and follows its values while the scan goes
    /// on. Previous/Next step through the same collection, skipping separators and detectors
    /// absent from the program, which the view does not open either.
    /// </summary>
    public partial class WindowDetectorDetail : WindowLanguage
    {
        private DetectorAnalog mDetector;
        /// <summary>
        /// The same collection the view shows, read live by Step, so items added or removed there
        /// count on the next press.
        /// </summary>
        private ObservableCollection<DetectorAnalog> mValues;

        public WindowDetectorDetail(DetectorAnalog detector, ObservableCollection<DetectorAnalog> values)
            : base(false, false)
        {
            InitializeComponent();
            mValues = values;
            // Without this, the last detector shown would keep a reference to the closed window
            // through its event.
            Closed += (s, e) => Show(null);
            Show(detector);
        }

        protected override void LanguageChanged(object sender)
        {
            // Reads mDetector, which the constructor's Show has set before the window can load.
            Title = string.Format("{0} {1}.{2}", Singleton<PcConfig>.Instance.GetString("detector"), mDetector.Zone, mDetector.Detector);
            lblZone.Content = Singleton<PcConfig>.Instance.GetString("zone");
            lblDetector.Content = Singleton<PcConfig>.Instance.GetString("detector");
            lblName.Content = Singleton<PcConfig>.Instance.GetString("name");
            lblType.Content = Singleton<PcConfig>.Instance.GetString("detector_type");
            lblGroup.Content = Singleton<PcConfig>.Instance.GetString("group");
            lblAnalog.Content = Singleton<PcConfig>.Instance.GetString("analog_value_short");
            lblLevel.Content = Singleton<PcConfig>.Instance.GetString("level");
            lblHistory.Content = Singleton<PcConfig>.Instance.GetString("analog_values");
            chkPresent.Content = Singleton<PcConfig>.Instance.GetString("present");
            chkAlarm.Content = Singleton<PcConfig>.Instance.GetString("alarm");
            chkDrift.Content = Singleton<PcConfig>.Instance.GetString("drift");
            chkOutService.Content = Singleton<PcConfig>.Instance.GetString("out_service");
            chkInTest.Content = Singleton<PcConfig>.Instance.GetString("in_test");
            chkIsolator.Content = Singleton<PcConfig>.Instance.GetString("isolator");
            chkNoResponse.Content = Singleton<PcConfig>.Instance.GetString("no_response");
            btnPrevious.Content = Singleton<PcConfig>.Instance.GetString("previous");
            btnNext.Content = Singleton<PcConfig>.Instance.GetString("next");
            btnOk.Content = Singleton<PcConfig>.Instance.GetString("ok");
        }

        /// <summary>
        /// Switches the shown detector; null only drops the change subscription (on close).
        /// </summary>
        private void Show(DetectorAnalog detector)
        {
            // Unsubscribes from the previous detector first, so switching never leaves two
            // detectors updating the window.
            if (mDetector is INotifyPropertyChanged old)
                old.PropertyChanged -= Detector_PropertyChanged;
            if (detector == null)
                return;

            mDetector = detector;
            DataContext = detector;
            if (detector is INotifyPropertyChanged changed)
                changed.PropertyChanged += Detector_PropertyChanged;
            // Run once by hand so the present box and history show the new detector before any
            // property changes.
            Detector_PropertyChanged(this, null);
            // Once loaded, the title is rebuilt here so it names the new zone and detector.
            if (IsLoaded)
                LanguageChanged(this);
        }

        /// <summary>
        /// The bound fields follow by themselves; the history and present state are read again.
        /// </summary>
        private void Detector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event arguments are ignored, so any property change re-reads both the present
            // state and the history.
            chkPresent.IsChecked = mDetector.Present == PresentValue.YES;
            icHistory.ItemsSource = mDetector.History.List();
        }

        /// <summary>
        /// Walks from the current item in the given direction with wrap-around, and adding Count
        /// keeps the index non-negative. With 5 items, index 0 and direction -1, it tries 4, 3, 2,
        /// 1. If none is present and in the program, the window keeps its detector.
        /// </summary>
        private void Step(int direction)
        {
            int index = mValues.IndexOf(mDetector);
            for (int i = 1; i < mValues.Count; i++)
            {
                DetectorAnalog d = mValues[(index + direction * i + mValues.Count) % mValues.Count];
                if (d.Present != PresentValue.NOT_AVAILABLE && !d.AbsentProgram)
                {
                    Show(d);
                    break;
                }
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            Step(-1);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            Step(1);
        }
    }
}
