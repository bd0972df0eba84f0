using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Polls the analog values of the detectors of the chosen zones and shows them in the analog
    /// view, as the detector test does but without a test. Stopping stores the last values in the
    /// parameters for the parameter documentation.
    /// </summary>
    public partial class WindowAnalogValues : WindowLanguage
    {
        private bool mStarted;
        /// <summary>
        /// Index in mValues of the detector being asked; -1 right after a start.
        /// </summary>
        private int mPointer;
        private List<DetectorRange> mRange;
        private ObservableCollection<DetectorAnalog> mValues;

        public WindowAnalogValues() : base(true, false)
        {
            InitializeComponent();

            mStarted = false;
            mPointer = -1;
            // Start 0 marks a range the panel has not reported yet.
            mRange = new List<DetectorRange>() { new DetectorRange(1, true) { Start = 0 }, new DetectorRange(2, false) { Start = 0 } };
            mValues = new ObservableCollection<DetectorAnalog>();

            mField.Values = mValues;
            mField.Purpose = AnalogPurpose.ANALOG_VALUE;
            mField.AddFilter();
            mField.AddFilter();

            // The periphery reply tells whether zone 2 is offered; until it (or its timeout)
            // arrives the window stays disabled.
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskPeriphery(0), 10, 1, TimeOutCallBackPeriphery, RetryCallBack);

            IsEnabled = false;
            Closing += WindowAnalogValues_Closing;
        }

        private void WindowAnalogValues_Closing(object sender, CancelEventArgs e)
        {
            // Closing ends a running scan the same way as the stop button, so the panel leaves
            // analog mode and the heartbeat comes back.
            if (mStarted)
                SetStarted(false);
        }

        protected override void CentralConnected(object sender, bool i)
        {
            base.CentralConnected(sender, i);
            if (!mStarted)
                btnStartStop.IsEnabled = i;
            else
                Singleton<PcConfig>.Instance.HeartBeat = !i;
        }

        protected override void LanguageChanged(object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("analog_values");
            lblZone.Content = Singleton<PcConfig>.Instance.GetString("zone");
            btnStartStop.Content = Singleton<PcConfig>.Instance.GetString(mStarted ? "stop" : "start");
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            IoPacket packet = new IoPacket(i.Packet);
            if (packet.Group != (byte)IoFuncGroup.BUCKET_BRIGADE)
                return;

            switch (packet.Code)
            {
                case (byte)BucketBrigade.RX_CONFIGURATION_DEVICE_VERSION_PANEL_SW:
                    // The panel acknowledged AnalogValueStartStop ('I'): polling starts.
                    if (packet.Body[(int)BucketBrigadeGroup85.OFFSET_SMTD] == (byte)'I' && mStarted)
                        AskNext(false);
                    break;
                case (byte)BucketBrigade.READ_MAINTENANCE_DC78_AVERAGE_RANGE_ZONE_1:
                    {
                        DetectorRange range = mRange.FirstOrDefault(r => r.Zone == packet.Body[(int)BucketBrigadeGroup78.OFFSET_ZONE]);
                        if (range != null)
                        {
                            range.Start = Utils.MergeValue(packet.Body[1], packet.Body[0]);
                            range.Stop = Utils.MergeValue(packet.Body[3], packet.Body[2]);
                        }
                        break;
                    }
                case (byte)BucketBrigade.READ_DC69_LEDS_CHANGED:
                    if (mStarted)
                        SetAnalog(packet);
                    break;
                case (byte)BucketBrigade.READ_FIRMWARE_VERSION_CAP_CODE_DATE:
                    FillZones(packet.Body[(int)BucketBrigadeGroup84.OFFSET_IS_LOOP_2_ACTIVE] == 1);
                    break;
            }
        }

        /// <summary>
        /// Reads one analog reply into its detector, as the detector test does, and asks the next
        /// detector when the reply is for the one being polled.
        /// </summary>
        private void SetAnalog(IoPacket packet)
        {
            int zone = packet.Body[(int)BucketBrigadeGroup69.OFFSET_ZONE];
            int detector = Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_HIGH], packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_LOW]);
            byte leds = packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS];

            DetectorAnalog da = mValues.FirstOrDefault(d => d.Zone == zone && d.Detector == detector);
            if (da != null)
            {
                da.ScannedFault = false;
                string analog = Encoding.ASCII.GetString(packet.Body.GetRange((int)BucketBrigadeGroup69.OFFSET_READ_ANALOG_PURPOSE1_1, 3).ToArray()).Trim(ProtocolConstants.TRIMCHARS);
                // Kept in the history: the state buttons and the detail window read it.
                da.SetAnalogValueLevel(int.Parse(analog), packet.Body[(int)BucketBrigadeGroup69.OFFSET_SENSITIVITY]);
                da.AbsentProgram = Utils.CheckBit(leds, (int)DetectorLeds.ABSENT_PROGRAM);
                da.Present = Utils.CheckBit(leds, 0) ? PresentValue.YES : PresentValue.NO;
                if (da.Present == PresentValue.YES)
                {
                    da.IsolatorOpen = Utils.CheckBit(leds, (int)DetectorLeds.ISOLATOR_OPEN);
                    da.Drift = Utils.CheckBit(leds, (int)DetectorLeds.DRIFT);
                    if (!da.AbsentProgram)
                    {
                        da.Group = packet.Body[(int)BucketBrigadeGroup69.OFFSET_CIE_INTERVAL];
                        da.InAlarm = Utils.CheckBit(leds, (int)DetectorLeds.IN_ALARM);
                        da.TestAlarm = Utils.CheckBit(leds, (int)DetectorLeds.TEST_ALARM);
                        // A byte of 0 means out of service.
                        da.OutService = !Convert.ToBoolean(packet.Body[(int)BucketBrigadeGroup69.OFFSET_OUT_SERVICE]);
                        da.InTest = Convert.ToBoolean(packet.Body[(int)BucketBrigadeGroup69.OFFSET_IN_TEST]);
                    }
                }
                da.Visible = mField.CheckFilter(da);
            }

            if (mPointer >= 0 && mValues[mPointer].Zone == zone && mValues[mPointer].Detector == detector)
                AskNext(false);
        }

        /// <summary>
        /// Asks the next detector, round and round until stopped; separator rows are skipped. A
        /// detector whose request timed out is marked as not answering.
        /// </summary>
        private void AskNext(bool fault)
        {
            if (!mStarted || mValues.Count == 0)
                return;

            if (mPointer != -1)
            {
                mValues[mPointer].Polling = false;
                if (fault)
                    mValues[mPointer].ScannedFault = true;
            }
            do
            {
                mPointer = (mPointer + 1) % mValues.Count;
            }
            while (mValues[mPointer].Present == PresentValue.NOT_AVAILABLE);

            mValues[mPointer].Polling = true;
            mField.Scanning = string.Format("{0} {1} {2} {3}", Singleton<PcConfig>.Instance.GetString("zone"), mValues[mPointer].Zone, Singleton<PcConfig>.Instance.GetString("detector"), mValues[mPointer].Detector);
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskAnalogValue(mValues[mPointer].Zone, mValues[mPointer].Detector), 5, 1, TimeOutCallBackAnalog, RetryCallBack);
        }

        private void AddValues(DetectorRange range)
        {
            if (!range.Selected || range.Start == 0)
                return;
            foreach (int detector in GeneralUtilities.GetRange(range.Start, range.Stop))
            {
                DetectorAnalog da = new DetectorAnalog(range.Zone, detector, Singleton<PcConfig>.Instance.Parameters.GetDetectorName(range.Zone, detector), false);
                Detector det = Singleton<PcConfig>.Instance.Parameters.DetectorExist(range.Zone, detector);
                if (det != null)
                    da.DetType = det.Type;
                da.Visible = mField.CheckFilter(da);
                mValues.Add(da);
            }
        }

        private void SetStarted(bool on)
        {
            if (on)
            {
                mValues.Clear();
                mPointer = -1;
                AddValues(mRange[0]);
                // Zone 1 and zone 2 rows are split by a separator row.
                if (mValues.Count > 0 && mRange[1].Selected && mRange[1].Start != 0)
                    mValues.Add(new DetectorAnalog(0, 0, string.Empty, true));
                AddValues(mRange[1]);

                if (mValues.Count == 0)
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("no_address_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                if (mPointer != -1)
                    mValues[mPointer].Polling = false;
                mField.Scanning = string.Empty;

                // The answered detectors of this scan replace the stored analog values.
                Singleton<PcConfig>.Instance.Parameters.AnalogValues.Clear();
                foreach (DetectorAnalog d in mValues)
                {
                    if (d.Present == PresentValue.YES || d.Present == PresentValue.NO)
                        Singleton<PcConfig>.Instance.Parameters.AnalogValues.Add(new DetectorAnalogFile(d.Zone, d.Detector, d.AnalogValue, d.Level, d.Present == PresentValue.YES));
                }
            }

            mStarted = on;
            // The heartbeat is paused while polling so the analog traffic has the link.
            Singleton<PcConfig>.Instance.HeartBeat = !on;
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AnalogValueStartStop(on), TimeOutCallBackDummy);
            cbZoneFilter.IsEnabled = !on;
            LanguageChanged(this);
        }

        private void FillZones(bool zone2)
        {
            IsEnabled = true;
            cbZoneFilter.Items.Clear();
            if (zone2)
                cbZoneFilter.Items.Add(new ZoneSelection(new List<int>() { 1, 2 }, Singleton<PcConfig>.Instance.GetString("all")));
            cbZoneFilter.Items.Add(new ZoneSelection(new List<int>() { 1 }, string.Format("{0} 1", Singleton<PcConfig>.Instance.GetString("zone"))));
            if (zone2)
                cbZoneFilter.Items.Add(new ZoneSelection(new List<int>() { 2 }, string.Format("{0} 2", Singleton<PcConfig>.Instance.GetString("zone"))));
            cbZoneFilter.SelectedIndex = 0;
        }

        /// <summary>
        /// Without a periphery reply both zones are offered.
        /// </summary>
        private void TimeOutCallBackPeriphery(List<byte> packet)
        {
            FillZones(true);
        }

        private void TimeOutCallBackAnalog(List<byte> packet)
        {
            AskNext(true);
        }

        private void TimeOutCallBackDummy(List<byte> packet)
        {
        }

        private void RetryCallBack(List<byte> packet)
        {
        }

        private void cbZoneFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZoneSelection selection = cbZoneFilter.SelectedItem as ZoneSelection;
            if (selection == null)
                return;
            // The chosen zones ask the panel for their address range; the replies fill mRange.
            foreach (DetectorRange range in mRange)
                range.Selected = selection.Zones.Contains(range.Zone);
            foreach (int zone in selection.Zones)
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskDetectorRange(zone, 0));
        }

        private void btnStartStop_Click(object sender, RoutedEventArgs e)
        {
            SetStarted(!mStarted);
        }
    }
}
