/*
 * Holds the evacuation test settings: the controls for each detector type, the groups, a shared
 * off delay in seconds, and the driver lines the test will switch. UpdateLines rebuilds that line
 * list from the configured drivers and zones for each group marked evac delayed. InitTimers
 * recreates each type's timer with the current delay. That is needed after deserialization and
 * after Delay changes, because the Delay setter does not reach the types.
 */
using MisaVia;
using System.Collections.Generic;

namespace MD2400SA.Data.Gui
{
    [System.Serializable]
    public class DetectorTestControls
    {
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
            this.Init = false;
            this.Lines = new List<DriverLine>();
            this.Types = new List<DetectorTestControlType>();
            this.Groups = new List<Group>();

            // Default off delay of 5 seconds, applied to the types only when InitTimers runs.
            this.Delay = 5;
        }

        public void InitTimers()
        {
            foreach (var type in this.Types)
            {
                type.InitTimer();

                type.Delay = mDelay;
            }
        }

        /// <summary>
        /// Rebuilds Lines from scratch, so selections made on the previous lines are lost; the
        /// order of Groups matters, since the first group to claim a connection keeps it.
        /// </summary>
        public void UpdateLines()
        {
            this.Lines.Clear();

            // Add General control line if any group is evac.
            if (this.Groups.Exists(g => g.EvacDelayed))
            {
                // Get the required local and virtual Driver/Line outputs.
                //
                var generalIn = Singleton<PcConfig>.Instance.Parameters.Drivers.FindAll(dl => dl.Control == Singleton<PcConfig>.Instance.Parameters.GeneralControl &&
                    MisaVia.Utils.CheckBit(dl.Flags, 15) &&
                    (dl.Module == MisaVia.Protocol.ControlModule.LocalDriver ||
                     dl.Module == MisaVia.Protocol.ControlModule.VirtualDriver ||
                     dl.Module == MisaVia.Protocol.ControlModule.LocalRelay && dl.RelayValues[0] == 2));

                foreach (var generalLine in generalIn)
                {
                    var dl = Utilities.ObjectUtilities.CloneObject(generalLine);

                    dl.Selected = true;
                    dl.Control = 0; // General control, will use all local lines.

                    // Clear local relay outputs.
                    if (dl.Module == MisaVia.Protocol.ControlModule.LocalRelay)
                        for (int i = 1; i < 4; i++)
                            dl.RelayValues[i] = 0;

                    this.Lines.Add(dl);
                }
            }

            foreach (var group in this.Groups)
            {
                if (group.EvacDelayed)
                {
                    // Get detectors in the group.
                    var detectors = new List<Detector>();
                    // Group membership is checked per detector, so detectors from every zone are
                    // collected first.
                    foreach (var zone in Singleton<PcConfig>.Instance.Parameters.Zones)
                        detectors.AddRange(zone.Detectors);
                    // Detectors with Control 0 are left out, so the general-control drivers are
                    // not picked up again as group lines.
                    var groupDetectors = detectors.FindAll(d => d.Group == group.Number && d.Control != 0); // getting drivers controlled by the group so ignore the general control.


                    // Get the required local and virtual Driver/Line outputs.
                    var groupIn = Singleton<PcConfig>.Instance.Parameters.Drivers.FindAll(dl => groupDetectors.Exists(d => d.Control == dl.Control) &&
                        MisaVia.Utils.CheckBit(dl.Flags, 15) &&
                        (dl.Module == MisaVia.Protocol.ControlModule.LocalDriver ||
                         dl.Module == MisaVia.Protocol.ControlModule.VirtualDriver ||
                         dl.Module == MisaVia.Protocol.ControlModule.LocalRelay && dl.RelayValues[0] == 2));

                    // Add if the connection is not already used by another group.
                    foreach (var groupLine in groupIn)
                    {
                        // A connection counts as taken when module, address, zone, flags and all
                        // four relay values match a line already in the list, including the
                        // general-control copies, whose relay values 1 to 3 were zeroed above.
                        // Example: if groups 1 and 2 both drive the same local driver output, only
                        // group 1's copy is added, with Control 1.
                        if (!this.Lines.Exists(dl => dl.Module == groupLine.Module && 
                            dl.Address == groupLine.Address && 
                            dl.Zone == groupLine.Zone &&
                            dl.Flags == groupLine.Flags && 
                            dl.RelayValues[0] == groupLine.RelayValues[0] &&
                            dl.RelayValues[1] == groupLine.RelayValues[1] &&
                            dl.RelayValues[2] == groupLine.RelayValues[2] &&
                            dl.RelayValues[3] == groupLine.RelayValues[3]))
                        {
                            var dl = Utilities.ObjectUtilities.CloneObject(groupLine);
                            dl.Selected = true;
                            // Tags the copy with the owning group's number, unlike the general
                            // lines, which carry Control 0.
                            dl.Control = group.Number;
                            this.Lines.Add(dl);
                        }
                    }
                }
            }
        }
    }
}
