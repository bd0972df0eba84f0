/*
 * Switches the selected driver lines of one detector type on for a timed test. SetActive(true)
 * sends a driver-test message for each selected line over the shared serial link and starts a
 * timer. The timer's tick sends the off messages and stops it, so each activation ends after Delay
 * seconds. ForceStop runs that tick early. The timer is not serialized, so a deserialized instance
 * needs InitTimer before Delay or SetActive is used.
 */
using MisaVia;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace MD2400SA.Data.Gui
{
    // Inside the namespace, so Detector means MisaVia.Detector here and not MD2400SA.Data.Detector.
    using Detector = MisaVia.Detector;
    using Protocol = MisaVia.Protocol;

    /// <summary>
    /// Group of detector controls with common off delay.
    /// </summary>
    [Serializable()]
    public class DetectorTestControlType
    {
        private List<DriverLine> mLines;
        /// <summary>
        /// A deserialized instance has a null timer until InitTimer is called.
        /// </summary>
        [NonSerialized()]
        private DispatcherTimer mTimer;

        public bool Enable { get; set; }

        public bool SetReady { get; set; }
        /// <summary>
        /// Whole seconds, e.g. 5 gives a 5 s off delay; it throws if the timer has not been created
        /// yet.
        /// </summary>
        public int Delay { set { mTimer.Interval = new TimeSpan(0, 0, value); } }

        public Detector.DetectorTypeIcon DetectorType { get; private set; }
        public string TypeName 
        {
            get
            {
                // Icon values not listed below keep the error key.
                string key = "error";
                switch (DetectorType)
                {
                    case Detector.DetectorTypeIcon.Smoke:
                        key = "detector";
                        break;
                    case Detector.DetectorTypeIcon.MCP:
                        key = "mcp";
                        break;
                    case Detector.DetectorTypeIcon.Module:
                        key = "module";
                        break;
                    case Detector.DetectorTypeIcon.Sounder:
                        key = "sounder";
                        break;
                    case Detector.DetectorTypeIcon.Other:
                        key = "other";
                        break;
                }
                return Singleton<PcConfig>.Instance.GetString(key);
            }
        }

        // Constructor.
        public DetectorTestControlType(Detector.DetectorTypeIcon type, List<DriverLine> lines)
        {
            this.InitTimer();
            this.SetReady = false;
            this.Enable = true;
            this.DetectorType = type;
            this.mLines = lines;
        }

        public void InitTimer()
        {
            // Each call replaces the timer and attaches the handler to the new one, so the handler
            // is never attached twice to one timer; the interval stays zero until Delay is set.
            this.mTimer = new DispatcherTimer();

            // Setup callback to turn off drivers after set time.
            this.mTimer.Tick += this.MTimer_Tick;
        }

        /// <summary>
        /// Set drivers on / off.
        /// </summary>
        /// <param name="on">True = on, false = off.</param>
        public void SetActive(bool on)
        {
            // Get the driver settings.
            var testData = GeneralUtilities.GetTestControl(this.mLines.FindAll(l => l.Selected), on);

            // Send the test data.
            foreach (var controlData in testData.Data)
                Singleton<PcConfig>.Instance.Serial.Send(Protocol.PcConfigSA.DriverTest(controlData.Key.Item1,
                                            controlData.Key.Item2,
                                            controlData.Value.Flags,
                                            0));

            // Start timer to turn off drivers
            if (on)
                this.mTimer.Start();
        }

        public void ForceStop()
        {
            // Only acts while an on period is running, so calling it when idle sends nothing.
            if (this.mTimer.IsEnabled)
            {
                this.MTimer_Tick(this, null);
            }
        }

        /// <summary>
        /// SetActive(false) does not restart the timer, and the Stop that follows makes this
        /// repeating timer fire once per activation.
        /// </summary>
        private void MTimer_Tick(object sender, EventArgs e)
        {
            SetActive(false);
            this.mTimer.Stop();
        }
    }
}
