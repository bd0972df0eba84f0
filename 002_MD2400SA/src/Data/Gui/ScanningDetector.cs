/*
 * Pairs a Detector with two scan results, presence and type match, and exposes both together as a
 * tuple for binding.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MD2400SA.Data.Gui
{
    public class ScanningDetector : INotifyPropertyChanged
    {
        private bool mPresent;

        public Detector Detector { get; private set; }
        public Tuple<bool, bool> DetectorProperties
        {
            get { return Tuple.Create(Present, TypeGood); }
        }
        public bool Present 
        { 
            get { return mPresent; } 
            // Raises on every assignment, even an unchanged one, and also for DetectorProperties,
            // because that tuple is rebuilt from Present on each read.
            set 
            { 
                mPresent = value;
                OnPropertyChanged();
                OnPropertyChanged("DetectorProperties");
            } 
        }
        public bool TypeGood { get; private set; }

        public ScanningDetector(Detector detector, bool present, bool typegood)
        {
            Detector = detector;
            // Writing the field directly means construction raises no events.
            mPresent = present;
            TypeGood = typegood;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
