/*
 * Holds the state for a timed detector test: per-type controls that switch selected driver lines
 * on over the serial link and off again after a delay, plus a line list built from the
 * configuration. DetectorTestControls owns the types, lines and groups, and its UpdateLines method
 * rebuilds Lines from the PcConfig singleton. Each DetectorTestControlType keeps a DispatcherTimer
 * that is not serialized, so InitTimers recreates the timers and reapplies Delay to them.
 * SetActive(true) sends the on commands and starts the timer, whose tick sends the off commands
 * and stops it.
 */
using MisaVia;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace MD2400SA.Data.Gui
{
    [Serializable()]
    public class DetectorTestControls
    {
        /// <summary>
        /// Delay in seconds; it reaches each type's timer only when InitTimers runs.
        /// </summary>
        private int mDelay;
        public bool Init { get; set; }

        public int Delay
        {
            get
            {
                return mDelay;
            }

            set
            {
                mDelay = value;
            }
        }

        public List<DetectorTestControlType> Types { get; private set; }
        public List<DriverLine> Lines { get; private set; }
        public List<Group> Groups { get; private set; }

        public DetectorTestControls()
        {
            Init = false;
            Lines = new List<DriverLine>();
            Types = new List<DetectorTestControlType>();
            Groups = new List<Group>();
            Delay = 5;
        }

        public void InitTimers()
        {
            // Each new timer gets no interval of its own, so Delay is applied after InitTimer and
            // never before it.
            foreach (var type in Types)
            {
                type.InitTimer();
                type.Delay = mDelay;
            }
        }

        public void UpdateLines()
        {
            // Lines stays empty when no group has EvacDelayed set.
            Lines.Clear();

            if (Groups.Exists(g => g.EvacDelayed))
            {
                // The first pass takes inhibited MCP, MCP_SA, or SCI lines whose first relay value
                // is the MCP type, limited to the lines on the general control.
                var mcps = Singleton<PcConfig>.Instance.Parameters.Drivers.FindAll(dl =>
                    dl.Control == Singleton<PcConfig>.Instance.Parameters.GeneralControl &&
                    Utils.CheckBit(dl.Flags, (int)DriverLine.LineFlags.Inhibit) &&
                    (dl.Module == Protocol.ControlModule.MCP || dl.Module == Protocol.ControlModule.MCP_SA || (dl.Module == Protocol.ControlModule.SCI && dl.RelayValues[0] == (int)Detector.DetectorType.MCP))
                );

                foreach (var mcp in mcps)
                {
                    DriverLine line = ObjectUtilities.CloneObject(mcp);
                    line.Selected = true;
                    // Control 0 marks these copies as general-control lines, not lines of a group.
                    line.Control = 0;

                    if (line.Module == Protocol.ControlModule.SCI)
                    {
                        // Only relay values 1 to 3 are cleared, so index 0 keeps the MCP type that
                        // selected the line.
                        for (int i = 1; i < 4; i++)
                        {
                            line.RelayValues[i] = 0;
                        }
                    }
                    Lines.Add(line);
                }

                foreach (Group group in Groups)
                {
                    if (group.EvacDelayed)
                    {
                        List<Detector> detList = new List<Detector>();
                        // Detectors from every zone are pooled, then filtered to this group and to
                        // a nonzero control.
                        foreach (Zone zone in Singleton<PcConfig>.Instance.Parameters.Zones)
                        {
                            detList.AddRange(zone.Detectors);
                        }

                        List<Detector> detectors = detList.FindAll(d => d.Group == group.Number && d.Control != 0);

                        var lines = Singleton<PcConfig>.Instance.Parameters.Drivers.FindAll(dl =>
                            detectors.Exists(d => d.Control == dl.Control) &&
                            Utils.CheckBit(dl.Flags, (int)DriverLine.LineFlags.Inhibit) &&
                            (dl.Module == Protocol.ControlModule.MCP || dl.Module == Protocol.ControlModule.MCP_SA || (dl.Module == Protocol.ControlModule.SCI && dl.RelayValues[0] == (int)Detector.DetectorType.MCP))
                        );

                        foreach (DriverLine lineParameters in lines)
                        {
                            // The duplicate check compares module, address, zone, flags and all
                            // four relay values but not Control. A line already added by the first
                            // pass or by an earlier group is therefore skipped, and the first copy
                            // wins.
                            if (!Lines.Exists(dl =>
                                                dl.Module == lineParameters.Module &&
                                                dl.Address == lineParameters.Address &&
                                                dl.Zone == lineParameters.Zone &&
                                                dl.Flags == lineParameters.Flags &&
                                                dl.RelayValues[0] == lineParameters.RelayValues[0] &&
                                                dl.RelayValues[1] == lineParameters.RelayValues[1] &&
                                                dl.RelayValues[2] == lineParameters.RelayValues[2] &&
                                                dl.RelayValues[3] == lineParameters.RelayValues[3]
                            ))
                            {
                                DriverLine line = ObjectUtilities.CloneObject(lineParameters);
                                line.Selected = true;
                                // Unlike the first pass, these copies take the group number as
                                // their Control.
                                line.Control = group.Number;
                                Lines.Add(line);
                            }
                        }
                    }
                }
            }
        }
    }

    [Serializable()]
    public class DetectorTestControlType
    {
        private List<DriverLine> mLines;

        /// <summary>
        /// Not serialized, so a deserialized instance has a null timer until InitTimer runs, and
        /// the Delay setter would fail before then.
        /// </summary>
        [NonSerialized]
        private DispatcherTimer mTimer;

        public bool Enable { get; set; }
        public bool SetReady { get; set; }

        public int Delay
        {
            set
            {
                // The value is whole seconds; for example, 5 gives a five-second run before the
                // tick switches the lines off.
                mTimer.Interval = new TimeSpan(0, 0, value);
            }
        }

        public Detector.DetectorTypeIcon DetectorType { get; private set; }
        public string TypeName
        {
            get
            {
                // Any icon not listed keeps the key "error"; the key is then looked up through
                // PcConfig.GetString.
                string name = "error";
                switch (DetectorType)
                {
                    case Detector.DetectorTypeIcon.DETECTOR_SMOKE:
                        name = "detector";
                        break;
                    case Detector.DetectorTypeIcon.DETECTOR_MCP:
                        name = "mcp";
                        break;
                    case Detector.DetectorTypeIcon.DETECTOR_MODULE:
                        name = "module";
                        break;
                    case Detector.DetectorTypeIcon.DETECTOR_SOUNDER:
                        name = "sounder";
                        break;
                    case Detector.DetectorTypeIcon.DETECTOR_OTHER:
                        name = "other";
                        break;
                }

                return Singleton<PcConfig>.Instance.GetString(name);
            }
        }

        public DetectorTestControlType(Detector.DetectorTypeIcon type, List<DriverLine> lines)
        {
            InitTimer();

            SetReady = false;
            Enable = true;
            DetectorType = type;
            mLines = lines;
        }

        public void InitTimer()
        {
            // A new timer replaces any earlier one, along with its interval and subscription.
            mTimer = new DispatcherTimer();
            mTimer.Tick += MTimer_Tick;
        }

        public void SetActive(bool on)
        {
            // Only lines marked Selected are passed on. One DriverTest command is sent for each
            // entry that GetTestControl returns, built from the entry's key pair and its flags.
            var outList = GeneralUtilities.GetTestControl(mLines.FindAll(l => l.Selected), on);
            foreach (var line in outList.Data)
            {
                Singleton<PcConfig>.Instance.Serial.Send(Protocol.PcConfigSA.DriverTest(line.Key.Item1, line.Key.Item2, line.Value.Flags, 0));
            }

            // Switching off does not stop the timer itself; the tick handler does that after it
            // sends the off commands.
            if (on)
            {
                mTimer.Start();
            }
        }

        public void ForceStop()
        {
            // Nothing is sent unless the timer is running, so a stop before any SetActive(true),
            // or after the tick, does nothing.
            if (mTimer.IsEnabled)
            {
                // Runs the tick handler at once, so the off commands go out and the timer stops
                // without waiting for the delay.
                MTimer_Tick(this, null);
            }
        }

        private void MTimer_Tick(object sender, EventArgs e)
        {
            SetActive(false);
            mTimer.Stop();
        }
    }



    public class DetectortestRange
    {
        public string Name { get; private set; }
        public List<int> Zones { get; private set; }

        public DetectortestRange(string name, List<int> zones)
        {
            Name = name;
            // Zones keeps the caller's list itself, so later changes to that list show through
            // here.
            Zones = zones;
        }
    }
}
