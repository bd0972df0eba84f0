/*
 * Holds filter definitions whose behaviour comes entirely from delegates set after construction,
 * and named lists of zone numbers.
 */
using MisaVia;
using System;
using System.Collections.Generic;
using System.Text;

namespace MD2400SA.Data.Gui
{
    public class ValueFilter<T, K>
    {
        private string mKey;
        /// <summary>
        /// The text is looked up again with the stored key on every read and is not cached.
        /// </summary>
        public string Name => Singleton<PcConfig>.Instance.GetString(mKey);
        public Action FillFilter { get; set; }
        public Func<T, bool> IgnoreFilter { get; set; }
        public Func<T, K, bool> CheckValue { get; set; }
        public Func<object, K> GetValue { get; set; }
        public Func<object, K, List<T>> FillValue { get; set; }

        /// <summary>
        /// Only the key is set here, so every delegate stays null until assigned, and invoking an
        /// unassigned one throws NullReferenceException.
        /// </summary>
        public ValueFilter(string key)
        {
            mKey = key;
        }
    }
    public class ZoneSelection
    {
        public List<int> Zones { get; protected set; }
        public string Name { get; protected set; }

        public ZoneSelection(List<int> zones, string name)
        {
            Name = name;
            Zones = zones;
        }
    }
}
