/*
 * Data objects behind the detector test views: a named range of zone numbers, one logged result
 * per detector reading, and a wrapper that pairs a configured driver line with its flag list and
 * the callbacks the view uses. The result and the driver-line wrapper implement
 * INotifyPropertyChanged and raise the event only when a bound value actually changes. Writing the
 * same value again causes no view refresh.
 */
using MisaVia;
using MD2400SA.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MD2400SA.Data.Gui
{
    public class DetectortestRange
    {
        public string Name { get; private set; }
        public List<int> Zones { get; private set; }
        public DetectortestRange(string name, List<int> zones)
        {
            Name = name;
            Zones = zones;
        }
    }

    /// <summary>
    /// Zone, detector number, analog value, number, names and creation time are fixed once built;
    /// Confirmed, Visible and ReAlarm are the only settable fields and each notifies on change.
    /// </summary>
    public class DetectortestResult : INotifyPropertyChanged
    {
        private bool mConfirmed;
        public bool Confirmed
        {
            get { return mConfirmed; }
            set
            {
                if (this.mConfirmed != value)
                {
                    this.mConfirmed = value;
                    this.OnPropertyChanged("Confirmed");
                }
            }
        }

        private bool mVisible;
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                if (this.mVisible != value)
                {
                    this.mVisible = value;
                    this.OnPropertyChanged("Visible");
                }
            }
        }

        private bool mReAlarm;
        public bool ReAlarm
        {
            get { return mReAlarm; }
            set
            {
                if (this.mReAlarm != value)
                {
                    this.mReAlarm = value;
                    this.OnPropertyChanged("ReAlarm");
                }
            }
        }

        public int Zone { get; private set; }
        public int Detector { get; private set; }
        public int AnalogValue { get; private set; }
        /// <summary>
        /// Display form of the analog value, e.g. 42 gives "[42]"; it needs no change event because
        /// AnalogValue cannot change after construction.
        /// </summary>
        public string AnalogGUI { get { return string.Format("[{0}]", AnalogValue); } }
        public int Number { get; private set; }
        public DateTime DateTime { get; private set; }
        public string Name { get; private set; }
        public string NameReport { get; private set; }

        public DetectortestResult(int zone, int detector, int analog, int number, string name, string nameReport)
        {
            this.Confirmed = false;
            this.Visible = true;
            this.Zone = zone;
            this.Detector = detector;
            this.AnalogValue = analog;
            this.Number = number;
            // Local time taken when this object is built.
            this.DateTime = DateTime.Now;
            this.Name = name;
            this.NameReport = nameReport;
            
            // Written to the field directly, so no ReAlarm event is raised here; Confirmed and
            // Visible go through their setters, but no handler can be attached yet.
            this.mReAlarm = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters pass the property name explicitly; when it is omitted, CallerMemberName fills in
        /// the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    public class DriverLineData : INotifyPropertyChanged
    {
        /// <summary>
        /// Public field: writing it directly changes the selection without raising PropertyChanged.
        /// </summary>
        public bool mSelected;
        public bool Selected 
        { 
            get 
            { 
                return mSelected; 
            } 
            set 
            {
                if (mSelected != value)
                {
                    mSelected = value;
                    OnPropertyChanged("Selected");
                }
            } 
        }

        public DriverLine ControlLine { get; private set; }
        public ParameterSA Parameters { get; private set; }
        public Func<bool> Changed { get; private set; }           // Return true if line changed.
        public Action Update { get; private set; }               // Update GUI.
        public Action<ControlFlagGui, bool> SelectionFlagCallBack { get; private set; }  // Callback that works when a selection flag changed.
        public Action SelectedChange { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<ControlFlagGui> Flags { get; private set; }
        public Action RefreshView { get; set; }         // Clear lines without having to restart.

        public event PropertyChangedEventHandler PropertyChanged;

        public DriverLineData(ParameterSA parameters, 
                              DriverLine line, 
                              System.Collections.ObjectModel.ObservableCollection<ControlFlagGui> flags, 
                              Func<bool> changed, 
                              Action update, 
                              Action<ControlFlagGui, bool> selectionFlagCallBack,
                              Action selectedChanged)
        {
            this.Parameters = parameters;
            this.ControlLine = line;
            this.Flags = flags;
            this.Changed = changed;
            this.Update = update;
            this.SelectionFlagCallBack = selectionFlagCallBack;
            this.SelectedChange = selectedChanged;

            // mSelected already starts false, so this assignment raises no event.
            Selected = false;
        }

        /// <summary>
        /// Same pattern as in the result class, raising the event for the named property only when
        /// a handler is attached.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
