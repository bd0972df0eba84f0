/*
 * Holds one logbook entry, received as plain numbers and names, and turns it into display text for
 * a data-bound list. The constructor sets every value. After that, only HighLighted can change,
 * and it is the only property that raises PropertyChanged. TypeGUI maps the numeric Type to a text
 * key through the private LogEntryType enum and asks PcConfig for the text. InfoGUI uses the same
 * Type to choose which detector, peripheral and group numbers and names to join into a location
 * string. Both are rebuilt on every read, and a Type with no matching case gives the default text
 * and an empty info string.
 */
using MisaVia;
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MD2400SA.Data.Gui
{
    public class LogbookValue : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for HighLighted; the constructor sets it to false without raising an
        /// event.
        /// </summary>
        private bool mHighLighted;
        /// <summary>
        /// Numeric event codes that Type is compared against after casting to int. No member has
        /// the value 2. Neither 2 nor Default (255) has a case in TypeGUI or InfoGUI, so both take
        /// the default branches there.
        /// </summary>
        private enum LogEntryType
        {
            InTest = 0,
            OutOfService = 1,
            PreAlarm = 3,
            Alarm1 = 4,
            Alarm2 = 5,
            Alarm3 = 6,
            ShortCircuit = 7,
            Disturbance = 8,
            TypeError = 9,
            DoubleAddress = 10,
            PeripheralError = 11,
            Sirenloop1Error = 12,
            Sirenloop2Error = 13,
            BatteryError = 14,
            FatalBatteryError = 15,
            InternalResistorError = 16,
            GridVoltageError = 17,
            LowBatteryVoltage = 18,
            SprinklerDisturbance = 19,
            TechnicalNotificationDisturbance = 20,
            Evacuation = 21,
            SprinklerAlarm = 22,
            GroupDependancyOutOfService = 23,
            GroupTemporallyOutOfService = 24,
            NonActive = 25,
            NetError = 26,
            TestAlarm1 = 27,
            TestAlarm2 = 28,
            TestAlarm3 = 29,
            EvacuationPushButton = 30,
            GasAlarm1 = 31,
            GasAlarm2 = 32,
            GasAlarm3 = 33,
            GasAlarm4 = 34,
            OutOfTest = 35,
            InService = 36,
            EditTime = 37,
            EditDate = 38,
            CentralBoot = 39,
            Silence = 40,
            Reset = 41,
            EvacuationDirect = 42,
            EvacuationDelayed = 43,
            RelayCardRecovered = 44,
            RepeaterRecovered = 45,
            PowerSupplyMonitorRecovered = 46, // Supplycheck
            RelayCardBoot = 47,
            RepeaterBoot = 48,
            PowerSupplyMonitorBoot = 49,
            ParameterDownload = 50,
            ParameterUpload = 51,
            TechnicianModeSprinkler = 52,
            TechnicianModeGlobal = 53,
            TechnicianModeOff = 54,
            WarningOff = 55,
            WarningOn = 56,
            WarningGroupOn = 57,
            WarningGroupOff = 58,
            EvacuationGroupOn = 59,
            NetBoot = 60,
            DetectorTestStart = 61,
            DetectorTestStop = 62,
            EditPINLevel1 = 63,
            EditPINLevel2 = 64,
            EAMRecovered = 65,
            TestAlarm1Sim = 66,
            TestAlarm2Sim = 67,
            TestAlarm3Sim = 68,
            Alarm1Sim = 69,
            Alarm2Sim = 70,
            Alarm3Sim = 71,
            EvacSim = 72,
            AlarmSprinklerSim = 73,
            FaultTechNotificationSim = 74,
            FirstBoot = 75,
            LogCorrupt = 76,
            ParametersCorrupt = 77,
            HubCellEmpty = 78,
            BackupParametersCorrupt = 79,
            LanguageDutch = 80,
            LanguageFrench = 81,
            LanguageEnglish = 82,
            EvacDirectTimeEnable = 83,
            EvacDirectTimeDisable = 84,
            EvacDirectTime = 85,
            SilenceInService = 86,
            SilenceOutOfService = 87,
            NewConfiguration = 88,
            DetectorTypeChanged = 89,
            DetectorNameChanged = 90,
            FactorySettings = 91,
            CalibrateLCD = 92,
            NetPowerOff = 93,
            NetPowerOn = 94,
            ChoiceWarningOnOff = 95,
            ChoiceWarningOnOffEvac = 96,
            EvacuationOn = 97,
            EvacuationOff = 98,
            CentralName = 99,
            NetRecovered = 100,
            DetectorFaultRecovered = 101,
            DetectorDrift = 102,
            DetectorPowerUp = 103,
            DetectorIsolatorActive = 104,
            DetectorIsolatorRecovered = 105,
            DetectorBatteryFault = 106,
            SignalStrengthFault = 107,
            Tamper = 108,
            SounderDeleted = 109,
            DetectorDeleted = 110,
            DetectorFault = 111,
            ParamDownloadError = 112,
            SireneOutOfService = 113,
            SireneInService = 114,
            BatteryTest = 115,
            ResetExtern = 116,
            ZoneInit = 117,
            ZoneInitDone = 118,
            FatalBatteryErrorRecovered = 119,
            InternalResistanceErrorRecovered =120,
            EepromFault1 = 121,
            EepromFault2 = 122,
            ProjectNaamGewijzigd = 123,
            Default = 255
        }


        /// <summary>
        /// Compares before writing, so bindings receive PropertyChanged only on a real change.
        /// CallerMemberName supplies "HighLighted" as the property name.
        /// </summary>
        public bool HighLighted
        {
            get { return mHighLighted; }
            set
            {
                if (mHighLighted != value)
                {
                    mHighLighted = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Set only by the constructor. These values never change afterwards, so their setters
        /// raise no PropertyChanged.
        /// </summary>
        public DateTime Date { get; private set; }
        /// <summary>
        /// Kept as a raw int rather than LogEntryType, so any code from the log is stored as given,
        /// and unknown codes reach the default branches below.
        /// </summary>
        public int Type { get; private set; }
        public int Number { get; private set; }
        public int AnalogValue { get; private set; }
        public int CentralNumber { get; private set; }
        public int PeripheralNumber { get; private set; }
        public int Group { get; private set; }
        public int Detector { get; private set; }
        public string CentralName { get; private set; }
        public string PeripheralName { get; private set; }
        public string GroupName { get; private set; }
        public string DetectorName { get; private set; }

        public string NumberGUI
        {
            get { return Number.ToString(); }
        }

        /// <summary>
        /// DateTime.ToString() with no format uses the current culture, so the date and time layout
        /// follows the thread's culture settings.
        /// </summary>
        public string DateGUI
        {
            get { return Date.ToString(); }
        }

        /// <summary>
        /// Maps Type to a text key, then returns what PcConfig.GetStringLog gives for that key. For
        /// example, Type = 4 matches Alarm1, so "logentrytype_alarm1" is looked up; Type = 2
        /// matches no case, so "logentrytype_default" is looked up.
        /// </summary>
        public string TypeGUI
        {
            get
            {
                // PcConfig is fetched once per read and used only for the final lookup.
                PcConfig config = Singleton<PcConfig>.Instance;

                // Preset to the default key, so any case that only breaks, and the default branch,
                // still pass a key to the lookup.
                string descr = "logentrytype_default";

                // Type is an int, so each case casts the enum member to int to compare.
                switch (Type)
                {
                    case (int)LogEntryType.InTest: descr = "logentrytype_intest"; break;
                    case (int)LogEntryType.OutOfService: descr = "logentrytype_outofservice"; break;
                    case (int)LogEntryType.PreAlarm: descr = "logentrytype_prealarm"; break;
                    case (int)LogEntryType.Alarm1: descr = "logentrytype_alarm1"; break;
                    case (int)LogEntryType.Alarm2: descr = "logentrytype_alarm2"; break;
                    case (int)LogEntryType.Alarm3: descr = "logentrytype_alarm3"; break;
                    case (int)LogEntryType.ShortCircuit: descr = "logentrytype_shortcircuit"; break;
                    case (int)LogEntryType.Disturbance: descr = "logentrytype_disturbance"; break;
                    case (int)LogEntryType.TypeError: descr = "logentrytype_typeerror"; break;
                    case (int)LogEntryType.DoubleAddress: descr = "logentrytype_doubleaddress"; break;
                    case (int)LogEntryType.PeripheralError: descr = "logentrytype_peripheralerror"; break;
                    case (int)LogEntryType.Sirenloop1Error: descr = "logentrytype_sirenloop1error"; break;
                    case (int)LogEntryType.Sirenloop2Error: descr = "logentrytype_sirenloop2error"; break;
                    case (int)LogEntryType.BatteryError: descr = "logentrytype_batteryerror"; break;
                    case (int)LogEntryType.FatalBatteryError: descr = "logentrytype_fatalbatteryvoltage"; break;
                    case (int)LogEntryType.InternalResistorError: descr = "logentrytype_internalresistorerror"; break;
                    case (int)LogEntryType.GridVoltageError: descr = "logentrytype_gridvoltageerror"; break;
                    case (int)LogEntryType.LowBatteryVoltage: descr = "logentrytype_lowbatteryvoltage"; break;
                    case (int)LogEntryType.SprinklerDisturbance: descr = "logentrytype_sprinklerdisturbance"; break;
                    case (int)LogEntryType.TechnicalNotificationDisturbance: descr = "logentrytype_technicalnotificationdisturbance"; break;
                    case (int)LogEntryType.Evacuation: descr = "logentrytype_evacuation"; break;
                    case (int)LogEntryType.SprinklerAlarm: descr = "logentrytype_sprinkleralarm"; break;
                    // These two cases, and NetRecovered further down, break without assigning, so
                    // they keep the default key and show the same text as an unknown code.
                    case (int)LogEntryType.GroupDependancyOutOfService: break;
                    case (int)LogEntryType.GroupTemporallyOutOfService: break;
                    case (int)LogEntryType.NonActive: descr = "logentrytype_nonactive"; break;
                    case (int)LogEntryType.NetError: descr = "logentrytype_neterror"; break;
                    case (int)LogEntryType.TestAlarm1: descr = "logentrytype_testalarm1"; break;
                    case (int)LogEntryType.TestAlarm2: descr = "logentrytype_testalarm2"; break;
                    case (int)LogEntryType.TestAlarm3: descr = "logentrytype_testalarm3"; break;
                    case (int)LogEntryType.EvacuationPushButton: descr = "logentrytype_evacuationpushbutton"; break;
                    case (int)LogEntryType.GasAlarm1: descr = "logentrytype_gas_alarm1"; break;
                    case (int)LogEntryType.GasAlarm2: descr = "logentrytype_gas_alarm2"; break;
                    case (int)LogEntryType.GasAlarm3: descr = "logentrytype_gas_alarm3"; break;
                    case (int)LogEntryType.GasAlarm4: descr = "logentrytype_gas_alarm4"; break;
                    case (int)LogEntryType.OutOfTest: descr = "logentrytype_outoftest"; break;
                    case (int)LogEntryType.InService: descr = "logentrytype_inservice"; break;
                    case (int)LogEntryType.EditTime: descr = "logentrytype_edittime"; break;
                    case (int)LogEntryType.EditDate: descr = "logentrytype_editdate"; break;
                    case (int)LogEntryType.CentralBoot: descr = "logentrytype_centralboot"; break;
                    case (int)LogEntryType.Silence: descr = "logentrytype_silence"; break;
                    case (int)LogEntryType.Reset: descr = "logentrytype_reset"; break;
                    case (int)LogEntryType.EvacuationDirect: descr = "logentrytype_evacuationdirect"; break;
                    case (int)LogEntryType.EvacuationDelayed: descr = "logentrytype_evacuationdelayed"; break;
                    case (int)LogEntryType.RelayCardRecovered: descr = "logentrytype_relaycardrecovered"; break;
                    case (int)LogEntryType.RepeaterRecovered: descr = "logentrytype_repeaterrecovered"; break;
                    case (int)LogEntryType.PowerSupplyMonitorRecovered: descr = "logentrytype_powersupplymonitorrecovered"; break;
                    case (int)LogEntryType.RelayCardBoot: descr = "logentrytype_relaycardboot"; break;
                    case (int)LogEntryType.RepeaterBoot: descr = "logentrytype_repeaterboot"; break;
                    case (int)LogEntryType.PowerSupplyMonitorBoot: descr = "logentrytype_powersupplymonitorboot"; break;
                    case (int)LogEntryType.ParameterDownload: descr = "logentrytype_parameterdownload"; break;
                    case (int)LogEntryType.ParameterUpload: descr = "logentrytype_parameterupload"; break;
                    case (int)LogEntryType.TechnicianModeSprinkler: descr = "logentrytype_technicianmodesprinkler"; break;
                    case (int)LogEntryType.TechnicianModeGlobal: descr = "logentrytype_technicianmodeglobal"; break;
                    case (int)LogEntryType.TechnicianModeOff: descr = "logentrytype_technicianmodeoff"; break;
                    case (int)LogEntryType.WarningOff: descr = "logentrytype_warningoff"; break;
                    case (int)LogEntryType.WarningOn: descr = "logentrytype_warningon"; break;
                    case (int)LogEntryType.WarningGroupOn: descr = "logentrytype_warninggroupon"; break;
                    case (int)LogEntryType.WarningGroupOff: descr = "logentrytype_warninggroupoff"; break;
                    case (int)LogEntryType.EvacuationGroupOn: descr = "logentrytype_evacuationgroupon"; break;
                    case (int)LogEntryType.NetBoot: descr = "logentrytype_netboot"; break;
                    case (int)LogEntryType.DetectorTestStart: descr = "logentrytype_detectorteststart"; break;
                    case (int)LogEntryType.DetectorTestStop: descr = "logentrytype_detectorteststop"; break;
                    case (int)LogEntryType.EditPINLevel1: descr = "logentrytype_editpinlevel1"; break;
                    case (int)LogEntryType.EditPINLevel2: descr = "logentrytype_editpinlevel2"; break;
                    case (int)LogEntryType.EAMRecovered: descr = "logentrytype_EAM_recovered"; break;
                    case (int)LogEntryType.TestAlarm1Sim: descr = "logentrytype_test_alarm_1_sim"; break;
                    case (int)LogEntryType.TestAlarm2Sim: descr = "logentrytype_test_alarm_2_sim"; break;
                    case (int)LogEntryType.TestAlarm3Sim: descr = "logentrytype_test_alarm_3_sim"; break;
                    case (int)LogEntryType.Alarm1Sim: descr = "logentrytype_alarm_1_sim"; break;
                    case (int)LogEntryType.Alarm2Sim: descr = "logentrytype_alarm_2_sim"; break;
                    case (int)LogEntryType.Alarm3Sim: descr = "logentrytype_alarm_3_sim"; break;
                    case (int)LogEntryType.EvacSim: descr = "logentrytype_evac_sim"; break;
                    case (int)LogEntryType.AlarmSprinklerSim: descr = "logentrytype_alarm_sprinkler_sim"; break;
                    case (int)LogEntryType.FaultTechNotificationSim: descr = "logentrytype_fault_tech_notif_sim"; break;
                    case (int)LogEntryType.FirstBoot: descr = "logentrytype_first_boot"; break;
                    case (int)LogEntryType.LogCorrupt: descr = "logentrytype_log_corrupt"; break;
                    case (int)LogEntryType.ParametersCorrupt: descr = "logentrytype_parameters_corrupt"; break;
                    case (int)LogEntryType.HubCellEmpty: descr = "logentrytype_hub_cell_empty"; break;
                    case (int)LogEntryType.BackupParametersCorrupt: descr = "logentrytype_backup_params_corrupt"; break;
                    case (int)LogEntryType.LanguageDutch: descr = "logentrytype_lang_dutch"; break;
                    case (int)LogEntryType.LanguageFrench: descr = "logentrytype_lang_french"; break;
                    case (int)LogEntryType.LanguageEnglish: descr = "logentrytype_lang_english"; break;
                    case (int)LogEntryType.EvacDirectTimeEnable: descr = "logentrytype_evac_direct_time_enable"; break;
                    case (int)LogEntryType.EvacDirectTimeDisable: descr = "logentrytype_evac_direct_time_disable"; break;
                    case (int)LogEntryType.EvacDirectTime: descr = "logentrytype_evac_direct_time"; break;
                    case (int)LogEntryType.SilenceInService: descr = "logentrytype_silence_in_service"; break;
                    case (int)LogEntryType.SilenceOutOfService: descr = "logentrytype_silence_out_of_service"; break;
                    case (int)LogEntryType.NewConfiguration: descr = "logentrytype_new_configuration"; break;
                    case (int)LogEntryType.DetectorTypeChanged: descr = "logentrytype_det_type_changed"; break;
                    case (int)LogEntryType.DetectorNameChanged: descr = "logentrytype_det_name_changed"; break;
                    case (int)LogEntryType.FactorySettings: descr = "logentrytype_fabrieksinstellingen"; break;
                    case (int)LogEntryType.CalibrateLCD: descr = "logentrytype_calibrate_LCD"; break;
                    case (int)LogEntryType.NetPowerOff: descr = "logentrytype_230Voff"; break;
                    case (int)LogEntryType.NetPowerOn: descr = "logentrytype_230Von"; break;
                    case (int)LogEntryType.ChoiceWarningOnOff: descr = "logentrytype_choicewarningonoff"; break;
                    case (int)LogEntryType.ChoiceWarningOnOffEvac: descr = "logentrytype_choicewarningonoffevac"; break;
                    case (int)LogEntryType.EvacuationOn: descr = "logentrytype_evac_on"; break;
                    case (int)LogEntryType.EvacuationOff: descr = "logentrytype_evac_off"; break;
                    case (int)LogEntryType.CentralName: descr = "logentrytype_central_name"; break;
                    case (int)LogEntryType.NetRecovered: break;
                    case (int)LogEntryType.DetectorFaultRecovered: descr = "logentrytype_detector_fault_recovered"; break;
                    case (int)LogEntryType.DetectorDrift: descr = "logentrytype_detector_drift"; break;
                    case (int)LogEntryType.DetectorPowerUp: descr = "logentrytype_detector_power_up"; break;
                    case (int)LogEntryType.DetectorIsolatorActive: descr = "logentrytype_detector_isolator_actief"; break;
                    case (int)LogEntryType.DetectorIsolatorRecovered: descr = "logentrytype_detector_isolator_recovered"; break;
                    case (int)LogEntryType.DetectorBatteryFault: descr = "logentrytype_detector _battery_fault"; break;
                    case (int)LogEntryType.SignalStrengthFault: descr = "logentrytype_signal_strength_fault"; break;
                    case (int)LogEntryType.Tamper: descr = "logentrytype_tamper"; break;
                    case (int)LogEntryType.SounderDeleted: descr = "logentrytype_sounder_deleted"; break;
                    case (int)LogEntryType.DetectorDeleted: descr = "logentrytype_detector_deleted"; break;
                    case (int)LogEntryType.DetectorFault: descr = "logentrytype_detector_fout"; break;
                    case (int)LogEntryType.ParamDownloadError: descr = "logentrytype_param_down_fail"; break;
                    case (int)LogEntryType.SireneOutOfService: descr = "logentrytype_siren_out_service"; break;
                    case (int)LogEntryType.SireneInService: descr = "logentrytype_siren_in_service"; break;
                    case (int)LogEntryType.BatteryTest: descr = "logentrytype_battery_test"; break;
                    case (int)LogEntryType.ResetExtern: descr = "logentrytype_reset_extern"; break;
                    case (int)LogEntryType.ZoneInit: descr = "logentrytype_zone_init"; break;
                    case (int)LogEntryType.ZoneInitDone: descr = "logentrytype_zone_init_done"; break;
                    case (int)LogEntryType.FatalBatteryErrorRecovered: descr = "logentrytype_fatalbatteryerror_recovered"; break;
                    case (int)LogEntryType.InternalResistanceErrorRecovered: descr = "logentrytype_internalresistorerror_recovered"; break;
                    case (int)LogEntryType.EepromFault1: descr = "logentrytype_eeprom_fault_1"; break;
                    case (int)LogEntryType.EepromFault2: descr = "logentrytype_eeprom_fault_2"; break;
                    case (int)LogEntryType.ProjectNaamGewijzigd: descr = "logentrytype_project_name_changed"; break;
                    default: break;
                }

                // Every path reaches here with a key string; whatever GetStringLog returns is the
                // displayed type text.
                return config.GetStringLog(descr);
            }
        }

        /// <summary>
        /// Plain decimal text of AnalogValue, shown for every type; zero shows as "0".
        /// </summary>
        public string AnalogGUI
        {
            get { return AnalogValue.ToString(); }
        }

        /// <summary>
        /// Builds location text for the entry. Type decides which label goes with the peripheral
        /// number and which fields are used at all. Detector, peripheral and group parts are each
        /// added only when their number is nonzero, written as "label number &gt; name". Types
        /// without a case give an empty string. The result is rebuilt on every read.
        /// </summary>
        public string InfoGUI
        {
            get 
            {
                // Null names append nothing through StringBuilder.Append, so a missing name leaves
                // just "label number > ".
                StringBuilder stb = new StringBuilder();

                switch (Type)
                {
                    // Shows only the peripheral name and a trailing space, with no label or
                    // number, and only when PeripheralNumber is nonzero.
                    case (int)LogEntryType.EvacuationPushButton:
                        {
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                        } break;

                    // The general layout: detector part, then peripheral part labelled with
                    // PcConfig's "zone" text, then group part. Example: Detector = 5 "Hall",
                    // PeripheralNumber = 2 "Floor", Group = 0 gives "<detector> 5 > Hall <zone> 2
                    // > Floor " with a trailing space, because the group part is skipped.
                    case (int)LogEntryType.InTest:
                    case (int)LogEntryType.OutOfService:
                    case (int)LogEntryType.PreAlarm:
                    case (int)LogEntryType.Alarm1:
                    case (int)LogEntryType.Alarm2:
                    case (int)LogEntryType.Alarm3:
                    case (int)LogEntryType.ShortCircuit:
                    case (int)LogEntryType.Disturbance:
                    case (int)LogEntryType.TypeError:
                    case (int)LogEntryType.DoubleAddress:
                    case (int)LogEntryType.SprinklerDisturbance:
                    case (int)LogEntryType.TechnicalNotificationDisturbance:
                    case (int)LogEntryType.Evacuation:
                    case (int)LogEntryType.SprinklerAlarm:
                    case (int)LogEntryType.NonActive:
                    case (int)LogEntryType.TestAlarm1:
                    case (int)LogEntryType.TestAlarm2:
                    case (int)LogEntryType.TestAlarm3:
                    case (int)LogEntryType.GasAlarm1:
                    case (int)LogEntryType.GasAlarm2:
                    case (int)LogEntryType.GasAlarm3:
                    case (int)LogEntryType.GasAlarm4:
                    case (int)LogEntryType.OutOfTest:
                    case (int)LogEntryType.InService:
                    case (int)LogEntryType.Alarm1Sim:
                    case (int)LogEntryType.Alarm2Sim:
                    case (int)LogEntryType.Alarm3Sim:
                    case (int)LogEntryType.EvacSim:
                    case (int)LogEntryType.AlarmSprinklerSim:
                    case (int)LogEntryType.FaultTechNotificationSim:
                    case (int)LogEntryType.DetectorTypeChanged:
                    case (int)LogEntryType.DetectorNameChanged:
                    case (int)LogEntryType.DetectorFaultRecovered:
                    case (int)LogEntryType.DetectorDrift:
                    case (int)LogEntryType.DetectorPowerUp:
                    case (int)LogEntryType.DetectorIsolatorActive:
                    case (int)LogEntryType.DetectorIsolatorRecovered:
                    case (int)LogEntryType.DetectorBatteryFault:
                    case (int)LogEntryType.SignalStrengthFault:
                    case (int)LogEntryType.Tamper:
                    case (int)LogEntryType.SounderDeleted:
                    case (int)LogEntryType.DetectorDeleted:
                    case (int)LogEntryType.DetectorFault:
                        {
                            // Zero is treated as "absent" for Detector, PeripheralNumber and Group
                            // in every block below.
                            if (Detector != 0)
                            {
                                // The label comes from PcConfig.GetString, the general text
                                // lookup, whereas TypeGUI uses GetStringLog.
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("zone"), PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                // The group part is always last and adds no trailing space. The
                                // earlier parts end in a space so the next part is separated.
                                stb.Append(GroupName);
                            }
                        } break;

                    // For this type, the Group value selects the peripheral's label instead of
                    // naming a group, and no group part is added.
                    case (int)LogEntryType.PeripheralError:
                        {
                            if (PeripheralNumber != 0)
                            {
                                // Example: Group = 4, PeripheralNumber = 2, PeripheralName "R1"
                                // gives "<relaycard> 2 > R1". A Group outside 3 to 8 appends no
                                // label, so the text starts with the space from the next append.
                                switch (Group)
                                {
                                    case 3: stb.Append(MisaVia.Singleton<PcConfig>.Instance.GetString("zone")); break;
                                    case 4: stb.Append(MisaVia.Singleton<PcConfig>.Instance.GetString("relaycard")); break;
                                    case 5: stb.Append(MisaVia.Singleton<PcConfig>.Instance.GetString("repeat_panel")); break;
                                    case 6: stb.Append(MisaVia.Singleton<PcConfig>.Instance.GetString("supply_check")); break;
                                    // "EAM" and "SIA" are appended as literal text rather than
                                    // through GetString.
                                    case 7: stb.Append("EAM"); break;
                                    case 8: stb.Append("SIA"); break;
                                }
                                stb.Append(" ");
                                stb.Append(PeripheralNumber);
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                            }
                        } break;

                    // Same three-part layout as the general case, but the peripheral part uses the
                    // "relaycard" label.
                    case (int)LogEntryType.Sirenloop1Error:
                    case (int)LogEntryType.Sirenloop2Error:
                    case (int)LogEntryType.RelayCardRecovered:
                    case (int)LogEntryType.RelayCardBoot:
                        {
                            if (Detector != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("relaycard"), PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                stb.Append(GroupName);
                            }
                        } break;

                    // Same three-part layout, with the peripheral part labelled by the
                    // "supply_check" text.
                    case (int)LogEntryType.BatteryError:
                    case (int)LogEntryType.FatalBatteryError:
                    case (int)LogEntryType.InternalResistorError:
                    case (int)LogEntryType.GridVoltageError:
                    case (int)LogEntryType.LowBatteryVoltage:
                    case (int)LogEntryType.PowerSupplyMonitorRecovered:
                    case (int)LogEntryType.PowerSupplyMonitorBoot:
                    case (int)LogEntryType.NetPowerOff:
                    case (int)LogEntryType.NetPowerOn:
                        {
                            if (Detector != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("supply_check"), PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                stb.Append(GroupName);
                            }
                        } break;

                    // Builds exactly the same text as the general case list above, including the
                    // "zone" label, under a separate case list.
                    case (int)LogEntryType.NetError:
                    case (int)LogEntryType.NetBoot:
                    case (int)LogEntryType.DetectorTestStart:
                    case (int)LogEntryType.DetectorTestStop:
                    case (int)LogEntryType.ZoneInit:
                    case (int)LogEntryType.ZoneInitDone:
                        {
                            if (Detector != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("zone"), PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                stb.Append(GroupName);
                            }
                        } break;

                    // Same three-part layout, but the peripheral label is the literal "EAM" rather
                    // than a looked-up string.
                    case (int)LogEntryType.EAMRecovered:
                        {
                            if (Detector != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("EAM {0}", PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                stb.Append(GroupName);
                            }
                        } break;

                    // Both types reuse the edittime log text, followed by PeripheralName. There is
                    // no nonzero check here, so " > " always appears, even when PeripheralName is
                    // empty or null.
                    case (int)LogEntryType.EditTime:
                    case (int)LogEntryType.EvacDirectTime:
                        stb.Append(MisaVia.Singleton<PcConfig>.Instance.GetStringLog("logentrytype_edittime"));
                        stb.Append(" > ");
                        stb.Append(PeripheralName);
                        break;

                    // Same as the time case, but with the editdate log text.
                    case (int)LogEntryType.EditDate:
                        stb.Append(MisaVia.Singleton<PcConfig>.Instance.GetStringLog("logentrytype_editdate"));
                        stb.Append(" > ");
                        stb.Append(PeripheralName);
                        break;

                    // Same three-part layout, with the peripheral part labelled by the
                    // "repeat_panel" text.
                    case (int)LogEntryType.RepeaterRecovered:
                    case (int)LogEntryType.RepeaterBoot:
                        {
                            if (Detector != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("repeat_panel"), PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                stb.Append(GroupName);
                            }
                        } break;

                    // Builds the same text as the general layout, with the "zone" label, under a
                    // separate case list.
                    case (int)LogEntryType.WarningGroupOn:
                    case (int)LogEntryType.WarningGroupOff:
                    case (int)LogEntryType.EvacuationGroupOn:
                        {
                            if (Detector != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("detector"), Detector));
                                stb.Append(" > ");
                                stb.Append(DetectorName);
                                stb.Append(" ");
                            }
                            if (PeripheralNumber != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("zone"), PeripheralNumber));
                                stb.Append(" > ");
                                stb.Append(PeripheralName);
                                stb.Append(" ");
                            }
                            if (Group != 0)
                            {
                                stb.Append(string.Format("{0} {1}", MisaVia.Singleton<PcConfig>.Instance.GetString("group"), Group));
                                stb.Append(" > ");
                                stb.Append(GroupName);
                            }
                        } break;

                    // These types give an empty info string, the same result as the default
                    // branch.
                    case (int)LogEntryType.FatalBatteryErrorRecovered:
                    case (int)LogEntryType.InternalResistanceErrorRecovered:
                    case (int)LogEntryType.EepromFault1:
                    case (int)LogEntryType.EepromFault2:
                    case (int)LogEntryType.ProjectNaamGewijzigd:
                        break;


                    default: break;
                }

                // The result may be empty, or may end in a space when the group part was skipped.
                return stb.ToString(); 
            }
        }

        /// <summary>
        /// Parameters alternate numbers and texts: text1 goes to CentralName, text2 to
        /// PeripheralName, text3 to GroupName and text4 to DetectorName. Nothing is checked, so any
        /// int and any string, including null, is stored as given.
        /// </summary>
        public LogbookValue(DateTime date, int number, int type, int analog, int central, string text1, int peripheral, string text2, int group, string text3, int detector, string text4)
        {
            Date = date;
            Number = number;
            Type = type;
            AnalogValue = analog;
            CentralNumber = central;
            CentralName = text1;
            PeripheralNumber = peripheral;
            PeripheralName = text2;
            Group = group;
            GroupName = text3;
            Detector = detector;
            DetectorName = text4;

            // Written to the field rather than the property, so no PropertyChanged is raised while
            // the object is built.
            mHighLighted = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name. The null-conditional call skips
        /// raising when nothing has subscribed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
