using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Protocol;
using MD2400SA.Data.Gui;
using MD2400SA.Utilities;

namespace MD2400SA.Data
{
    /// <summary>
    /// The parameter set of one panel: options, zones with their detectors, groups, levels,
    /// control lines and documentation. Saved with BinaryFormatter and cloned the same way, so it
    /// holds no events or GUI objects. The message boxes live in ParameterSA.Gui.cs.
    /// </summary>
    [Serializable]
    public partial class ParameterSA
    {
        /// <summary>Control flag indexes (PcConfig.InitData): general fault and silence.</summary>
        public const int FLAG_GENERAL_FAULT = 8;
        public const int FLAG_SILENCE = 17;
        public const int MAX_CONTROLS = 100;
        public const int MAX_ADDRESS = 126;
        public const int MAX_ADDRESS_SOTERIA = 254;

        private bool mDirty;
        private DateTime? mLastReceived;

        public bool Dirty
        {
            get { return mDirty; }
            set
            {
                mDirty = value;
                if (value) Default = false;
            }
        }

        /// <summary>
        /// True for a set nobody has received, loaded or edited yet (the start-up set); an edit or
        /// a transfer clears it. Inferred from its one caller, the Chiron export.
        /// </summary>
        public bool Default { get; private set; }

        public DateTime? LastReceived
        {
            get { return mLastReceived; }
            set
            {
                mLastReceived = value;
                if (value != null) Default = false;
            }
        }

        public string CentralName { get; set; }
        public string ProjectName { get; set; }
        public bool Buzzer { get; set; }
        public bool SummerWinter { get; set; }
        public int CentralType { get; set; }
        public bool AutomaticResetFault { get; set; }
        public bool SilenceAlwaysService { get; set; }
        public int SireneControl { get; set; }
        public bool ResetAlwaysPossible { get; set; }
        public bool LevelTwoAlwaysControllable { get; set; }
        public bool BuzzerAndGeneralAlarmRelay { get; set; }
        public int GeneralControl { get; set; }
        public int SilenceControl { get; set; }
        public int RepeatPanel1 { get; set; }
        public int RepeatPanel2 { get; set; }
        public int RelayCard1 { get; set; }
        public int RelayCard2 { get; set; }
        public int ZoneCard1 { get; set; }
        public int ZoneCard2 { get; set; }
        public int SupplyCheck { get; set; }
        public int EAM { get; set; }
        public int SIA { get; set; }
        public string AccesCode1 { get; set; }
        public string AccesCode2 { get; set; }
        public string BlueTooth { get; set; }
        public bool EvacDirectSwitch { get; set; }
        public DateTime EvacDirectTime { get; set; }
        public int EvacReactionTimeMinutes { get; set; }

        public Docu Docu { get; private set; }
        public List<Zone> Zones { get; private set; }
        public List<Group> Groups { get; private set; }
        public List<Level> Levels { get; private set; }
        public List<DriverLine> Drivers { get; private set; }
        public List<FireScenario> FireScenarios { get; private set; }
        public List<DetectorAnalogFile> AnalogValues { get; private set; }
        public List<DetectorDriftFile> DriftValues { get; private set; }
        public List<DetectorMonthOfManufactureFile> MonthOfManufactures { get; private set; }

        /// <summary>
        /// The panel has two zones; the download only fills them, so they always exist. Groups,
        /// levels and lines start empty (LoadDefaultLevels/LoadDefaultControls fill a new set).
        /// Defaults follow 003 Parameters.
        /// </summary>
        public ParameterSA()
        {
            Default = true;
            CentralName = "MD2400SA Central";
            ProjectName = "MD2400 Project";
            AutomaticResetFault = true;
            SireneControl = 1;
            AccesCode1 = "1234";
            AccesCode2 = "8570";
            BlueTooth = string.Empty;
            EvacDirectTime = new DateTime(1, 1, 1, 18, 0, 0);
            EvacReactionTimeMinutes = 2;
            Docu = new Docu();
            Zones = new List<Zone>() { new Zone(1), new Zone(2) };
            Groups = new List<Group>();
            Levels = new List<Level>();
            Drivers = new List<DriverLine>();
            FireScenarios = new List<FireScenario>();
            AnalogValues = new List<DetectorAnalogFile>();
            DriftValues = new List<DetectorDriftFile>();
            MonthOfManufactures = new List<DetectorMonthOfManufactureFile>();
        }

        public ParameterSA CloneObject()
        {
            return ObjectUtilities.CloneObject(this);
        }

        #region Load and repair

        /// <summary>
        /// Repairs a set read from a file or the panel: missing lists, the two zones, each
        /// detector's zone number and the sort orders. With setDirty, a repair marks the set dirty.
        /// </summary>
        public void CheckObjects(bool setDirty)
        {
            bool changed = false;

            if (Docu == null) { Docu = new Docu(); changed = true; }
            if (Zones == null) { Zones = new List<Zone>(); changed = true; }
            if (Groups == null) { Groups = new List<Group>(); changed = true; }
            if (Levels == null) { Levels = new List<Level>(); changed = true; }
            if (Drivers == null) { Drivers = new List<DriverLine>(); changed = true; }
            if (FireScenarios == null) FireScenarios = new List<FireScenario>();
            if (AnalogValues == null) AnalogValues = new List<DetectorAnalogFile>();
            if (DriftValues == null) DriftValues = new List<DetectorDriftFile>();
            if (MonthOfManufactures == null) MonthOfManufactures = new List<DetectorMonthOfManufactureFile>();

            for (int number = 1; number <= 2; number++)
            {
                if (!Zones.Exists(z => z.Number == number))
                {
                    Zones.Add(new Zone(number));
                    changed = true;
                }
            }
            Zones.Sort((a, b) => a.Number.CompareTo(b.Number));

            foreach (Zone zone in Zones)
            {
                foreach (Detector detector in zone.Detectors.FindAll(d => d.Zone != zone.Number))
                {
                    detector.Zone = zone.Number;
                    changed = true;
                }
                zone.Detectors.Sort((a, b) => a.Address.CompareTo(b.Address));
            }
            Groups.Sort((a, b) => a.Number.CompareTo(b.Number));
            Levels.Sort((a, b) => a.Number.CompareTo(b.Number));

            if (changed && setDirty)
            {
                Dirty = true;
            }
        }

        /// <summary>
        /// Puts back the protected fault line when it is missing: general control, on-board relays
        /// (zone 0, address 1), general fault flag, relay 4 set (value 2) and fail-safe. This is
        /// the line UserControlParameterControl marks Special.
        /// </summary>
        public void RestoreFaults()
        {
            if (!Drivers.Exists(IsFaultLine))
            {
                DriverLine line = new DriverLine() { Control = GeneralControl, Module = ControlModule.Relay4, Zone = 0, Address = 1 };
                line.Flags = line.Flags.SetBit(FLAG_GENERAL_FAULT, true);
                line.PositionRelay = line.PositionRelay.SetBit(3, true);
                line.RelayValues[3] = 0x02;
                Drivers.Add(line);
            }
            ModuleValue value = Docu.GetModuleValue(0, 1, 4);
            Docu.SetModuleValue(0, 1, 4, value == null ? string.Empty : value.Name, true);
        }

        private bool IsFaultLine(DriverLine d)
        {
            return d.Module == ControlModule.Relay4 && d.Zone == 0 && d.Address == 1 && d.Control == GeneralControl &&
                d.Flags.CheckBit(FLAG_GENERAL_FAULT) && d.RelayValues[3] == 2 && d.PositionRelay.CheckBit(3);
        }

        /// <summary>
        /// Rebuilds FireScenarios: detectors that start the same set of lines share a scenario.
        /// A line starts a detector as UserControlDriverLineFilter reads it: its own control with
        /// flags 0, 1, 3, 4 or 6, its group's control with flags 12 to 16, or the general control
        /// with flags 7 to 11. Dirty is not touched.
        /// </summary>
        public void CheckFireScenario()
        {
            FireScenarios = new List<FireScenario>();
            foreach (Detector detector in Zones.SelectMany(z => z.Detectors))
            {
                Group group = Groups.Find(g => g.Number == detector.Group);
                List<DriverLine> lines = Drivers.FindAll(l =>
                    (detector.Control != 0 && l.Control == detector.Control && AnyBit(l.Flags, 0, 1, 3, 4, 6)) ||
                    (group != null && group.Control != 0 && l.Control == group.Control && AnyBit(l.Flags, 12, 13, 14, 15, 16)) ||
                    (l.Control == GeneralControl && AnyBit(l.Flags, 7, 8, 9, 10, 11)));
                if (lines.Count == 0)
                {
                    continue;
                }
                FireScenario scenario = FireScenarios.Find(s => s.DriverLines.Count == lines.Count && !s.DriverLines.Except(lines).Any());
                if (scenario == null)
                {
                    scenario = new FireScenario(FireScenarios.Count + 1);
                    scenario.DriverLines.AddRange(lines);
                    FireScenarios.Add(scenario);
                }
                scenario.Detectors.Add(detector);
            }
        }

        private static bool AnyBit(int flags, params int[] bits)
        {
            return bits.Any(b => flags.CheckBit(b));
        }

        /// <summary>
        /// The general control of a new set and its fault line. Which control is general cannot
        /// be derived (the options page only shows it); control 1 is the plainest choice.
        /// </summary>
        public void LoadDefaultControls()
        {
            GeneralControl = 1;
            RestoreFaults();
        }

        /// <summary>The reserved levels 1 to 3 with the Level defaults.</summary>
        public void LoadDefaultLevels()
        {
            for (int number = 1; number <= Constants.RESERVED_LEVELS; number++)
            {
                if (!Levels.Exists(l => l.Number == number))
                {
                    Levels.Add(new Level(number));
                }
            }
            Levels.Sort((a, b) => a.Number.CompareTo(b.Number));
        }

        #endregion

        #region Detectors

        public Detector DetectorExist(int zone, int address)
        {
            Zone z = Zones.Find(n => n.Number == zone);
            return z == null ? null : z.Detectors.Find(d => d.Address == address);
        }

        public string GetDetectorName(int zone, int address)
        {
            Detector detector = DetectorExist(zone, address);
            return detector == null ? string.Empty : detector.Name;
        }

        /// <summary>
        /// An address is free and valid when it lies in 1..126 (1..254 for Soteria), no detector
        /// of the zone uses it and, with checkSirenGroups, no siren group of the zone uses it.
        /// </summary>
        public bool FreeValidAddress(int zone, int address, bool soteria, bool checkSirenGroups)
        {
            Zone z = Zones.Find(n => n.Number == zone);
            return z != null && address >= 1 && address <= (soteria ? MAX_ADDRESS_SOTERIA : MAX_ADDRESS) &&
                !z.Detectors.Exists(d => d.Address == address) &&
                (!checkSirenGroups || !z.GetSireneGroups().Contains(address));
        }

        /// <summary>
        /// Adds detectors to a zone and sorts the zone by address (an empty list only sorts).
        /// A detector whose address is taken updates the existing one when update is set (a new
        /// scan: type, customer code and scan state) and is skipped otherwise. The zone holds at
        /// most 126 detectors and siren groups together. Refused detectors are listed when
        /// showErrors is set. Returns true when a detector was added or updated.
        /// The address range checked is the Soteria one: the pages narrow it per type.
        /// </summary>
        public bool AddDetectors(int zone, List<Detector> detectors, bool update = true, bool showErrors = true, bool checkSirenGroups = true)
        {
            bool result = false;
            List<Detector> refused = new List<Detector>();
            Zone z = Zones.Find(n => n.Number == zone);

            if (z == null)
            {
                refused.AddRange(detectors);
            }
            else
            {
                foreach (Detector detector in detectors)
                {
                    Detector existing = z.Detectors.Find(d => d.Address == detector.Address);
                    if (existing != null)
                    {
                        if (update && existing != detector)
                        {
                            existing.Type = detector.Type;
                            existing.CustomerCodeDetection = detector.CustomerCodeDetection;
                            existing.Scanned = detector.Scanned;
                            result = true;
                        }
                    }
                    else if (z.Detectors.Count + z.GetSireneGroups().Count < MAX_ADDRESS &&
                             FreeValidAddress(zone, detector.Address, true, checkSirenGroups))
                    {
                        detector.Zone = zone;
                        z.Detectors.Add(detector);
                        result = true;
                    }
                    else
                    {
                        refused.Add(detector);
                    }
                }
                z.Detectors.Sort((a, b) => a.Address.CompareTo(b.Address));
            }

            if (showErrors && refused.Count > 0)
            {
                ShowMessages(refused.Select(d => string.Format(Singleton<PcConfig>.Instance.GetString("error_add_detector_x"), d.FullName)).ToList(), true);
            }
            return result;
        }

        /// <summary>
        /// Removes the detectors after the user agrees, with their control lines and module names.
        /// </summary>
        public bool RemoveDetectors(List<Detector> detectors)
        {
            string names = detectors.Count > 10 ? string.Format("{0} {1}", detectors.Count, Singleton<PcConfig>.Instance.GetString("detectors")) :
                string.Join(", ", detectors.Select(d => d.FullName));
            if (detectors.Count == 0 || !Ask(string.Format(Singleton<PcConfig>.Instance.GetString("remove_item_x"), names)))
            {
                return false;
            }
            foreach (Detector detector in detectors)
            {
                Zone z = Zones.Find(n => n.Number == detector.Zone);
                if (z != null) z.Detectors.Remove(detector);
                Drivers.RemoveAll(l => l.Zone == detector.Zone && l.Address == detector.Address && l.Module != ControlModule.SireneGroup);
                Docu.ModuleValues.RemoveAll(m => m.Zone == detector.Zone && m.Address == detector.Address);
            }
            return true;
        }

        /// <summary>
        /// Gives a detector a new type. Settings the type does not support are reset, and lines on
        /// modules it lacks are removed. setAll: null applies silently, true applies, false asks
        /// when something would be lost. Returns (applied, "apply to all" chosen).
        /// </summary>
        public Tuple<bool, bool> ChangeDetectorType(Detector detector, DetectorType type, bool? setAll = null)
        {
            List<DriverLine> lostLines = Drivers.FindAll(l => l.Zone == detector.Zone && l.Address == detector.Address &&
                l.Module != ControlModule.SireneGroup && (!type.Module || !type.ControlModules.Contains(l.Module)));
            bool loses = lostLines.Count > 0 || (detector.SireneGroupNumber != 0 && !type.SireneGroup) ||
                (detector.Behaviour != DetectorBehaviour.DEFAULT && !CanHaveNonStandardBehaviour(type));
            bool all = false;

            if (setAll == false && loses)
            {
                if (!Ask(string.Format(Singleton<PcConfig>.Instance.GetString("warning_change_detector_type_x"), detector.FullName)))
                {
                    return Tuple.Create(false, false);
                }
                all = true;
            }

            detector.Type = ObjectUtilities.CloneObject(type);
            if (!type.Led) detector.LED = false;
            if (!type.Wireless) detector.Wireless = false;
            if (!type.IS) detector.IS = false;
            if (!type.SireneGroup) detector.SireneGroupNumber = 0;
            if (!CanHaveNonStandardBehaviour(type)) detector.Behaviour = DetectorBehaviour.DEFAULT;
            detector.CustomerCodeDetection = type.CustomerCodeCheck;
            // 003 Device: manual call points scan once.
            if (type.Image == DetectorTypeIcon.MCP) detector.Scans = 1;
            Drivers.RemoveAll(l => lostLines.Contains(l));

            return Tuple.Create(true, all);
        }

        /// <summary>Sounders keep the standard behaviour.</summary>
        public bool CanHaveNonStandardBehaviour(DetectorType type)
        {
            return type.Image != DetectorTypeIcon.SOUNDER;
        }

        /// <summary>
        /// The buttons (silence, delayed evacuation) act on the panel itself and start no control;
        /// the callers do not fix the set further.
        /// </summary>
        public bool CanHaveControl(DetectorBehaviour behaviour)
        {
            return behaviour != DetectorBehaviour.SILENCE_BUTTON && behaviour != DetectorBehaviour.EVACUATION_DELAYED;
        }

        /// <summary>
        /// The intervention time delays a fire alarm's evacuation, so behaviours that evacuate at
        /// once or raise no fire alarm have none (inferred).
        /// </summary>
        public bool CanHaveEvacIntervention(DetectorBehaviour behaviour)
        {
            return CanHaveControl(behaviour) && behaviour != DetectorBehaviour.EVACUATION && behaviour != DetectorBehaviour.TECHNICAL_MESSAGE;
        }

        public int GetDetectorCountGroup(int group)
        {
            return Zones.Sum(z => z.Detectors.Count(d => d.Group == group));
        }

        public int GetDetectorCountLevel(int level)
        {
            return Zones.Sum(z => z.Detectors.Count(d => d.Level == level));
        }

        /// <summary>Count per type; each detector holds its own clone, so one key per TypeCode.</summary>
        public Dictionary<DetectorType, int> GetDetectorCount()
        {
            Dictionary<DetectorType, int> result = new Dictionary<DetectorType, int>();
            foreach (Detector detector in Zones.SelectMany(z => z.Detectors))
            {
                DetectorType key = result.Keys.FirstOrDefault(t => t.TypeCode == detector.Type.TypeCode) ?? detector.Type;
                result[key] = result.TryGetValue(key, out int count) ? count + 1 : 1;
            }
            return result;
        }

        public List<DetectorTypeIcon> GetDetectorGeneralTypes()
        {
            return Zones.SelectMany(z => z.Detectors).Select(d => d.Type.Image).Distinct().ToList();
        }

        #endregion

        #region Groups

        /// <summary>Adds the missing groups among 1..64, keeping the list sorted.</summary>
        public bool AddGroups(List<int> numbers)
        {
            bool result = false;
            foreach (int number in numbers)
            {
                if (number >= 1 && number <= Constants.MAX_GROUPS && Groups.Count < Constants.MAX_GROUPS && !Groups.Exists(g => g.Number == number))
                {
                    Groups.Add(new Group(number));
                    result = true;
                }
            }
            Groups.Sort((a, b) => a.Number.CompareTo(b.Number));
            return result;
        }

        /// <summary>
        /// Moves detectors to groups (0 = none). A group that does not exist, or one equal to the
        /// detector's dependant group, is refused for that detector. Returns true when a change
        /// was refused; then no detector changes, as the group page keeps its lists as they were.
        /// </summary>
        public bool ChangeGroup(List<Tuple<Detector, int>> changes, bool showErrors)
        {
            List<Detector> refused = changes.FindAll(c => (c.Item2 != 0 && !Groups.Exists(g => g.Number == c.Item2)) ||
                (IsDependant(c.Item1) && c.Item1.GroupDependant == c.Item2)).Select(c => c.Item1).ToList();
            if (refused.Count == 0)
            {
                changes.ForEach(c => c.Item1.Group = c.Item2);
            }
            if (showErrors && refused.Count > 0)
            {
                ShowMessages(GroupErrors(refused), true);
            }
            return refused.Count > 0;
        }

        /// <summary>
        /// A dependant or timed out-of-service detector needs an existing dependant group other
        /// than its own.
        /// </summary>
        public bool ValidGroups(List<Detector> detectors, bool showError)
        {
            List<Detector> invalid = detectors.FindAll(d => IsDependant(d) && (d.GroupDependant == d.Group || !Groups.Exists(g => g.Number == d.GroupDependant)));
            if (showError && invalid.Count > 0)
            {
                ShowMessages(GroupErrors(invalid), true);
            }
            return invalid.Count == 0;
        }

        private static List<string> GroupErrors(List<Detector> detectors)
        {
            return detectors.Select(d => string.Format(Singleton<PcConfig>.Instance.GetString("error_group_dependant_x"), d.FullName)).ToList();
        }

        private static bool IsDependant(Detector detector)
        {
            return detector.Behaviour == DetectorBehaviour.DEPENDANT || detector.Behaviour == DetectorBehaviour.TIME_OUT_SERVICE;
        }

        #endregion

        #region Controls and modules

        /// <summary>
        /// The outputs a line can drive: the on-board relays (zone 0, address 1), the relay cards
        /// that are fitted (addresses 2 and 3, the plainest numbering), each module of each output
        /// detector and each siren group in use.
        /// </summary>
        public List<ModuleGui> GetModules()
        {
            List<ModuleGui> result = new List<ModuleGui>() { new ModuleGui(ControlModule.Relay4, 0, 1) };
            if (RelayCard1 != 0) result.Add(new ModuleGui(ControlModule.Relay4, 0, 2));
            if (RelayCard2 != 0) result.Add(new ModuleGui(ControlModule.Relay4, 0, 3));
            foreach (Zone zone in Zones)
            {
                foreach (Detector detector in zone.Detectors.FindAll(d => d.Type.Module))
                {
                    // A sounder's siren group module is its group, listed below by group number.
                    detector.Type.ControlModules.FindAll(m => m != ControlModule.SireneGroup).ForEach(m => result.Add(new ModuleGui(m, zone.Number, detector.Address)));
                }
                zone.GetSireneGroups().ForEach(g => result.Add(new ModuleGui(ControlModule.SireneGroup, zone.Number, g)));
            }
            foreach (ModuleGui module in result)
            {
                module.Name = GetModuleName(module.Module, module.Zone, module.Address);
                module.FullName = module.Name;
            }
            return result;
        }

        public string GetModuleName(ControlModule module, int zone, int address)
        {
            PcConfig config = Singleton<PcConfig>.Instance;
            if (zone == 0)
            {
                return address == 1 ? config.GetString("central") : string.Format("{0} {1}", config.GetString("relaycard"), address - 1);
            }
            if (module == ControlModule.SireneGroup)
            {
                return string.Format("{0} {1}.{2}", config.GetString("sirene_group"), zone, address);
            }
            Detector detector = DetectorExist(zone, address);
            return detector == null ? string.Format("{0}.{1}", zone, address) : detector.FullName;
        }

        /// <summary>"none" at index 0, then the controls 1..100 named by Docu, so index = value.</summary>
        public List<ControlValue> GetControlValuesGeneral()
        {
            PcConfig config = Singleton<PcConfig>.Instance;
            List<ControlValue> result = new List<ControlValue>() { new ControlValue(0, config.GetString("none"), true) };
            for (int control = 1; control <= MAX_CONTROLS; control++)
            {
                ControlName name = Docu.GetControlName(control);
                result.Add(new ControlValue(control, name == null ? string.Format("{0} {1}", config.GetString("control"), control) : string.Format("{0} {1}", control, name.Name), false));
            }
            return result;
        }

        /// <summary>A detector may start any control; the list is the same as the general one.</summary>
        public List<ControlValue> GetControlValuesDetector()
        {
            return GetControlValuesGeneral();
        }

        /// <summary>
        /// Shows the flags of the general control on the general control and the detector flags
        /// on the others.
        /// </summary>
        public void SetControlFlags(int control, ObservableCollection<ControlFlagGui> flags)
        {
            ControlFlagGroup group = control == GeneralControl ? ControlFlagGroup.GENERAL : ControlFlagGroup.DETECTOR;
            foreach (ControlFlagGui flag in flags)
            {
                flag.Visible = flag.Groups.Contains(group);
            }
        }

        /// <summary>
        /// True when a silence line of the general control drives the same module (and, for a
        /// relay 1..4, the same relay).
        /// </summary>
        public bool CheckSilenceModule(DriverLine line, bool relay = false, int relayNumber = 0)
        {
            return Drivers.Exists(s => s.Control == GeneralControl && s.Flags.CheckBit(FLAG_SILENCE) &&
                s.Module == line.Module && s.Zone == line.Zone && s.Address == line.Address &&
                (!relay || (s.PositionRelay.CheckBit(relayNumber - 1) && line.PositionRelay.CheckBit(relayNumber - 1))));
        }

        /// <summary>
        /// A control may not drive a siren group and, on overlapping events, a siren that belongs
        /// to that group (error_sirene_group_and_sirene, as the detector page checks).
        /// </summary>
        public bool ValidDriverLines(List<DriverLine> lines, int control, List<string> errors)
        {
            bool result = true;
            foreach (DriverLine group in lines.FindAll(l => l.Control == control && l.Module == ControlModule.SireneGroup))
            {
                Zone zone = Zones.Find(z => z.Number == group.Zone);
                if (zone != null && lines.Exists(l => l != group && l.Control == control && l.Zone == group.Zone && (l.Flags & group.Flags) != 0 &&
                        zone.Detectors.Exists(d => d.Address == l.Address && d.SireneGroupNumber == group.Address)))
                {
                    errors.Add(Singleton<PcConfig>.Instance.GetString("error_sirene_group_and_sirene"));
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region Send checks

        /// <summary>
        /// Every detector needs a group and a valid dependant group; the errors are shown and the
        /// send stops.
        /// </summary>
        public bool ValidToSend()
        {
            PcConfig config = Singleton<PcConfig>.Instance;
            List<Detector> detectors = Zones.SelectMany(z => z.Detectors).ToList();
            List<string> errors = detectors.FindAll(d => d.Group == 0 || !Groups.Exists(g => g.Number == d.Group))
                .Select(d => string.Format("{0} {1} : {2}", config.GetString("detector"), d.FullName, string.Format(config.GetString("max_number_group_x"), Constants.MAX_GROUPS))).ToList();
            errors.AddRange(GroupErrors(detectors.FindAll(d => !ValidGroups(new List<Detector>() { d }, false))));
            if (errors.Count > 0)
            {
                ShowMessages(errors, true);
            }
            return errors.Count == 0;
        }

        /// <summary>
        /// A 1.4 panel always delays evacuation per group (the download forces it on), so groups
        /// without it are reported.
        /// </summary>
        public List<string> GetSendWarnings()
        {
            List<string> result = new List<string>();
            if (Singleton<PcConfig>.Instance.ConnectedVersion == 1.4 && Groups.Exists(g => !g.EvacDelayed))
            {
                result.Add(Singleton<PcConfig>.Instance.GetString("error_send_parameters_evac_delayed"));
            }
            return result;
        }

        #endregion
    }
}
