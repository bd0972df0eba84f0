using System;
using MisaVia.Detector;

namespace MD2400SA.Data
{
    /// <summary>
    /// One loop device of a zone, as the panel holds it on parameter page 13 (old PC_Config.Device).
    /// Each detector keeps its own DetectorType clone, since the NVM image lives in the type.
    /// </summary>
    [Serializable]
    public class Detector
    {
        public bool                 Active { get; set; }
        public bool                 CustomerCodeDetection { get; set; }
        public bool                 IS { get; set; }
        public bool                 LED { get; set; }
        public bool                 Wireless { get; set; }
        public int                  Address { get; set; }
        public int                  Control { get; set; }
        public int                  DetectorDependancyDetector { get; set; }
        public int                  DetectorDependancyZone { get; set; }
        public int                  EvacIntervention { get; set; }
        public int                  Group { get; set; }
        public int                  GroupDependant { get; set; }
        public int                  Level { get; set; }
        public int                  Scans { get; set; }
        public int                  SireneGroupNumber { get; set; }
        public int                  TimeOutService { get; set; }
        public int                  Zone { get; set; }
        public string               Name { get; set; }
        public DetectorBehaviour    Behaviour { get; set; }
        public DetectorType         Type { get; set; }
        public ScannedStatus        Scanned { get; set; }

        /// <summary>
        /// Zone and address as the program prints them ("1.12"), followed by the name.
        /// </summary>
        public string FullName
        {
            get
            {
                return string.Format("{0}.{1} {2}", Zone, Address, Name);
            }
        }

        /// <summary>
        /// Defaults follow the old Device: active, LED on, 4 scans, evacuation delay 9. Group 0
        /// is "none" and control 0 is no control.
        /// </summary>
        public Detector(int address, int zone)
        {
            Address = address;
            Zone = zone;
            Name = string.Empty;
            Active = true;
            LED = true;
            Scans = 4;
            EvacIntervention = 9;
            // Levels are numbered from 1, so the first level stands for the old LevelProfile 0.
            Level = 1;
            Behaviour = DetectorBehaviour.DEFAULT;
            // Callers that know the type set it; otherwise the unknown type, as GetDetectorType
            // gives for a code it does not know.
            Type = new Other(0);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}
