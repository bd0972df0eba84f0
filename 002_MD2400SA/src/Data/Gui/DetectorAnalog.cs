using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MisaVia.Detector;

namespace MD2400SA.Data.Gui
{
    /// <summary>
    /// One detector row of the analog, drift, month-of-manufacture and detector test screens. A
    /// separator row (between zone 1 and zone 2) is never asked and ignores every filter.
    /// </summary>
    public class DetectorAnalog : INotifyPropertyChanged
    {
        // Not derivable: how many readings the history keeps.
        private const int HISTORY_SIZE = 100;

        private bool mAbsentProgram, mDrift, mInAlarm, mInTest, mIsolatorOpen, mOutService, mPolling, mScannedFault, mTestAlarm, mVisible;
        private int mLevel;
        private int? mGroup, mMonthOfManufactureData1, mMonthOfManufactureData2;
        private double mDriftPercentage;
        private string mAnalogValue;
        private AnalogMarker mMarked;
        private PresentValue mPresent;
        private DetectorType mDetType;

        public event PropertyChangedEventHandler PropertyChanged;

        public int      Zone { get; private set; }
        public int      Detector { get; private set; }
        /// <summary>
        /// The detector's own name, as the parameters hold it.
        /// </summary>
        public string   NameSingle { get; private set; }
        public bool     IgnoreFilter { get; private set; }
        public FixedSizedQueue<int> History { get; private set; }

        public bool AbsentProgram { get => mAbsentProgram; set => Set(ref mAbsentProgram, value); }
        public bool Drift { get => mDrift; set => Set(ref mDrift, value); }
        public bool InAlarm { get => mInAlarm; set => Set(ref mInAlarm, value); }
        public bool InTest { get => mInTest; set => Set(ref mInTest, value); }
        public bool IsolatorOpen { get => mIsolatorOpen; set => Set(ref mIsolatorOpen, value); }
        public bool OutService { get => mOutService; set => Set(ref mOutService, value); }
        public bool Polling { get => mPolling; set => Set(ref mPolling, value); }
        public bool ScannedFault { get => mScannedFault; set => Set(ref mScannedFault, value); }
        public bool TestAlarm { get => mTestAlarm; set => Set(ref mTestAlarm, value); }
        public bool Visible { get => mVisible; set => Set(ref mVisible, value); }
        public int? Group { get => mGroup; set => Set(ref mGroup, value); }
        /// <summary>
        /// State level of the reading, 0 open to 5 short circuit (LevelColorConvertor).
        /// </summary>
        public int Level { get => mLevel; set => Set(ref mLevel, value); }
        public string AnalogValue { get => mAnalogValue; set => Set(ref mAnalogValue, value); }
        /// <summary>
        /// Drift in percent, 0 to 100; -1 until a drift reading arrived.
        /// </summary>
        public double DriftPercentage { get => mDriftPercentage; set => Set(ref mDriftPercentage, value); }
        public AnalogMarker Marked { get => mMarked; set => Set(ref mMarked, value); }
        public PresentValue Present { get => mPresent; set => Set(ref mPresent, value); }
        public DetectorType DetType { get => mDetType; set => Set(ref mDetType, value); }

        /// <summary>
        /// NVM word 1, the low 8 bits of the month count.
        /// </summary>
        public int? MonthOfManufactureData1
        {
            get => mMonthOfManufactureData1;
            set { Set(ref mMonthOfManufactureData1, value); OnPropertyChanged(nameof(MonthOfManufacture)); }
        }

        /// <summary>
        /// NVM word 7, whose bit 7 is bit 8 of the month count.
        /// </summary>
        public int? MonthOfManufactureData2
        {
            get => mMonthOfManufactureData2;
            set { Set(ref mMonthOfManufactureData2, value); OnPropertyChanged(nameof(MonthOfManufacture)); }
        }

        /// <summary>
        /// Months counted from January 1998, as the old NVMSoteriaDevice reads them; empty until
        /// both words arrived.
        /// </summary>
        public string MonthOfManufacture
        {
            get
            {
                if (!mMonthOfManufactureData1.HasValue || !mMonthOfManufactureData2.HasValue)
                {
                    return string.Empty;
                }
                int months = ((mMonthOfManufactureData2.Value << 1) & 0x100) | mMonthOfManufactureData1.Value;
                return new DateTime(1998, 1, 1).AddMonths(months).ToString("MM/yyyy");
            }
        }

        public DetectorAnalog(int zone, int detector, string name, bool separator)
        {
            Zone = zone;
            Detector = detector;
            NameSingle = name;
            IgnoreFilter = separator;
            History = new FixedSizedQueue<int>(HISTORY_SIZE);
            mVisible = true;
            mDriftPercentage = -1;
            mPresent = separator ? PresentValue.NOT_AVAILABLE : PresentValue.NONE;
        }

        /// <summary>
        /// Stores a reading and its level; a reading means the detector answered (WindowDrift keeps
        /// only rows no longer UNKNOWN). The drift scan passes the 5-bit drift value as the
        /// reading; each step counts 5 %, the step of the drift filters, up to 100 %.
        /// </summary>
        public void SetAnalogValueLevel(int analog, int level, bool history = true)
        {
            Present = PresentValue.YES;
            AnalogValue = analog.ToString();
            Level = level;
            DriftPercentage = Math.Min(analog * 5, 100);
            if (history)
            {
                History.Enqueue(analog);
            }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string property = null)
        {
            field = value;
            OnPropertyChanged(property);
        }

        private void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
