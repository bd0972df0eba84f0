/*
 * Holds a numbered, named detection profile whose Levels list is filled from another list, from
 * semicolon-separated text or from a received packet. It also supplies Equals, ordering and Clone.
 * A static table maps each detector state to its display colour; FireStates is created empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace PC_Config
{
    public class DetectionProfile : IEquatable<DetectionProfile>, IComparable<DetectionProfile>
    {
        public int Number;
        public List<int> Levels;
        /// <summary>
        /// Created empty, and no code here adds entries to it.
        /// </summary>
        public static Dictionary<Parameters.DetectorState, string> FireStates = new Dictionary<Parameters.DetectorState, string>();
        public static Dictionary<Parameters.DetectorState, Color> FireColors;

        public string Name = String.Empty;

        static DetectionProfile()
        {
            FireColors = new Dictionary<Parameters.DetectorState, Color>();
            FireColors.Add(Parameters.DetectorState.disabled, Color.FromArgb(146, 241, 241));
            FireColors.Add(Parameters.DetectorState.normal, Color.FromArgb(163, 232, 94));
            FireColors.Add(Parameters.DetectorState.Warning, Color.FromArgb(240, 244, 166));
            FireColors.Add(Parameters.DetectorState.Fire, Color.FromArgb(255, 128, 0));
            FireColors.Add(Parameters.DetectorState.FireTest, Color.FromArgb(255, 0, 0));
            FireColors.Add(Parameters.DetectorState.FireTest2, Color.FromArgb(128, 64, 0));
        }

        public DetectionProfile()
        {
            Levels = new List<int>();
        }

        public DetectionProfile(List<int> levels)
        {
            Levels = new List<int>();
            levels.ForEach(i => { this.Levels.Add(i); });
        }

        /// <summary>
        /// Parses text such as "10;20;30" into [10, 20, 30]. Any empty or non-numeric segment,
        /// including the one left by a trailing ';', makes int.Parse throw FormatException.
        /// </summary>
        public DetectionProfile(string settings)
        {
            Levels = new List<int>();
            string[] cols = settings.Split(';');
            for (int i = 0; i <= cols.GetUpperBound(0); i++)
            {
                Levels.Add(int.Parse(cols[i]));
            }
        }

        public DetectionProfile(int number, string name, string settings)
        {
            Number = number;
            Name = name;
            Levels = new List<int>();
            string[] cols = settings.Split(';');
            for (int i = 0; i <= cols.GetUpperBound(0); i++)
            {
                Levels.Add(int.Parse(cols[i]));
            }
        }

        /// <summary>
        /// Reads Number from byte 7 and a 20-byte ASCII name from byte 8. It then reads five levels
        /// from byte pairs starting at index 29, passing the higher index first: (30,29), (32,31),
        /// (34,33), (36,35), (38,37). The buffer needs at least 39 bytes, or indexing throws. Byte
        /// 28 is never read.
        /// </summary>
        public DetectionProfile(byte[] data)
        {
            int ix = 29;
            this.Number = data[7];
            this.Name = Encoding.ASCII.GetString(data, 8, 20).Trim(Protocol.TrimChars);
            this.Levels = new List<int>();
            this.Levels.Add(Protocol.ConcatinateByteNibbles(data[(ix + 1)], data[ix]));
            ix += 2;
            this.Levels.Add(Protocol.ConcatinateByteNibbles(data[(ix + 1)], data[ix]));
            ix += 2;
            this.Levels.Add(Protocol.ConcatinateByteNibbles(data[(ix + 1)], data[ix]));
            ix += 2;
            this.Levels.Add(Protocol.ConcatinateByteNibbles(data[(ix + 1)], data[ix]));
            ix += 2;
            this.Levels.Add(Protocol.ConcatinateByteNibbles(data[(ix + 1)], data[ix]));
        }


        public override string ToString()
        {
            return string.Format("{0} - {1}", this.Number, this.Name);
        }

        /// <summary>
        /// Profiles are equal only when Number, Name and every level match in order. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public bool Equals(DetectionProfile other)
        {
            bool result = true;

            if (this.Number != other.Number)
                result = false;

            if (this.Name != other.Name)
                result = false;

            if (this.Levels.Count != other.Levels.Count)
                result = false;
            else
            {
                for (int i = 0; i < this.Levels.Count; i++)
                {
                    if (this.Levels[i] != other.Levels[i])
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the level values into a new list, so changes to the clone's Levels leave this
        /// profile unchanged.
        /// </summary>
        public DetectionProfile Clone()
        {
            DetectionProfile detprof = new DetectionProfile();
            detprof.Number = this.Number;
            detprof.Name = this.Name;
            detprof.Levels.Clear();
            Levels.ForEach(i => { detprof.Levels.Add(i); });
            return detprof;
        }

        /// <summary>
        /// Ordering uses Number alone, so two profiles with the same number sort as equal even when
        /// Equals returns false.
        /// </summary>
        public int CompareTo(DetectionProfile other)
        {
            // A null value means that this object is greater.
            if (other == null)
                return 1;

            else
                return this.Number.CompareTo(other.Number);
        }
    }

}
