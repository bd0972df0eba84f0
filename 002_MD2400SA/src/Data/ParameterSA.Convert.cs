/*
 * Copies a parameter set of the older configurator into this ParameterSA in place.
 * ConvertOldParameters first takes the scalar settings, then fills the first two zones through
 * ConvertZone. It then builds levels from detection profiles, groups, and driver lines through
 * NewLine from both drivers and used siren group events, and finally the documentation through
 * ConvertPerson. Default levels and controls are loaded only after the converted ones are in, and
 * Default is set to false last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MisaVia;
using MisaVia.Protocol;
using Old = PC_Config;

namespace MD2400SA.Data
{
    /// <summary>
    /// Reading a set of the older configurator (003 PC_Config.Parameters) into this one.
    /// </summary>
    public partial class ParameterSA
    {
        /// <summary>
        /// The event flags 003 SirenGroupDriver.ToByteArrayDriver sends for each siren group event
        /// (the same values as 003 Driver.WARNING, EVACUATION, ALARM, SILENCE and FAULT).
        /// </summary>
        private static readonly Dictionary<Old.Parameters.MainEventType, int> SIRENE_GROUP_FLAGS = new Dictionary<Old.Parameters.MainEventType, int>()
        {
            { Old.Parameters.MainEventType.Warning, 0x1000 },
            { Old.Parameters.MainEventType.Evac, 0x8000 },
            { Old.Parameters.MainEventType.Alarm, 0x83 },
            { Old.Parameters.MainEventType.AlarmSilence, 0x20000 },
            { Old.Parameters.MainEventType.Fault, 0x318 },
        };

        /// <summary>
        /// Adds to Levels, Groups, Drivers and each zone's Detectors without clearing them, so
        /// entries already in the set stay beside the converted ones.
        /// </summary>
        public void ConvertOldParameters(Old.Parameters old)
        {
            CentralName = old.CentralName;
            ProjectName = old.ProjectName;
            AutomaticResetFault = old.AutoResetDetectorFault;
            SireneControl = old.SirenOnOffDriver ? 1 : 0;
            Buzzer = old.BackgroundBuzzer;
            SummerWinter = old.DaylightSavings;
            SilenceAlwaysService = old.SilenceAlwaysService;
            RepeatPanel1 = old.LCD1 ? 1 : 0;
            // Panel 2 stores 2 when on, not 1; page 7 of the upload sends both values as they
            // stand.
            RepeatPanel2 = old.LCD2 ? 2 : 0;
            EAM = old.EAM ? 1 : 0;
            SIA = old.SIA ? 1 : 0;
            AccesCode1 = old.AccessCodeLevel1;
            AccesCode2 = old.AccessCodeLevel2;
            EvacDirectSwitch = old.EvacSwitchTimeActive;
            // Only hour and minute of EvacSwitchTime are kept, on day 1/1/0001, since page 9 sends
            // just those two bytes.
            EvacDirectTime = new DateTime(1, 1, 1, old.EvacSwitchTime.Hour, old.EvacSwitchTime.Minute, 0);
            // Truncated to whole minutes, so 90 seconds becomes 1.
            EvacReactionTimeMinutes = (int)old.EvacReactionTime.TotalMinutes;

            // The old set's two loops go to the first two zones; Zones needs at least two entries
            // or the index throws.
            ConvertZone(old.Zone1, old.Net1, old.DeviceTypes, Zones[0]);
            ConvertZone(old.Zone2, old.Net2, old.DeviceTypes, Zones[1]);

            foreach (Old.DetectionProfile profile in old.DetectionProfiles)
            {
                Level level = new Level(profile.Number) { Name = profile.Name };
                // Padding with five zeros fills all five thresholds from a short profile: Levels
                // {40, 60} gives 40, 60, 0, 0, 0. Levels past the fifth are dropped.
                int[] values = profile.Levels.Concat(new int[5]).ToArray();
                level.ThreshHold2 = values[0];
                level.ThreshHold3 = values[1];
                level.ThreshHold4 = values[2];
                level.ThreshHold5 = values[3];
                level.ThreshHold6 = values[4];
                Levels.Add(level);
            }
            LoadDefaultLevels();

            old.Groups.ForEach(g => Groups.Add(new Group(g.Number) { Name = g.Name }));
            // Sorted by Number after adding, so the groups reach page 11 of the upload in
            // ascending order whatever order the old list had.
            Groups.Sort((a, b) => a.Number.CompareTo(b.Number));

            foreach (Old.Driver driver in old.Drivers)
            {
                // ModuleType is cast numerically through byte to ControlModule, so only its low
                // byte is kept. BitFlags becomes the line's Flags.
                Drivers.Add(NewLine(driver.MainNumber, (int)driver.BitFlags, (ControlModule)(byte)driver.ModuleType, driver.Address, driver.Zone,
                    driver.RelaisValues.Select(v => (byte)v).ToArray()));
            }
            for (int index = 0; index < old.SirenGroups.Count; index++)
            {
                Old.SirenGroupDriver sirene = old.SirenGroups[index];
                // A siren group that is not used produces no driver lines.
                if (!sirene.Used)
                {
                    continue;
                }
                foreach (KeyValuePair<Old.Parameters.MainEventType?, Old.Parameters.RelaisValue[]> eventData in sirene.EventData)
                {
                    // One line per event that has a known flag and at least one non-zero relay
                    // value. A null key, an event missing from SIRENE_GROUP_FLAGS or all-zero
                    // relays gives nothing. For example, Alarm relays {0, 1} and Fault relays {0,
                    // 0} give a single line with flags 0x83.
                    if (eventData.Key.HasValue && SIRENE_GROUP_FLAGS.ContainsKey(eventData.Key.Value) && eventData.Value.Any(v => v != 0))
                    {
                        // 003 sent an unused coupled driver (0 or 1) as 1.
                        Drivers.Add(NewLine(Math.Max(sirene.CoupledDriverNumber, 1), SIRENE_GROUP_FLAGS[eventData.Key.Value], ControlModule.SireneGroup,
                            sirene.Number, sirene.Zone, eventData.Value.Select(v => (byte)v).ToArray()));
                    }
                }
            }
            LoadDefaultControls();

            ConvertPerson(old.Client, Docu.Customer);
            ConvertPerson(old.Installer, Docu.Installer);
            Docu.Installation.Technician = old.Commissioning.CommissioningName;
            Docu.Installation.Date = old.Commissioning.CommissioningDate;
            Docu.Installation.ProductNumber = old.Commissioning.ProductionNumber;
            Docu.Installation.CurrentRest = old.Commissioning.ConsumptionQuiescent.ToString();
            Docu.Installation.CurrentAlarm = old.Commissioning.ConsumptionAlarm.ToString();
            Docu.Installation.Battery = old.Commissioning.BatteryCapacity;
            Docu.GeneralNotes = old.Notes;
            Docu.FuseCaseNotes = old.FuseBoxRemark;
            Docu.FuseNotes = old.FuseRemark;
            // The on-board relays, named as the CSV import names them.
            for (int i = 0; i < old.RelaisProperties.Length; i++)
            {
                // The third argument counts from 1, so RelaisProperties[0] goes in as 1.
                Docu.SetModuleValue(0, 1, i + 1, old.RelaisProperties[i].Name, false);
            }
            Default = false;
        }

        /// <summary>
        /// Copies at most RelayValues.Count values and drops any extra. Bit i of PositionRelay is
        /// set for a non-zero value and cleared for zero, so relays {0, 6, 1} leave bit 0 clear and
        /// set bits 1 and 2.
        /// </summary>
        private static DriverLine NewLine(int control, int flags, ControlModule module, int address, int zone, byte[] relayValues)
        {
            DriverLine line = new DriverLine() { Control = control, Flags = flags, Module = module, Address = address, Zone = zone };
            for (int i = 0; i < relayValues.Length && i < line.RelayValues.Count; i++)
            {
                line.RelayValues[i] = relayValues[i];
                line.PositionRelay = line.PositionRelay.SetBit(i, relayValues[i] != 0);
            }
            return line;
        }

        /// <summary>
        /// One loop (net) of the old set into its zone. Sounders kept addresses from 1025 there;
        /// their panel address is the display address (003 DeviceNet.DisplayAddress).
        /// </summary>
        private static void ConvertZone(Old.Zone oldZone, Old.DeviceNet net, Old.DeviceTypeList types, Zone zone)
        {
            zone.Name = oldZone.Name;
            zone.Resistance = oldZone.LineResistance;
            zone.ZoneFault = oldZone.NetError;
            // Find serves only as a walk over the net's devices: the callback always returns
            // false, so no device ever counts as found.
            net.Find(device =>
            {
                // Level is the old profile plus one; DetectorPage takes that one back off on
                // upload, so the uploaded byte equals the old profile.
                Detector detector = new Detector(Old.DeviceNet.DisplayAddress(device.Address), zone.Number)
                {
                    Name = device.Name,
                    Group = device.Group,
                    Level = device.LevelProfile + 1,
                    // 003's codes; a siren group member has no behaviour here, only its SireneGroupNumber.
                    Behaviour = device.Behaviour == Old.Parameters.DeviceBehaviour.SireneGroep ? DetectorBehaviour.DEFAULT : (DetectorBehaviour)(byte)device.Behaviour,
                    Active = device.Active,
                    LED = device.LED,
                    Wireless = device.Wireless,
                    IS = device.IntrinsicallySafe,
                    CustomerCodeDetection = device.WeldenixCustomerCode,
                    Scans = device.Scans,
                    EvacIntervention = device.EvacDelayTime,
                    GroupDependant = device.DependancyGroup,
                    SireneGroupNumber = device.SirenGroupNumber,
                    TimeOutService = device.TimeOutOfService,
                    Control = device.CoupledDriverNumber
                };
                // A device without an old type keeps whatever Type the Detector constructor gave
                // it.
                if (device.Devicetype != null)
                {
                    // 003's catalogue entry of the core and sub ID holds the protocols (a type made from its
                    // core alone, as a new 003 Device has, holds none). The program knows a core that speaks
                    // XP by its XP code (XpOptical 0x3400 for 0x1400), any other by 003's code.
                    Old.DeviceType type = types[device.Devicetype.CoreID, device.Devicetype.SubID] ?? device.Devicetype;
                    // OR-ing 0x2000 onto the core ID gives the XP code; a core without XP keeps
                    // type.TypeCode unchanged.
                    int code = type.SupportsProtocol(Old.Parameters.DeviceProtocol.XP) ? 0x2000 | type.CoreID : type.TypeCode;
                    // The first type GetDetectorType returns for the code and sub ID is used.
                    detector.Type = Singleton<PcConfig>.Instance.GetDetectorType(code, true, type.SubID)[0];
                }
                zone.Detectors.Add(detector);
                return false;
            });
            // Sorted by address after the walk, so page 13 lists a zone's detectors in address
            // order whatever order the net held them in.
            zone.Detectors.Sort((a, b) => a.Address.CompareTo(b.Address));
        }

        /// <summary>
        /// Contacts are appended, so a person that already has contacts keeps them ahead of the old
        /// ones.
        /// </summary>
        private static void ConvertPerson(Old.PersonalInfo old, Personalia person)
        {
            person.Location = old.Location;
            person.Address = old.Address;
            person.Phone = old.Phone;
            person.Email = old.Email;
            person.Contacts.AddRange(old.Contacts);
        }
    }
}
