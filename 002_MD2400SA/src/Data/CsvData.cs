using System.Collections.Generic;
using MisaVia;
using MD2400SA.Utilities;

namespace MD2400SA.Data
{
    /// <summary>
    /// Everything read from an imported CSV file, before it is applied to the parameters.
    /// </summary>
    public class CsvData
    {
        private const int MAX_NAME = 20;
        private const int MAX_DETECTOR_NAME = 28;

        /// <summary>
        /// Null when the file has no C line, so the current name is kept.
        /// </summary>
        public string               CentralName { get; set; }
        /// <summary>
        /// Null when the file has no P line, so the current name is kept.
        /// </summary>
        public string               ProjectName { get; set; }
        public List<CsvNumberName>  Levels { get; private set; }
        public List<CsvNumberName>  Groups { get; private set; }
        public List<CsvNumberName>  Zones { get; private set; }
        public List<CsvRelay>       Relays { get; private set; }
        public List<CsvDetector>    Detectors { get; private set; }

        public CsvData()
        {
            Levels = new List<CsvNumberName>();
            Groups = new List<CsvNumberName>();
            Zones = new List<CsvNumberName>();
            Relays = new List<CsvRelay>();
            Detectors = new List<CsvDetector>();
        }

        /// <summary>
        /// Numbers outside what the panel holds (levels 1-10, on-board relays 1-4, groups 1-64,
        /// zones 1-2, addresses 1-254) and names the panel cannot show are errors. Names longer
        /// than the import keeps are warnings, since the import cuts them.
        /// </summary>
        public List<CsvErrorWarning> CheckValid()
        {
            List<CsvErrorWarning> result = new List<CsvErrorWarning>();

            CheckName(result, "central_name", string.Empty, CentralName, MAX_NAME, false);
            CheckName(result, "project_name", string.Empty, ProjectName, MAX_NAME, false);
            foreach (CsvNumberName level in Levels)
            {
                CheckNumber(result, "level", level.Number.ToString(), level.Number, 10);
                CheckName(result, "level", level.Number.ToString(), level.Name, MAX_NAME, false);
            }
            foreach (CsvRelay relay in Relays)
            {
                CheckNumber(result, "relay", relay.Relay.ToString(), relay.Relay, 4);
                // Relay names may stay empty, as in the relay window, and the import keeps them whole.
                CheckName(result, "relay", relay.Relay.ToString(), relay.Name, int.MaxValue, true);
            }
            foreach (CsvNumberName group in Groups)
            {
                CheckNumber(result, "group", group.Number.ToString(), group.Number, Constants.MAX_GROUPS);
                CheckName(result, "group", group.Number.ToString(), group.Name, MAX_NAME, false);
            }
            foreach (CsvNumberName zone in Zones)
            {
                CheckNumber(result, "zone", zone.Number.ToString(), zone.Number, 2);
                CheckName(result, "zone", zone.Number.ToString(), zone.Name, MAX_NAME, false);
            }
            foreach (CsvDetector detector in Detectors)
            {
                string id = string.Format("{0}.{1}", detector.Zone, detector.Detector);
                if ((detector.Zone < 1) || (detector.Zone > 2) || (detector.Detector < 1) || (detector.Detector > ParameterSA.MAX_ADDRESS_SOTERIA))
                {
                    result.Add(new CsvErrorWarning(Message("detector", id, GetString("invalid_value"))));
                }
                // Group 0 is none: the export writes it for an ungrouped detector and the import keeps it.
                if ((detector.Group < 0) || (detector.Group > Constants.MAX_GROUPS))
                {
                    result.Add(new CsvErrorWarning(Message("detector", id, string.Format(GetString("max_number_group_x"), Constants.MAX_GROUPS))));
                }
                // Detectors start without a name, so an empty name is exported and read back.
                CheckName(result, "detector", id, detector.Name, MAX_DETECTOR_NAME, true);
            }

            return result;
        }

        private static void CheckNumber(List<CsvErrorWarning> result, string key, string id, int number, int max)
        {
            if ((number < 1) || (number > max))
            {
                result.Add(new CsvErrorWarning(Message(key, id, GetString("invalid_value"))));
            }
        }

        /// <summary>
        /// A null name was not in the file and is not checked.
        /// </summary>
        private static void CheckName(List<CsvErrorWarning> result, string key, string id, string name, int max, bool mayBeEmpty)
        {
            if (name != null)
            {
                if (!(mayBeEmpty ? ValidationUtilities.ValidateTextEmpty(name) : ValidationUtilities.ValidateText(name)))
                {
                    result.Add(new CsvErrorWarning(Message(key, id, string.Format("{0} {1}", GetString("name"), GetString("invalid_value")))));
                }
                else if (name.Length > max)
                {
                    result.Add(new CsvErrorWarning(Message(key, id, string.Format("{0} > {1}", GetString("name"), max)), false));
                }
            }
        }

        private static string Message(string key, string id, string text)
        {
            return string.Format("{0} : {1}", (GetString(key) + " " + id).Trim(), text);
        }

        private static string GetString(string key)
        {
            return Singleton<PcConfig>.Instance.GetString(key);
        }
    }
}
