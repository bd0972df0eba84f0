/*
 * Holds one process-wide table of known device types, built by ResetLanguage from hard-coded core
 * and sub IDs, with names looked up in resources for the current thread's culture. The table, the
 * exclusion list and the enumeration cursor are all static, so every instance reads and moves the
 * same state, and each new instance rebuilds the table. Lookups by IDs and by category skip pairs
 * on the exclusion list, while name lookup, enumeration and ListTypes see every entry. The class
 * is its own enumerator: GetEnumerator resets the shared cursor and returns this object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Threading;

namespace PC_Config
{
    using DeviceProtocol = Parameters.DeviceProtocol;
    using DeviceCategory = Parameters.DeviceCategory;

    public class DeviceTypeList : IEnumerator, IEnumerable
    {
        /// <summary>
        /// Filled only by ResetLanguage; until an instance has been constructed it is null, and
        /// every member that walks it throws.
        /// </summary>
        static DeviceType[] Types;
        /// <summary>
        /// Count of filled entries; after ResetLanguage it equals Types.Length.
        /// </summary>
        static int itemcount = 0;
        /// <summary>
        /// One cursor shared by all instances and all enumerations; -1 means before the first
        /// entry.
        /// </summary>
        static int position = -1;
        static ResourceManager resman;
        /// <summary>
        /// Each Point pairs a core ID (X) with a sub ID (Y); a listed pair stays in Types but is
        /// hidden from the ID indexer and GetDeviceTypesByCategory.
        /// </summary>
        static List<Point> excludedTypes;

        public DeviceTypeList()
        {
            // The table is rebuilt before the exclusion list is replaced; both are static, so
            // constructing another instance swaps in new DeviceType objects with fresh NVM
            // defaults for every holder of the list.
            ResetLanguage();
            excludedTypes = new List<Point>();
            // The sub ID matters: 4096 is hidden only for sub 1, so its subs 0 and 2 stay
            // available, while 7168 is hidden for both subs 0 and 1.
            excludedTypes.Add(new Point(2177, 0));
            excludedTypes.Add(new Point(2209, 0));
            excludedTypes.Add(new Point(3072, 0));
            excludedTypes.Add(new Point(3328, 0));
            excludedTypes.Add(new Point(3584, 0));
            excludedTypes.Add(new Point(3585, 0));
            excludedTypes.Add(new Point(3616, 0));
            excludedTypes.Add(new Point(3872, 0));
            excludedTypes.Add(new Point(4096, 1));
            excludedTypes.Add(new Point(4352, 1));
            excludedTypes.Add(new Point(4352, 2));
            excludedTypes.Add(new Point(4417, 0));
            excludedTypes.Add(new Point(4864, 0));
            excludedTypes.Add(new Point(5120, 1));
            excludedTypes.Add(new Point(5122, 0));
            excludedTypes.Add(new Point(5124, 0));
            excludedTypes.Add(new Point(5125, 0));
            excludedTypes.Add(new Point(5376, 0));
            excludedTypes.Add(new Point(5632, 0));
            excludedTypes.Add(new Point(5888, 0));
            excludedTypes.Add(new Point(5893, 0));
            excludedTypes.Add(new Point(5898, 0));
            excludedTypes.Add(new Point(5899, 0));
            excludedTypes.Add(new Point(7168, 0));
            excludedTypes.Add(new Point(7168, 1));
            excludedTypes.Add(new Point(7936, 1));
            excludedTypes.Add(new Point(7936, 2));
        }

        public DeviceType this[int coreID, int subtype]
        {
            get
            {
                // Returns the first entry whose core and sub IDs both match, or null when none
                // does or the pair is excluded; for example, [4352, 0] returns that entry, but
                // [4352, 1] returns null.
                DeviceType ret_val = null;
                for (int n = 0; n < DeviceTypeList.Types.Length; ++n)
                {
                    if (DeviceTypeList.Types[n].CoreID == coreID && DeviceTypeList.Types[n].SubID == subtype && !excludedTypes.Contains(new Point(coreID, subtype)))
                    {
                        ret_val = DeviceTypeList.Types[n];
                        break;
                    }
                }
                return ret_val;
            }
        }

        public DeviceType this[string typename]
        {
            get
            {
                // Compares names exactly, with no exclusion check, and returns the first hit in
                // table order. Many entries take their name from the same "devicetype_0000_0" key,
                // so looking up that text returns the core 0 entry and never the later ones.
                DeviceType ret_val = null;
                for (int n = 0; n < DeviceTypeList.Types.Length; ++n)
                {
                    if (DeviceTypeList.Types[n].Name == typename)
                    {
                        ret_val = DeviceTypeList.Types[n];
                        break;
                    }
                }
                return ret_val;
            }
        }

        public List<DeviceType> GetDeviceTypesByCategory(DeviceCategory cat, bool en54)
        {
            // en54 must match exactly, so passing false returns only uncertified types, not all of
            // them. Example: DETECTOR with en54 true gives 5121, 5889 and 6145, the DETECTOR cores
            // listed in SetCertificationEN54.
            List<DeviceType> returnList = new List<DeviceType>();

            for (int n = 0; n < DeviceTypeList.Types.Length; ++n)
            {
                if (DeviceTypeList.Types[n].Category == cat &&
                    DeviceTypeList.Types[n].EN54Certified == en54 &&
                    !excludedTypes.Contains(new Point(DeviceTypeList.Types[n].CoreID, DeviceTypeList.Types[n].SubID)))
                    returnList.Add(DeviceTypeList.Types[n]);
            }
            return returnList;
        }

        #region IEnumerator Members

        public object Current
        {
            get
            {
                // Clamps the cursor into range instead of throwing: a read before MoveNext returns
                // the first entry and a read past the end returns the last. The clamped value is
                // stored back into the shared cursor.
                if (DeviceTypeList.position >= DeviceTypeList.itemcount)
                    DeviceTypeList.position = DeviceTypeList.itemcount - 1;
                else if (DeviceTypeList.position < 0)
                    DeviceTypeList.position = 0;
                return DeviceTypeList.Types[DeviceTypeList.position];
            }
        }

        public bool MoveNext()
        {
            // Compared against Types.Length, which equals itemcount after ResetLanguage; returns
            // false once the cursor passes the last entry, leaving it at the table length.
            ++DeviceTypeList.position;
            return DeviceTypeList.position < DeviceTypeList.Types.Length;
        }

        public void Reset()
        {
            DeviceTypeList.position = -1;
        }

        #endregion
        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // Resets the cursor that every instance shares and returns this same object, so two
            // loops over the list at once advance a single position.
            DeviceTypeList.position = -1;
            return this;
        }

        #endregion

        public void ResetLanguage()
        {
            // Names come from the "PC_Config.devicetypes" resource set in this assembly, read for
            // the current thread's CurrentCulture; calling this again after the culture changes
            // rebuilds the table with names in the new language.
            resman = new ResourceManager("PC_Config.devicetypes", Assembly.GetExecutingAssembly());
            // Scratch buffer for 100 entries; the item_no++ pattern fills it in order, and a 101st
            // entry would throw IndexOutOfRangeException.
            DeviceType[] temp = new DeviceType[100];
            int item_no = 0;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Core IDs are written in hex, while named entries use resource keys built from the
            // decimal core and sub IDs; for example, 0x601 uses key "devicetype_1537_0". Entries
            // built without a sub ID get sub ID 0. The table is kept in ascending core ID order,
            // which decides the first match in the name indexer.
            temp[item_no++] = new DeviceType(0, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.None);
            temp[item_no++] = new DeviceType(0x200, resman.GetString("devicetype_0512_0", culture), DeviceProtocol.XP);

            // The DeviceType constructor derives category, EN54 status and NVM defaults from the
            // core ID alone, so all four 1024 subtypes are SOUNDER and differ only in name.
            temp[item_no++] = new DeviceType(0x400, 0, resman.GetString("devicetype_1024_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x400, 1, resman.GetString("devicetype_1024_1", culture), DeviceProtocol.S90 | DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x400, 2, resman.GetString("devicetype_1024_2", culture), DeviceProtocol.S90 | DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x400, 3, resman.GetString("devicetype_1024_3", culture), DeviceProtocol.S90 | DeviceProtocol.XP);

            temp[item_no++] = new DeviceType(0x401, resman.GetString("devicetype_1025_0", culture), DeviceProtocol.Soteria);

            temp[item_no++] = new DeviceType(0x600, 0, resman.GetString("devicetype_1536_0", culture), DeviceProtocol.Discovery);
            temp[item_no++] = new DeviceType(0x600, 1, resman.GetString("devicetype_1536_1", culture), DeviceProtocol.Discovery);

            temp[item_no++] = new DeviceType(0x601, resman.GetString("devicetype_1537_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x603, resman.GetString("devicetype_1539_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x607, resman.GetString("devicetype_1543_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x60B, resman.GetString("devicetype_1547_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x60F, resman.GetString("devicetype_1551_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x613, resman.GetString("devicetype_1555_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x617, resman.GetString("devicetype_1559_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x620, resman.GetString("devicetype_1568_0", culture), DeviceProtocol.Discovery); //don't remove
            temp[item_no++] = new DeviceType(0x621, resman.GetString("devicetype_1569_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x641, resman.GetString("devicetype_1601_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x643, resman.GetString("devicetype_1603_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x680, resman.GetString("devicetype_1664_0", culture), DeviceProtocol.Discovery); //don't remove
            temp[item_no++] = new DeviceType(0x6A0, resman.GetString("devicetype_1696_0", culture), DeviceProtocol.Discovery); //don't remove

            temp[item_no++] = new DeviceType(0x800, 0, resman.GetString("devicetype_2048_0", culture), DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x800, 1, resman.GetString("devicetype_2048_1", culture), DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x821, resman.GetString("devicetype_2081_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x861, resman.GetString("devicetype_2145_0", culture), DeviceProtocol.Soteria);
            // These entries reuse the "devicetype_0000_0" name, so they can be reached by core and
            // sub ID but not separately by name.
            temp[item_no++] = new DeviceType(0x881, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x8A1, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);

            temp[item_no++] = new DeviceType(0xC00, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP | DeviceProtocol.Discovery); ;
            temp[item_no++] = new DeviceType(0xD00, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP | DeviceProtocol.Discovery);
            
            temp[item_no++] = new DeviceType(0xE00, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0xE01, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0xE20, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0xF20, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            
            temp[item_no++] = new DeviceType(0x1000, 0, resman.GetString("devicetype_4096_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1000, 1, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1000, 2, resman.GetString("devicetype_4096_2", culture), DeviceProtocol.S90 | DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1001, resman.GetString("devicetype_4097_0", culture), DeviceProtocol.Soteria);

            temp[item_no++] = new DeviceType(0x1100, 0, resman.GetString("devicetype_4352_0", culture), DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1100, 1, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1100, 2, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1121, resman.GetString("devicetype_4385_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1141, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);

            temp[item_no++] = new DeviceType(0x1300, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP | DeviceProtocol.Discovery);

            temp[item_no++] = new DeviceType(0x1400, 0, resman.GetString("devicetype_5120_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1400, 1, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1401, resman.GetString("devicetype_5121_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1402, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1403, resman.GetString("devicetype_5123_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1404, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1405, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);

            temp[item_no++] = new DeviceType(0x1500, 0, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP);
            temp[item_no++] = new DeviceType(0x1501, resman.GetString("devicetype_5377_0", culture), DeviceProtocol.Soteria); 

            temp[item_no++] = new DeviceType(0x1600, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP);
            
            temp[item_no++] = new DeviceType(0x1700, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1701, resman.GetString("devicetype_5889_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1705, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x170A, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x170B, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.Soteria);

            temp[item_no++] = new DeviceType(0x1720, resman.GetString("devicetype_5920_0", culture), DeviceProtocol.XP);
            
            temp[item_no++] = new DeviceType(0x1800, resman.GetString("devicetype_6144_0", culture), DeviceProtocol.S90 | DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria); 
            temp[item_no++] = new DeviceType(0x1801, resman.GetString("devicetype_6145_0", culture), DeviceProtocol.Soteria);
            
            temp[item_no++] = new DeviceType(0x1900, resman.GetString("devicetype_6400_0", culture), DeviceProtocol.XP);
            
            temp[item_no++] = new DeviceType(0x1C00, 0, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.S90);
            temp[item_no++] = new DeviceType(0x1C00, 1, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.S90);
            
            temp[item_no++] = new DeviceType(0x1F00, 0, resman.GetString("devicetype_7936_0", culture), DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1F00, 1, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1F00, 2, resman.GetString("devicetype_0000_0", culture), DeviceProtocol.XP | DeviceProtocol.Discovery | DeviceProtocol.Soteria);
            temp[item_no++] = new DeviceType(0x1F01, resman.GetString("devicetype_7937_0", culture), DeviceProtocol.Soteria);

            // Copies into an array of exactly item_no entries so that Types.Length, which the
            // lookups and MoveNext use, covers only filled slots and never reaches the null tail
            // of temp.
            DeviceTypeList.itemcount = item_no;
            DeviceTypeList.Types = new DeviceType[DeviceTypeList.itemcount];
            item_no = 0;
            for (; item_no < DeviceTypeList.itemcount; ++item_no)
            {
                DeviceTypeList.Types[item_no] = temp[item_no];
            }
        }

        public void ListTypes()
        {
            // Writes to "device types.txt" relative to the process's current directory,
            // overwriting any existing file, one ToString line per table entry, excluded pairs
            // included.
            using (TextWriter file = new StreamWriter("device types.txt"))
            {
                for (int n = 0; n < DeviceTypeList.Types.Length; ++n)
                {
                    file.WriteLine(Types[n].ToString());
                }
                file.Flush();
                file.Close();
            }
        }
    }
}
