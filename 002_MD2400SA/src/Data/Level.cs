/*
 * A numbered level with threshold values and a type; any level whose Number is 3 or less is
 * reserved and shows a localized default name.
 */
using System;
using System.Text;
using MisaVia;

namespace MD2400SA.Data
{
    [Serializable]
    public class Level
    {
        private string        mName;

        public int            Number { get; private set; }
        public int            ThreshHold2 { get; set; }
        public int            ThreshHold3 { get; set; }
        public int            ThreshHold4 { get; set; }
        public int            ThreshHold5 { get; set; }
        public int            ThreshHold6 { get; set; }
        public int            ThreshHold7 { get; set; }
        public int            ThreshHoldMax { get; set; }
        public int            Type { get; set; }
        /// <summary>
        /// For a reserved level the stored name is ignored and the text for key "default_level_N"
        /// is returned, so setting Name has no visible effect there.
        /// </summary>
        public string         Name
        {
            get
            {
                if (Reserved)
                {
                    return Singleton<PcConfig>.Instance.GetString(string.Format("default_level_{0}", Number));
                }
                else
                {
                    return mName;
                }
            }
            set
            {
                mName = value;
            }
        }
        public bool           Reserved
        {
            get
            {
                return Number <= 3;
            }
        }
        /// <summary>
        /// Level 4 named Night gives "4 Night".
        /// </summary>
        public string         FullName
        {
            get
            {
                return string.Format("{0} {1}", Number, Name);
            }
        }

        /// <summary>
        /// ThreshHold7, ThreshHoldMax and Type stay at 0; the default thresholds rise from 8 to
        /// 128.
        /// </summary>
        public Level(int number)
        {
            Number = number;
            Name = string.Format("{0} {1}", Singleton<PcConfig>.Instance.GetString("level"), Number);
            ThreshHold2 = 8;
            ThreshHold3 = 50;
            ThreshHold4 = 55;
            ThreshHold5 = 100;
            ThreshHold6 = 128;
        }
    }
}
