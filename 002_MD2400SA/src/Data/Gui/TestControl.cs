/*
 * Keeps test state as one overall fault flag plus entries keyed by an integer pair, each holding
 * four integer flags and set and fault markers.
 */
using System;
using System.Collections.Generic;
namespace MD2400SA.Data.Gui
{
    public class TestControl
    {
        public bool Fault { get; set; }
        public Dictionary<Tuple<int, int>, TestControlData> Data { get; private set; }
        public TestControl()
        {
            Data = new Dictionary<Tuple<int, int>, TestControlData>();
            Fault = false;
        }
    }

    public class TestControlData
    {
        public List<int> Flags { get; set; }
        public bool Set { get; set; }
        public bool Fault { get; set; }
        public TestControlData()
        {
            // Four zeros pre-fill the list, so indexes 0 to 3 are usable at once.
            Flags = new List<int>(){ 0, 0, 0, 0 };
            Set = false;
            Fault = false;
        }
    }
}
