/*
 * Builds the home screen that sits between the user, the shared PcConfig singleton and the central
 * connected over serial. The constructor subscribes to the singleton's connection, language,
 * technician-mode and packet events, then calls the same handlers once so the labels and enabled
 * buttons match the current state. Click handlers either open a modal window, send a command
 * packet through Serial, or change PcConfig.Parameters through file, CSV or send/receive flows.
 * The only state kept here is the one modeless parameters window, which Send and Receive must
 * close before they go on. Confirmation messages for silence, reset and language replies come from
 * the packet handler, not from the click that sent the command.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Gui.Windows;
using MD2400SA.ProgramChiron.Gui.Windows;
using MD2400SA.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    public partial class UserControlHome : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the single modeless parameters window while it is open. It is set in
        /// Parameters_Clicked and set back to null by its Closed handler. Send, Receive and
        /// ParametersOpen read it to decide whether that window must be closed first.
        /// </summary>
        private WindowConfigureParameters mWindowParameters;

        #endregion

        #region Properties

        /// <summary>
        /// True from the moment Parameters_Clicked creates the window until
        /// MWindowParameters_Closed clears the field. It does not check whether the window is still
        /// visible.
        /// </summary>
        public bool ParametersOpen => (mWindowParameters != null);

        #endregion

        #region Constructor

        public UserControlHome()
        {
            InitializeComponent();

            // Starts with no parameters window, so ParametersOpen is false and the first
            // Parameters_Clicked creates one.
            mWindowParameters = null;


            // The handlers are attached to the process-wide singleton, so the singleton keeps a
            // reference to this control. UserControlOverview_Unloaded detaches them again.
            Singleton<PcConfig>.Instance.CentralConnected += CentralConnected;
            Singleton<PcConfig>.Instance.LanguageChanged += LanguageChanged;
            Singleton<PcConfig>.Instance.TechnicianChanged += TechnicianChanged;
            Singleton<PcConfig>.Instance.Serial.PacketReceived += Serial_PacketReceived;
            Unloaded += UserControlOverview_Unloaded;

            // Runs each handler once with the singleton's current values. Without this the buttons
            // and texts would stay at their XAML defaults until the first event fires.
            CentralConnected(this, Singleton<PcConfig>.Instance.Connected);
            LanguageChanged(this);
            TechnicianChanged(this, Singleton<PcConfig>.Instance.TechnicianMode);
        }


        #endregion 

        #region Event Handlers

        /// <summary>
        /// Reacts only to packets in the PcConfig group with code 0x01. The first body byte picks
        /// which success message is shown. Any other group, code or first byte is ignored without a
        /// message.
        /// </summary>
        private void Serial_PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            // Wraps the raw packet from the event args so that its Group, Code and Body can be
            // read.
            IoPacket packet = new IoPacket(i.Packet);
            if (packet.Group == (byte)IoGroup.PcConfig && packet.Code == 0x01)
            {
                switch (packet.Body[0])
                {
                    case 0x40:
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("silence_succeeded"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                    case 0x3F:
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("reset_succeeded"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                    case 0x57:
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("language_set_succeeded"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                }
            }
        }

        /// <summary>
        /// Reloads every label and button text from the singleton's string table using fixed keys.
        /// It runs once from the constructor and again each time the language changes.
        /// </summary>
        private void LanguageChanged(object sender)
        {
            lblFileManagement.Content = Singleton<PcConfig>.Instance.GetString("file_management");
            lblCentralManagement.Content = Singleton<PcConfig>.Instance.GetString("central_management");
            lblCentralFunctions.Content = Singleton<PcConfig>.Instance.GetString("central_functions");
            lblCentralConfiguration.Content = Singleton<PcConfig>.Instance.GetString("central_configuration");
            lblModuleConfiguration.Content = Singleton<PcConfig>.Instance.GetString("module_configuration");

            ucNewProject.Text = Singleton<PcConfig>.Instance.GetString("new_project");
            ucOpenFile.Text = Singleton<PcConfig>.Instance.GetString("open_file");
            ucSave.Text = Singleton<PcConfig>.Instance.GetString("save_file");
            ucSaveAs.Text = Singleton<PcConfig>.Instance.GetString("save_file_as");
            ucImportCsv.Text = Singleton<PcConfig>.Instance.GetString("import_csv");
            ucExportCsv.Text = Singleton<PcConfig>.Instance.GetString("export_csv");
            ucParameterDocu.Text = Singleton<PcConfig>.Instance.GetString("parameter_docu");

            ucSend.Text = Singleton<PcConfig>.Instance.GetString("send");
            ucReceive.Text = Singleton<PcConfig>.Instance.GetString("receive");
            ucSilence.Text = Singleton<PcConfig>.Instance.GetString("silence");
            ucReset.Text = Singleton<PcConfig>.Instance.GetString("reset");
            ucLanguage.Text = Singleton<PcConfig>.Instance.GetString("language_central");
            ucDateTime.Text = Singleton<PcConfig>.Instance.GetString("date_time");
            ucTechnicianMode.Text = Singleton<PcConfig>.Instance.GetString("technician_mode");
            // TextExtra holds a translated mode name that was looked up in the old language.
            // Re-running TechnicianChanged fetches it again in the new one.
            TechnicianChanged(this, Singleton<PcConfig>.Instance.TechnicianMode);
            ucFactorySettings.Text = Singleton<PcConfig>.Instance.GetString("factory_settings");


            ucAnalogValues.Text = Singleton<PcConfig>.Instance.GetString("analog_values");
            ucDrift.Text = Singleton<PcConfig>.Instance.GetString("drift");
            ucMonthOfManufacture.Text = Singleton<PcConfig>.Instance.GetString("month_of_manufacture");
            ucLogbook.Text = Singleton<PcConfig>.Instance.GetString("logbook");
            ucDetectorTest.Text = Singleton<PcConfig>.Instance.GetString("detectortest");
            ucPeripheral.Text = Singleton<PcConfig>.Instance.GetString("periphery");

            ucParameters.Text = Singleton<PcConfig>.Instance.GetString("parameters");
            ucDossier.Text = Singleton<PcConfig>.Instance.GetString("docu");
            ucTestcontrol.Text = Singleton<PcConfig>.Instance.GetString("test_control");
            ucFireScenario.Text = Singleton<PcConfig>.Instance.GetString("fire_scenario");
            ucChiron.Text = Singleton<PcConfig>.Instance.GetString("chiron");
        }

        /// <summary>
        /// Shows the current technician mode as the extra text on the technician button. A value
        /// other than Off, Local or Sprinkler matches no case and leaves the previous text in
        /// place.
        /// </summary>
        private void TechnicianChanged(object sender, TechnicianModeSA i)
        {
            switch (i)
            {
                case TechnicianModeSA.Off:
                    ucTechnicianMode.TextExtra = Singleton<PcConfig>.Instance.GetString("out");
                    break;
                case TechnicianModeSA.Local:
                    ucTechnicianMode.TextExtra = Singleton<PcConfig>.Instance.GetString("local");
                    break;
                case TechnicianModeSA.Sprinkler:
                    ucTechnicianMode.TextExtra = Singleton<PcConfig>.Instance.GetString("sprinkler");
                    break;
            }
        }

        /// <summary>
        /// Detaches from the singleton's events when the control leaves the visual tree, so later
        /// events do not update controls that are no longer shown.
        /// </summary>
        private void UserControlOverview_Unloaded(object sender, RoutedEventArgs e)
        {
            Singleton<PcConfig>.Instance.CentralConnected -= CentralConnected;
            Singleton<PcConfig>.Instance.LanguageChanged -= LanguageChanged;
            Singleton<PcConfig>.Instance.Serial.PacketReceived -= Serial_PacketReceived;
        }

        /// <summary>
        /// Makes the factory-settings button visible. This is the only place in the class that
        /// changes that button's visibility, and the method is public so other code can call it.
        /// </summary>
        public void EnableFactorySettings()
        {
            ucFactorySettings.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Lets other code open the parameters window as if its button had been clicked. The given
        /// object is passed on as the sender, which Parameters_Clicked hands to the
        /// WindowConfigureParameters constructor.
        /// </summary>
        public void LoadComponent(object o)
        {
            Parameters_Clicked(o, null);
        }

        /// <summary>
        /// Uploads parameters in three gates. First, an open parameters window must be closed with
        /// the user's consent. Second, Parameters.ValidToSend must return true. Third, the user
        /// must confirm the combined warnings. Only then is the modal upload window shown. Refusing
        /// at any gate ends the method without a message.
        /// </summary>
        public void Send()
        {
            // Becomes false only when the user chooses to keep the parameters window open. That
            // choice cancels the whole upload.
            bool send = true;
            //close parameters window if open
            if (ParametersOpen)
            {
                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_parameters_open"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // Close (not CloseForced as in Receive) raises Closed, which clears
                    // mWindowParameters before the upload starts.
                    mWindowParameters.Close();
                }
                else
                {
                    send = false;
                }
            }

            if (send)
            {
                // When validation fails nothing is shown from here. Any feedback has to come from
                // ValidToSend itself.
                if (Singleton<PcConfig>.Instance.Parameters.ValidToSend())
                {
                    List<string> warnings = Singleton<PcConfig>.Instance.Parameters.GetSendWarnings();
                    // The fixed upload warning always comes last. Blank lines separate it from the
                    // parameter-specific warnings in the message box.
                    warnings.Add(Singleton<PcConfig>.Instance.GetString("parameters_upload_warning"));
                    if (MessageBox.Show(string.Join("\n\n", warnings), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        WindowUpload w = new WindowUpload
                        {
                            WindowStartupLocation = WindowStartupLocation.CenterScreen
                        };
                        w.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Downloads parameters from the central after one confirmation. The text of that
        /// confirmation gains an extra first line when the parameters window is open. Drift, month
        /// of manufacture and test control also call this method when they need fresh parameters.
        /// </summary>
        public void Receive()
        {
            StringBuilder warning = new StringBuilder();
            // If the parameters window is open, the dialog tells the user it will be closed, so a
            // Yes covers both steps.
            if (ParametersOpen)
            {
                warning.AppendLine(Singleton<PcConfig>.Instance.GetString("parameters_download_window_open_warning"));
            }
            warning.AppendLine(Singleton<PcConfig>.Instance.GetString("parameters_download_warning"));
            if (MessageBox.Show(warning.ToString(), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                // ParametersOpen is checked again because the window could have closed while the
                // message box was up. CloseForced is used instead of the Close that Send uses.
                if (ParametersOpen)
                {
                    mWindowParameters.CloseForced();
                }

                WindowDownload w = new WindowDownload
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                w.ShowDialog();
            }
        }

        /// <summary>
        /// A project that has never been saved has an empty ParameterFile. In that case Save falls
        /// through to SaveAs so the user picks a path. Otherwise it writes back to the stored file.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(Singleton<PcConfig>.Instance.ParameterFile))
            {
                SaveAs();
                return;
            }

            // Passes false as the second argument, while SaveAs passes true for a newly chosen
            // file.
            Singleton<PcConfig>.Instance.SaveParameters(Singleton<PcConfig>.Instance.ParameterFile, false);
        }

        /// <summary>
        /// Asks for a .lip target and saves there. Cancelling the dialog does nothing. Any
        /// exception from the dialog or from SaveParameters is shown as an error box, so it does
        /// not reach the caller.
        /// </summary>
        public void SaveAs()
        {
            try
            {
                SaveFileDialog s = new SaveFileDialog
                {
                    Filter = string.Format("{0} (*.{1})|*.{1}", Singleton<PcConfig>.Instance.GetString("extension_name"), "lip")
                };
                if (s.ShowDialog() == true)
                {
                    Singleton<PcConfig>.Instance.SaveParameters(s.FileName, true);
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Enables or disables every button that talks to the central, based on whether it is
        /// connected. The file buttons and the parameters, dossier, fire-scenario and Chiron
        /// buttons are not touched, so they stay usable offline.
        /// </summary>
        private void CentralConnected(object sender, bool i)
        {
            ucSend.IsEnabled = i;
            ucReceive.IsEnabled = i;
            ucSilence.IsEnabled = i;
            ucReset.IsEnabled = i;
            ucLanguage.IsEnabled = i;
            ucDateTime.IsEnabled = i;
            ucTechnicianMode.IsEnabled = i;
            ucFactorySettings.IsEnabled = i;
            
            ucAnalogValues.IsEnabled = i;
            ucDrift.IsEnabled = i;
            ucMonthOfManufacture.IsEnabled = i;
            ucDetectorTest.IsEnabled = i;
            ucPeripheral.IsEnabled = i;
            ucLogbook.IsEnabled = i;
            ucTestcontrol.IsEnabled = i;
        }

        /// <summary>
        /// Given as the callback for Serial.Send on silence, reset and factory settings. It takes
        /// the data list but does nothing with it.
        /// </summary>
        private void TimeoutCallBack(List<byte> data)
        {
           
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Opens the new-project wizard as a modal dialog, so this control waits until it closes.
        /// </summary>
        private void NewProject_Clicked(object sender, EventArgs e)
        {
            WindowWizard w = new WindowWizard
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Opening a file replaces the current parameters, so the user must confirm the warning
        /// first. The file is then tried as the older XML parameter format and, if that fails, as
        /// the current ParameterSA format. An error box is shown only when both attempts fail.
        /// </summary>
        private void OpenFile_Clicked(object sender, EventArgs e)
        {
            bool open = false;
            if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("parameters_warning"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                open = true;
            }
            
            if (open)
            {
                OpenFileDialog o = new OpenFileDialog
                {
                    Filter = string.Format("{0} (*.{1})|*.{1}", Singleton<PcConfig>.Instance.GetString("extension_name"), "lip")
                };
                if (o.ShowDialog() == true)
                {
                    // The older format is tried first. A file that parses as PC_Config.Parameters
                    // is converted into a new ParameterSA before it is stored, and a different
                    // success message tells the user the file was converted.
                    if (FileUtilities.GetXMLObjectFromFile(o.FileName, out PC_Config.Parameters oldParameters))
                    {
                        ParameterSA parameters = new ParameterSA();
                        parameters.ConvertOldParameters(oldParameters);
                        // The file name goes in with the parameters, so a later Save writes back
                        // to this same path.
                        Singleton<PcConfig>.Instance.SetParameters(parameters, o.FileName, false);
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("parameters_opened_succesfully_old"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (FileUtilities.GetObjectFromFile(o.FileName, out ParameterSA parameters))
                    {
                        Singleton<PcConfig>.Instance.SetParameters(parameters, o.FileName, false);
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("parameters_opened_succesfully"), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_open_file"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        private void Save_Clicked(object sender, EventArgs e)
        {
            Save();
        }

        private void SaveAs_Clicked(object sender, EventArgs e)
        {
            SaveAs();
        }

        /// <summary>
        /// Reads a semicolon-separated UTF-8 CSV into a CsvData buffer and validates it with
        /// CheckValid. Only then does it merge names and detectors into PcConfig.Parameters. The
        /// first field of each row is a record tag. Rows with any other tag, such as the "Id"
        /// header rows that ExportCsv writes, are skipped, so an exported file can be imported
        /// again.
        /// </summary>
        private void ImportCsv_Clicked(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog o = new OpenFileDialog
                {
                    Filter = string.Format("CSV (*.{0})|*.{0}", "csv")
                };
                if (o.ShowDialog() == true)
                {
                    CsvData csVdata = new CsvData();

                    // Any exception while reading, including a row with fewer fields than its tag
                    // needs, lands in the outer catch. That happens before anything is merged, so
                    // the parameters stay unchanged.
                    using (StreamReader reader = new StreamReader(o.FileName, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Empty lines, such as the separators between sections in an exported
                            // file, are skipped.
                            if (!string.IsNullOrEmpty(line))
                            {
                                string[] c = line.Split(';');

                                switch (c[0])
                                {
                                    // C and P rows overwrite the buffer, so if a file has several,
                                    // the last one wins.
                                    case "C":
                                        csVdata.CentralName = c[1];
                                        break;
                                    case "P":
                                        csVdata.ProjectName = c[1];
                                        break;
                                    case "DP":
                                        {
                                            // For numbered records the first row for a number
                                            // wins, and later rows with the same number are
                                            // dropped. For example, "DP;2;Ground" followed by
                                            // "DP;2;Basement" keeps "Ground". A row whose number
                                            // is not an integer is dropped without a warning.
                                            if (int.TryParse(c[1], out int level) && !csVdata.Levels.Exists(lvl => (lvl.Number == level)))
                                            {
                                                csVdata.Levels.Add(new CsvNumberName(level, c[2]));
                                            }
                                        }
                                        break;
                                    case "R":
                                        {
                                            if (int.TryParse(c[1], out int relay) && !csVdata.Relays.Exists(r => (r.Relay == relay)))
                                            {
                                                csVdata.Relays.Add(new CsvRelay(relay, c[2]));
                                            }
                                        }
                                        break;
                                    case "D":
                                        {
                                            // Detector rows read zone, address, name and group as
                                            // fields 1 to 4. For example, "D;1;5;Hall;3" gives
                                            // zone 1, address 5, name Hall and group 3. A detector
                                            // counts as a duplicate only when both its zone and
                                            // address repeat.
                                            if (int.TryParse(c[1], out int detectorZone) &&
                                                int.TryParse(c[2], out int detectorAddress) &&
                                                int.TryParse(c[4], out int detectorGroup) &&
                                                !csVdata.Detectors.Exists(d => ((d.Zone == detectorZone) && (d.Detector == detectorAddress))))
                                            {
                                                csVdata.Detectors.Add(new CsvDetector(detectorZone, detectorAddress, c[3], detectorGroup));
                                            }
                                        }
                                        break;
                                    case "G":
                                        {
                                            if (int.TryParse(c[1], out int group) && !csVdata.Groups.Exists(g => (g.Number == group)))
                                            {
                                                csVdata.Groups.Add(new CsvNumberName(group, c[2]));
                                            }
                                        }
                                        break;
                                    case "Z":
                                        {
                                            if (int.TryParse(c[1], out int zone) && !csVdata.Zones.Exists(z => (z.Number == zone)))
                                            {
                                                csVdata.Zones.Add(new CsvNumberName(zone, c[2]));
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }


                    // Validation errors block the import completely. Warnings only require the
                    // user to confirm.
                    List<CsvErrorWarning> messages = csVdata.CheckValid();
                    if (messages.Count(err => err.Error) == 0)
                    {
                        bool load = true;
                        if (messages.Count(err => !err.Error) > 0)
                        {
                            List<string> warnings = messages.FindAll(err => !err.Error).Select(f => f.Value).ToList();
                            // Caps the list shown at 10 entries plus "...". For example, 13
                            // warnings show the first 10, then "...", then the load prompt.
                            if (warnings.Count > 10)
                            {
                                warnings.RemoveRange(10, warnings.Count - 10);
                                warnings.Add("...");
                            }
                            warnings.Add(Singleton<PcConfig>.Instance.GetString("warning_csv_load"));
                            if (MessageBox.Show(string.Join(Environment.NewLine, warnings), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                            {
                                load = false;
                            }
                        }

                        if (load)
                        {
                            // Relays and groups are reported as the number read from the CSV.
                            // Levels, zones and detectors count only entries that were actually
                            // applied below.
                            int relaysCount = csVdata.Relays.Count;
                            int levelsCount = 0;
                            int groupsCount = csVdata.Groups.Count;
                            int zonesCount = 0;
                            int detectorsCount = 0;

                            if (csVdata.CentralName != null)
                            {
                                // Names are cut to the limits in Constants before they are stored,
                                // so a long CSV value is shortened instead of rejected.
                                Singleton<PcConfig>.Instance.Parameters.CentralName = GeneralUtilities.Truncate(csVdata.CentralName, Constants.CENTRAL_MAX_LENGTH);
                            }
                            if (csVdata.ProjectName != null)
                            {
                                Singleton<PcConfig>.Instance.Parameters.ProjectName = GeneralUtilities.Truncate(csVdata.ProjectName, Constants.PROJECT_MAX_LENGTH);
                            }

                            // Relay names are stored as module values with zone 0, address 1 and
                            // the relay number as ModulePointer. An existing entry is renamed in
                            // place; otherwise SetModuleValue creates it. ExportCsv reads relay
                            // names back through the same zone and address filter.
                            foreach (CsvRelay relay in csVdata.Relays)
                            {
                                ModuleValue mv = Singleton<PcConfig>.Instance.Parameters.Docu.ModuleValues.FirstOrDefault(mv => mv.Zone == 0 && mv.Address == 1 && mv.ModulePointer == relay.Relay);
                                if (mv != null)
                                {
                                    mv.Name = relay.Name;
                                }
                                else
                                {
                                    Singleton<PcConfig>.Instance.Parameters.Docu.SetModuleValue(0, 1, relay.Relay, relay.Name, false);
                                }
                            }

                            foreach (CsvNumberName level in csVdata.Levels)
                            {
                                // An existing level is renamed only if it is not Reserved, and
                                // only then counted. A level number not yet present is added, and
                                // the list is sorted again by number after each addition so it
                                // stays ordered.
                                Level lvl = Singleton<PcConfig>.Instance.Parameters.Levels.FirstOrDefault(lvl => lvl.Number == level.Number);
                                if (lvl != null)
                                {
                                    if (!lvl.Reserved)
                                    {
                                        lvl.Name = GeneralUtilities.Truncate(level.Name, Constants.LEVEL_MAX_LENGTH);
                                        levelsCount++;
                                    }
                                }
                                else
                                {
                                    Singleton<PcConfig>.Instance.Parameters.Levels.Add(new Level(level.Number)
                                    {
                                        Name = GeneralUtilities.Truncate(level.Name, Constants.LEVEL_MAX_LENGTH)
                                    });
                                    Singleton<PcConfig>.Instance.Parameters.Levels.Sort((x, y) => x.Number.CompareTo(y.Number));
                                    levelsCount++;
                                }
                            }

                            // Groups follow the same rule as levels but have no Reserved check.
                            // Each missing group is added and the list is sorted again.
                            foreach (CsvNumberName group in csVdata.Groups)
                            {
                                Group grp = Singleton<PcConfig>.Instance.Parameters.Groups.FirstOrDefault(gr => gr.Number == group.Number);
                                if (grp != null)
                                {
                                    grp.Name = GeneralUtilities.Truncate(group.Name, Constants.GROUP_MAX_LENGTH);
                                }
                                else
                                {
                                    Singleton<PcConfig>.Instance.Parameters.Groups.Add(new Group(group.Number) { Name = GeneralUtilities.Truncate(group.Name, Constants.GROUP_MAX_LENGTH) });
                                    Singleton<PcConfig>.Instance.Parameters.Groups.Sort((x, y) => x.Number.CompareTo(y.Number));
                                }
                            }

                            // Zones are only renamed. A CSV zone number with no matching zone in
                            // the parameters is ignored and not counted.
                            foreach (CsvNumberName zone in csVdata.Zones)
                            {
                                Zone zne = Singleton<PcConfig>.Instance.Parameters.Zones.FirstOrDefault(z => z.Number == zone.Number);
                                if (zne != null)
                                {
                                    zne.Name = GeneralUtilities.Truncate(zone.Name, Constants.ZONE_MAX_LENGTH);
                                    zonesCount++;
                                }
                            }

                            // Group changes for existing detectors are gathered here so they can
                            // be applied in one ChangeGroup call once the loop ends.
                            List<Tuple<Detector, int>> changedDetectors = new List<Tuple<Detector, int>>();
                            // Holds one list of new detectors per zone. Index 0 is zone 1 and
                            // index 1 is zone 2, which matches the detector.Zone - 1 lookup below
                            // and the i + 1 passed to AddDetectors.
                            List<List<Detector>> newDetectors = new List<List<Detector>>
                            {
                                new List<Detector>(),
                                new List<Detector>()
                            };
                            foreach (CsvDetector detector in csVdata.Detectors)
                            {
                                Zone zne = Singleton<PcConfig>.Instance.Parameters.Zones.FirstOrDefault(z => z.Number == detector.Zone);
                                // A detector is imported only if its zone already exists in the
                                // parameters. Rows for other zones are skipped without a count.
                                if (zne != null)
                                {
                                    // The detector's group is registered before the detector is
                                    // renamed or queued, so the group it refers to is present when
                                    // ChangeGroup or AddDetectors run.
                                    Singleton<PcConfig>.Instance.Parameters.AddGroups(new List<int> { detector.Group });
                                    Detector det = zne.Detectors.FirstOrDefault(d => d.Address == detector.Detector);
                                    if (det != null)
                                    {
                                        det.Name = GeneralUtilities.Truncate(detector.Name, Constants.DETECTOR_MAX_LENGTH);
                                        changedDetectors.Add(Tuple.Create(det, detector.Group));
                                        detectorsCount++;
                                    }
                                    else
                                    {
                                        newDetectors[detector.Zone - 1].Add(new Detector(detector.Detector, detector.Zone)
                                        {
                                            Name = GeneralUtilities.Truncate(detector.Name, Constants.DETECTOR_MAX_LENGTH),
                                            Group = detector.Group
                                        });
                                        detectorsCount++;
                                    }
                                }
                            }

                            // Applies every collected group change in one call, after all renames
                            // are done.
                            Singleton<PcConfig>.Instance.Parameters.ChangeGroup(changedDetectors, false);

                            // Adds the new detectors zone by zone, passing the 1-based zone number
                            // that matches each list.
                            for (int i = 0; i < newDetectors.Count; i++)
                            {
                                Singleton<PcConfig>.Instance.Parameters.AddDetectors(i + 1, newDetectors[i]);
                            }

                            // Marks the parameters as changed, then hands them to
                            // SetParametersConfigure so that the rest of the program sees the
                            // merged state.
                            Singleton<PcConfig>.Instance.Parameters.Dirty = true;
                            Singleton<PcConfig>.Instance.SetParametersConfigure(Singleton<PcConfig>.Instance.Parameters);

                            // Fills the five placeholders in this order: relays, levels, groups,
                            // zones, detectors.
                            MessageBox.Show(string.Format(Singleton<PcConfig>.Instance.GetString("csv_succeeded_v_w_x_y_z"), relaysCount, levelsCount, groupsCount, zonesCount, detectorsCount), Singleton<PcConfig>.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        // Errors use the same 10-entry cap as warnings, but the "not loaded"
                        // heading is put first instead of a prompt being added last.
                        List<string> errors = messages.FindAll(err => err.Error).Select(f => f.Value).ToList();
                        if (errors.Count > 10)
                        {
                            errors.RemoveRange(10, errors.Count - 10);
                            errors.Add("...");
                        }
                        errors.Insert(0, Singleton<PcConfig>.Instance.GetString("error_csv_not_loaded"));
                        MessageBox.Show(string.Join(Environment.NewLine, errors), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_csv"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes the current parameters as a semicolon-separated UTF-8 CSV in the same tag layout
        /// that ImportCsv reads. Central and project rows are always written. The level, relay,
        /// detector, group and zone sections are written only when they have content. Each section
        /// starts with a translated "Id" header row and ends with a blank line. Any failure is
        /// shown with the exception's message.
        /// </summary>
        private void ExportCsv_Clicked(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog s = new SaveFileDialog
                {
                    DefaultExt = ".csv",
                    AddExtension = true,
                    Filter = "CSV (.csv)|*.csv"
                };
                if (s.ShowDialog() == true)
                {
                    // Writes through the stream from SaveFileDialog.OpenFile, using the path the
                    // user chose.
                    using (StreamWriter sw = new StreamWriter(s.OpenFile(), Encoding.UTF8))
                    {
                        sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("central_name")};;{Singleton<PcConfig>.Instance.GetString("name_info")}");
                        sw.WriteLine($"{"C"};{Singleton<PcConfig>.Instance.Parameters.CentralName}");
                        sw.WriteLine("");
                        sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("project_name")};;{Singleton<PcConfig>.Instance.GetString("name_info")}");
                        sw.WriteLine($"{"P"};{Singleton<PcConfig>.Instance.Parameters.ProjectName}");
                        sw.WriteLine("");

                        if (Singleton<PcConfig>.Instance.Parameters.Levels.Count > 0)
                        {
                            sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("level")};{Singleton<PcConfig>.Instance.GetString("name")};;{Singleton<PcConfig>.Instance.GetString("name_info")}");
                            foreach (Level lvl in Singleton<PcConfig>.Instance.Parameters.Levels)
                            {
                                sw.WriteLine($"{"DP"};{lvl.Number};{lvl.Name}");
                            }
                            sw.WriteLine("");
                        }

                        // Relays are taken from module values at zone 0, address 1 that have a
                        // non-empty name, the same filter the import uses. Unnamed relays are left
                        // out.
                        if (Singleton<PcConfig>.Instance.Parameters.Docu.ModuleValues.Exists(mv => ((mv.Zone == 0) && (mv.Address == 1) && !string.IsNullOrEmpty(mv.Name))))
                        {
                            sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("relay")};{Singleton<PcConfig>.Instance.GetString("name")};;{Singleton<PcConfig>.Instance.GetString("relay_name_info")}");
                            foreach (ModuleValue mv in Singleton<PcConfig>.Instance.Parameters.Docu.ModuleValues.FindAll(mv => ((mv.Zone == 0) && (mv.Address == 1) && !string.IsNullOrEmpty(mv.Name))))
                            {
                                sw.WriteLine($"{"R"};{mv.ModulePointer};{mv.Name}");
                            }
                            sw.WriteLine("");
                        }

                        // Detector rows are grouped by zone and follow the import's field order:
                        // zone, address, name, group.
                        if (Singleton<PcConfig>.Instance.Parameters.Zones.Exists(z => (z.Detectors.Count > 0)))
                        {
                            sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("zone")};{Singleton<PcConfig>.Instance.GetString("detector")};{Singleton<PcConfig>.Instance.GetString("name")};{Singleton<PcConfig>.Instance.GetString("group")};;{Singleton<PcConfig>.Instance.GetString("detector_name_info")}");
                            foreach (Zone zne in Singleton<PcConfig>.Instance.Parameters.Zones)
                            {
                                foreach (Detector det in zne.Detectors)
                                {
                                    sw.WriteLine($"{"D"};{zne.Number};{det.Address};{det.Name};{det.Group}");
                                }
                            }
                            sw.WriteLine("");
                        }

                        if (Singleton<PcConfig>.Instance.Parameters.Groups.Count > 0)
                        {
                            sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("group")};{Singleton<PcConfig>.Instance.GetString("name")};;{Singleton<PcConfig>.Instance.GetString("name_info")}");
                            foreach (Group grp in Singleton<PcConfig>.Instance.Parameters.Groups)
                            {
                                sw.WriteLine($"{"G"};{grp.Number};{grp.Name}");
                            }
                            sw.WriteLine("");
                        }

                        // Writes every zone with its name, including zones that have no detectors.
                        if (Singleton<PcConfig>.Instance.Parameters.Zones.Count > 0)
                        {
                            sw.WriteLine($"Id;{Singleton<PcConfig>.Instance.GetString("zone")};{Singleton<PcConfig>.Instance.GetString("name")};;{Singleton<PcConfig>.Instance.GetString("name_info")}");
                            foreach (Zone zne in Singleton<PcConfig>.Instance.Parameters.Zones)
                            {
                                sw.WriteLine($"{"Z"};{zne.Number};{zne.Name}");
                            }
                            sw.WriteLine("");
                        }

                        sw.Close();
                    }
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Opens the parameter documentation window as a modal dialog, passing the current
        /// parameters object from the singleton.
        /// </summary>
        private void ParameterDocu_Clicked(object sender, EventArgs e)
        {
            WindowParameterDocu w = new WindowParameterDocu(Singleton<PcConfig>.Instance.Parameters)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        private void Send_Clicked(object sender, EventArgs e)
        {
            Send();
        }

        private void Receive_Clicked(object sender, EventArgs e)
        {
            Receive();
        }

        /// <summary>
        /// Sends the silence command and does not wait for an answer. Any confirmation is shown by
        /// Serial_PacketReceived when a matching reply packet arrives.
        /// </summary>
        private void Silence_Clicked(object sender, EventArgs e)
        {
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.Silence(0), TimeoutCallBack);
        }

        /// <summary>
        /// Sends the reset command the same way as silence, and any success message also comes from
        /// Serial_PacketReceived.
        /// </summary>
        private void Reset_Clicked(object sender, EventArgs e)
        {
            Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.Reset(0), TimeoutCallBack);
        }

        /// <summary>
        /// Opens the modal dialog for setting the central's language.
        /// </summary>
        private void Language_Clicked(object sender, EventArgs e)
        {
            WindowSetLanguage w = new WindowSetLanguage
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Opens the modal date and time dialog.
        /// </summary>
        private void DateTime_Clicked(object sender, EventArgs e)
        {
            WindowDateTime w = new WindowDateTime
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Opens the modal technician-mode dialog. The button's extra text changes only through the
        /// TechnicianChanged event, not through this call.
        /// </summary>
        private void Technician_Clicked(object sender, EventArgs e)
        {
            WindowTechnician w = new WindowTechnician
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Sends the factory-settings command only after the user confirms the warning.
        /// </summary>
        private void FactorySettings_Clicked(object sender, EventArgs e)
        {
            if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_factory_settings"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetFactorySettings(0, 0), TimeoutCallBack);
            }
        }

        /// <summary>
        /// Opens the modal analog values window.
        /// </summary>
        private void AnalogValues_Clicked(object sender, EventArgs e)
        {
            WindowAnalogValues w = new WindowAnalogValues
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Makes sure parameters are available before the drift window opens. When the first check
        /// has already shown its own message box, the code goes straight to the second check. When
        /// it reports that a download is needed, Receive runs first. The window opens only when the
        /// second check, CheckParametersDownload(true), returns true as Item1. If the first check
        /// returns false for both values, nothing happens.
        /// </summary>
        private void Drift_Clicked(object sender, EventArgs e)
        {
            bool donwload = false;
            var (msgBoxShown, needDownload) = Singleton<PcConfig>.Instance.CheckParametersDownload(false);
            if (msgBoxShown)
            {
                donwload = true;
            }
            else if (needDownload)
            {
                Receive();
                donwload = true;
            }

            if (donwload && Singleton<PcConfig>.Instance.CheckParametersDownload(true).Item1)
            {
                WindowDrift w = new WindowDrift
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                w.ShowDialog();
            }
        }

        /// <summary>
        /// Uses the same two-step CheckParametersDownload and Receive gate as Drift_Clicked before
        /// it opens the month-of-manufacture window.
        /// </summary>
        private void MonthOfManufacture_Clicked(object sender, EventArgs e)
        {
            bool donwload = false;
            var (msgBoxShown, needDownload) = Singleton<PcConfig>.Instance.CheckParametersDownload(false);
            if (msgBoxShown)
            {
                donwload = true;
            }
            else if (needDownload)
            {
                Receive();
                donwload = true;
            }

            if (donwload && Singleton<PcConfig>.Instance.CheckParametersDownload(true).Item1)
            {
                WindowMonthOfManufacture w = new WindowMonthOfManufacture
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                w.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the modal logbook window with no conditions.
        /// </summary>
        private void Logbook_Clicked(object sender, EventArgs e)
        {
            WindowLogbook w = new WindowLogbook
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// The detector test needs technician mode. When the mode is Off and the user agrees, the
        /// code asks the central to switch to Local and then queries the mode again. No window
        /// opens on this click. The user has to click again once the singleton reports a mode other
        /// than Off.
        /// </summary>
        private void DetectorTest_Clicked(object sender, EventArgs e)
        {
            if (Singleton<PcConfig>.Instance.TechnicianMode == TechnicianModeSA.Off)
            {
                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_technician_mode_required_detectortest"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(TechnicianModeSA.Local, 0));
                    Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskTechnicianMode(0));
                }
            }
            else
            {
                // Passes this control to the window, which can then call back into it.
                WindowDetectortest w = new WindowDetectortest(this)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                w.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the modal periphery window.
        /// </summary>
        private void Peripheral_Clicked(object sender, EventArgs e)
        {
            WindowPeriphery w = new WindowPeriphery
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Combines both gates: technician mode must not be Off, the same as for the detector test,
        /// and parameters must pass the same download check as Drift_Clicked. Only then does the
        /// test-control window open.
        /// </summary>
        private void TestControl_Clicked(object sender, EventArgs e)
        {
            if (Singleton<PcConfig>.Instance.TechnicianMode == TechnicianModeSA.Off)
            {
                if (MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_technician_mode_required_test_control"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(TechnicianModeSA.Local, 0));
                    Singleton<PcConfig>.Instance.Serial.Send(PcConfigSA.AskTechnicianMode(0));
                }
            }
            else
            {
                bool donwload = false;
                var (msgBoxShown, needDownload) = Singleton<PcConfig>.Instance.CheckParametersDownload(false);
                if (msgBoxShown)
                {
                    donwload = true;
                }
                else if (needDownload)
                {
                    Receive();
                    donwload = true;
                }

                if (donwload && Singleton<PcConfig>.Instance.CheckParametersDownload(true).Item1)
                {
                    WindowTestControl w = new WindowTestControl
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    w.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Opens the fire-scenario window modally and passes this control to it.
        /// </summary>
        private void FireScenario_Clicked(object sender, EventArgs e)
        {
            WindowFireScenario w = new WindowFireScenario(this)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Keeps at most one parameters window. A click while it is open does nothing. The window
        /// is shown modelessly with Show, so the user can keep working here, while Send and Receive
        /// check ParametersOpen before they touch the parameters.
        /// </summary>
        private void Parameters_Clicked(object sender, EventArgs e)
        {
            if (mWindowParameters == null)
            {
                mWindowParameters = new WindowConfigureParameters(sender)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Focusable = true
                };
                // The Closed handler must be attached before the window is shown. Otherwise the
                // field would never be cleared and the window could not be opened again.
                mWindowParameters.Closed += MWindowParameters_Closed;
                mWindowParameters.Show();
                mWindowParameters.Activate();
            }
        }

        /// <summary>
        /// Clears the reference so ParametersOpen becomes false and the next Parameters_Clicked
        /// creates a new window.
        /// </summary>
        private void MWindowParameters_Closed(object sender, EventArgs e)
        {
            mWindowParameters = null;
        }

        /// <summary>
        /// Opens the modal documentation (dossier) window.
        /// </summary>
        private void Dossier_Clicked(object sender, EventArgs e)
        {
            WindowDocu w = new WindowDocu
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Opens the modal Chiron main window. CentralConnected does not change this button's
        /// enabled state.
        /// </summary>
        private void Chiron_Clicked(object sender, EventArgs e)
        {
            WindowChironMain w = new WindowChironMain
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            w.ShowDialog();
        }

        #endregion
    }
}
