namespace MD2400SA.Data.Gui
{
    /// <summary>
    /// Address range of one zone in the detector test, with the panel's confirmation of the test.
    /// </summary>
    public class DetectorRange
    {
        public int  Zone { get; private set; }
        public bool Selected { get; set; }
        public int  Start { get; set; }
        public int  Stop { get; set; }
        public bool Confirmed { get; set; }
        public bool Fault { get; set; }

        public DetectorRange(int zone, bool selected)
        {
            Zone = zone;
            Selected = selected;
            // The panel sends the real range; until then only the first address, since addresses
            // start at 1.
            Start = 1;
            Stop = 1;
        }
    }
}
