/*
 * Acts as the home page of the configuration tool: a grid of buttons whose clicks open dialogs,
 * send commands over the shared serial link, or load, save, send, receive and convert the
 * parameter set held by the PcConfig singleton. The constructor subscribes to PcConfig's
 * connection, language, technician-mode and serial-packet events, then replays the current state
 * so labels and enabled flags are right before the first event. The one non-modal child, the
 * parameter editor, is kept in a field so Send and Receive can close it before transferring data.
 * CSV import and export share one semicolon-separated row layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MisaVia;
using MisaVia.Protocol;
using Microsoft.Win32;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.Windows;
using MD2400SA.ProgramChiron.Gui.Windows;
using MD2400SA.Utilities;

namespace MD2400SA.Gui.UserControls
{
    #region UserControlHome
    /// <summary>
    /// UserControlHome is used for arranging all components and function to config a central.
    /// </summary>
    public partial class UserControlHome : UserControl
    {
        #region Variables

        /// <summary>
        /// Holds the open non-modal parameter editor, or null when none is open. It is set by
        /// Parameters_Clicked and cleared only by MWindowParameters_Closed, so clearing it anywhere
        /// else would make ParametersOpen report false while a window still edits the parameters.
        /// </summary>
        private WindowConfigureParameters mWindowParameters;

        #endregion

        #region Properties

        /// <summary>
        /// True while the parameter editor is open. Send and Receive read it to decide whether the
        /// user must agree to close that window first.
        /// </summary>
        public bool ParametersOpen
        {
            get { return this.mWindowParameters != null; }
        }

        #endregion

        #region Methods

        #region Constructor

        public UserControlHome()
        {
            this.InitializeComponent();

            this.mWindowParameters = null;

            // Subscribing before the replay calls below means a change raised between the two
            // steps is still handled.
            PcConfig.Instance.CentralConnected += new MisaVia.Delegates.VoidGeneric<bool>(this.CentralConnected);
            PcConfig.Instance.LanguageChanged += new MisaVia.Delegates.VoidGeneric(this.LanguageChanged);
            PcConfig.Instance.TechnicianChanged += new MisaVia.Delegates.VoidGeneric<MisaVia.Protocol.TechnicianModeSA>(this.TechnicianChanged);
            PcConfig.Instance.Serial.PacketReceived += new MisaVia.Delegates.VoidGeneric<SerialProtocolEventArgs>(this.Serial_PacketReceived);
            this.Unloaded += new RoutedEventHandler(this.UserControlOverview_Unloaded);
            // Replay the current connection state, language and technician mode through the same
            // handlers, because subscribing does not deliver the present values. Without this the
            // buttons would keep their XAML state until the first change.
            this.CentralConnected(this, PcConfig.Instance.Connected);
            this.LanguageChanged(this);
            this.TechnicianChanged(this, PcConfig.Instance.TechnicianMode);
        }

        #endregion

        /// <summary>
        /// Turns confirmation packets from the serial link into message boxes. The raw packet is
        /// wrapped in an IoPacket, and only group 85 with code 1 is handled. Its first body byte
        /// picks the text: 63 shows the reset confirmation, 64 the silence one and 87 the language
        /// one. Any other byte or packet is ignored. The body must hold at least one byte for the
        /// switch to read it.
        /// </summary>
        private void Serial_PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            IoPacket packet = new IoPacket(i.Packet);

            if (packet.Group == 85 && packet.Code == 1)
            {
                switch (packet.Body[0])
                {
                    case 63:
                        MessageBox.Show(PcConfig.Instance.GetString("reset_succeeded"), PcConfig.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;

                    case 64:
                        MessageBox.Show(PcConfig.Instance.GetString("silence_succeeded"), PcConfig.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;

                    case 87:
                        MessageBox.Show(PcConfig.Instance.GetString("language_set_succeeded"), PcConfig.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                }
            }
        }

        #region LanguageChanged

        /// <summary>
        /// Reloads the labels and button texts listed here from PcConfig's string table. The
        /// constructor calls it once, and it runs again on each LanguageChanged event.
        /// </summary>
        private void LanguageChanged(object sender)
        {
            this.lblFileManagement.Content = PcConfig.Instance.GetString("file_management");
            this.lblCentralManagement.Content = PcConfig.Instance.GetString("central_management");
            this.lblCentralFunctions.Content = PcConfig.Instance.GetString("central_functions");
            this.lblCentralConfiguration.Content = PcConfig.Instance.GetString("central_configuration");
            this.lblModuleConfiguration.Content = PcConfig.Instance.GetString("module_configuration");

            this.ucNewProject.Text = PcConfig.Instance.GetString("new_project");
            this.ucOpenFile.Text = PcConfig.Instance.GetString("open_file");
            this.ucSave.Text = PcConfig.Instance.GetString("save_file");
            this.ucSaveAs.Text = PcConfig.Instance.GetString("save_file_as");
            this.ucImportCsv.Text = PcConfig.Instance.GetString("import_csv");
            this.ucExportCsv.Text = PcConfig.Instance.GetString("export_csv");
            this.ucParameterDocu.Text = PcConfig.Instance.GetString("parameter_docu");

            this.ucSend.Text = PcConfig.Instance.GetString("send");
            this.ucReceive.Text = PcConfig.Instance.GetString("receive");
            this.ucSilence.Text = PcConfig.Instance.GetString("silence");
            this.ucReset.Text = PcConfig.Instance.GetString("reset");
            this.ucLanguage.Text = PcConfig.Instance.GetString("language_central");
            this.ucDateTime.Text = PcConfig.Instance.GetString("date_time");
            this.ucTechnicianMode.Text = PcConfig.Instance.GetString("technician_mode");
            // TechnicianChanged is run again here because the technician button's extra text is
            // also a localized string. Without this it would stay in the previous language.
            this.TechnicianChanged(this, PcConfig.Instance.TechnicianMode);
            this.ucFactorySettings.Text = PcConfig.Instance.GetString("factory_settings");

            this.ucAnalogValues.Text = PcConfig.Instance.GetString("analog_values");
            this.ucDrift.Text = PcConfig.Instance.GetString("drift");
            this.ucMonthOfManufacture.Text = PcConfig.Instance.GetString("month_of_manufacture");
            this.ucLogbook.Text = PcConfig.Instance.GetString("logbook");
            this.ucDetectorTest.Text = PcConfig.Instance.GetString("detectortest");
            this.ucPeripheral.Text = PcConfig.Instance.GetString("periphery");

            this.ucParameters.Text = PcConfig.Instance.GetString("parameters");
            this.ucDossier.Text = PcConfig.Instance.GetString("docu");

            this.ucTestcontrol.Text = PcConfig.Instance.GetString("test_control");
            this.ucFireScenario.Text = PcConfig.Instance.GetString("fire_scenario");

            this.ucChiron.Text = PcConfig.Instance.GetString("chiron");
        }

        #endregion

        #region TechnicianChanged

        /// <summary>
        /// Shows the current technician mode as extra text on the technician button. A mode other
        /// than Out, Local or Sprinkler leaves the previous text in place.
        /// </summary>
        private void TechnicianChanged(object sender, TechnicianModeSA i)
        {
            switch (i)
            {
                case TechnicianModeSA.Out:
                    this.ucTechnicianMode.TextExtra = PcConfig.Instance.GetString("out");
                    break;

                case TechnicianModeSA.Local:
                    this.ucTechnicianMode.TextExtra = PcConfig.Instance.GetString("local");
                    break;

                case TechnicianModeSA.Sprinkler:
                    this.ucTechnicianMode.TextExtra = PcConfig.Instance.GetString("sprinkler");
                    break;
            }
        }

        #endregion

        #region Unloaded

        /// <summary>
        /// Termination 
        /// </summary>
        private void UserControlOverview_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removal uses newly created delegates. These still match the earlier subscriptions
            // because delegate equality compares target and method. Without removal, the
            // long-lived singleton would keep referencing and calling this control after it leaves
            // the tree.
            PcConfig.Instance.CentralConnected -= new MisaVia.Delegates.VoidGeneric<bool>(this.CentralConnected);
            PcConfig.Instance.LanguageChanged -= new MisaVia.Delegates.VoidGeneric(this.LanguageChanged);
            PcConfig.Instance.Serial.PacketReceived -= new MisaVia.Delegates.VoidGeneric<SerialProtocolEventArgs>(this.Serial_PacketReceived);
        }

        #endregion

        /// <summary>
        /// Makes the factory-settings button visible. Whether it is enabled still follows the
        /// connection flag set in CentralConnected.
        /// </summary>
        public void EnableFactorySettings()
        {
            this.ucFactorySettings.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the parameter editor on a given item. This method is handed to WindowSendMessages
        /// as a callback. The pair travels as the sender of Parameters_Clicked, which unpacks it,
        /// so type must be a boxed ParameterType value. If an editor is already open, nothing
        /// happens.
        /// </summary>
        public void LoadComponent(object type, object parameter)
        {
            this.Parameters_Clicked(new Tuple<object, object>(type, parameter), null);
        }

        /// <summary>
        /// Uploads the parameter set after a chain of gates, each of which can stop it. An open
        /// editor must be closed with the user's consent. Blocking errors end the method. Invalid
        /// characters and warnings each need a dialog result of true. A final Yes is required
        /// before WindowUpload runs. Errors are checked before characters, so a set with both
        /// reports only the errors.
        /// </summary>
        public void Send()
        {
            // cont records whether the upload may still go ahead; each gate below can clear it.
            bool cont = true;

            if (this.ParametersOpen)
            {
                if (MessageBox.Show(PcConfig.Instance.GetString("warning_parameters_open"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // Close is the standard window close. Once the window closes,
                    // MWindowParameters_Closed clears the field.
                    this.mWindowParameters.Close();
                }
                else
                {
                    cont = false;
                }
            }

            if (cont) // Show errors
            {
                // Both lists are computed before either is shown, so the character check runs even
                // when errors exist.
                List<SendMessage> errors = PcConfig.Instance.Parameters.ValidToSend();
                List<SendMessage> invalidChars = PcConfig.Instance.Parameters.ValidCharacters();

                if (errors.Count > 0)
                {
                    // The upload stops after this dialog whatever it returns.
                    WindowSendMessages window = new WindowSendMessages(errors, this.LoadComponent, true, PcConfig.Instance.GetString("parameters_send_error")) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    window.ShowDialog();
                    return;
                }
                else if (invalidChars.Count > 0)
                {
                    // This dialog also receives Parameters.ReplaceInvalidChars. A cancelled or
                    // closed dialog yields false or null, and only true keeps cont set.
                    bool? result = (new WindowSendMessages(invalidChars, this.LoadComponent, true, PcConfig.Instance.GetString("parameters_send_error"), PcConfig.Instance.Parameters.ReplaceInvalidChars) { WindowStartupLocation = WindowStartupLocation.CenterOwner }).ShowDialog();

                    if (!(result == true))
                    {
                        cont = false;
                    }
                }

                if (cont)
                {
                    // Warnings are checked only after errors and characters pass. Unlike the two
                    // error dialogs, which pass true and the parameters_send_error text, this
                    // dialog is built with false and an empty string.
                    List<SendMessage> warnings = PcConfig.Instance.Parameters.ValidToSendWarnings();

                    if (warnings.Count > 0)
                    {
                        bool? result = (new WindowSendMessages(warnings, this.LoadComponent, false, string.Empty) { WindowStartupLocation = WindowStartupLocation.CenterOwner }).ShowDialog();

                        if (!(result == true))
                        {
                            cont = false;
                        }
                    }

                    // Short-circuit: the final Yes/No box appears only if no earlier gate cleared
                    // cont.
                    if (cont && MessageBox.Show(PcConfig.Instance.GetString("parameters_upload_warning"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        WindowUpload window = new WindowUpload() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                        window.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Downloads the parameter set after one Yes/No confirmation. When the editor is open, the
        /// warning gains an extra first line, because a Yes closes the editor with CloseForced
        /// before WindowDownload runs. Drift_Clicked, MonthOfManufacture_Clicked and
        /// TestControl_Clicked also call this when their first CheckParametersDownload reports
        /// send.
        /// </summary>
        public void Receive()
        {
            StringBuilder message = new StringBuilder();

            if (this.ParametersOpen)
            {
                message.AppendLine(PcConfig.Instance.GetString("parameters_download_window_open_warning"));
            }

            message.AppendLine(PcConfig.Instance.GetString("parameters_download_warning"));

            if (MessageBox.Show(message.ToString(), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                // Closing the editor first means it is gone before WindowDownload starts.
                if (this.ParametersOpen)
                {
                    this.mWindowParameters.CloseForced();
                }

                WindowDownload window = new WindowDownload() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Saves to the current ParameterFile path. When that path is null or empty, it falls back
        /// to SaveAs so the user picks a file.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(PcConfig.Instance.ParameterFile))
            {
                this.SaveAs();
            }
            else
            {
                PcConfig.Instance.SaveParameters(PcConfig.Instance.ParameterFile, false);
            }
        }

        /// <summary>
        /// Asks for a target path limited to the .lip extension and saves there. The second
        /// SaveParameters argument is true here and false in Save. Any exception from the dialog or
        /// the save is shown in an error box instead of reaching the click handler.
        /// </summary>
        public void SaveAs()
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                // Example: if extension_name were the text Project, the filter would read "Project
                // (*.lip)|*.lip", with {1} used twice.
                saveFileDialog.Filter = string.Format("{0} (*.{1})|*.{1}", PcConfig.Instance.GetString("extension_name"), "lip");

                bool? result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    PcConfig.Instance.SaveParameters(saveFileDialog.FileName, true);
                }
            }
            catch (Exception i)
            {
                MessageBox.Show(i.Message, PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #region CentralConnected

        /// <summary>
        /// change connection state
        /// </summary>
        private void CentralConnected(object sender, bool i)
        {
            // Only the buttons that talk to the central follow the connection flag. The file,
            // parameter, documentation, fire-scenario and Chiron buttons are not touched here.
            this.ucSend.IsEnabled = i;
            this.ucReceive.IsEnabled = i;
            this.ucSilence.IsEnabled = i;
            this.ucReset.IsEnabled = i;
            this.ucLanguage.IsEnabled = i;
            this.ucDateTime.IsEnabled = i;
            this.ucTechnicianMode.IsEnabled = i;
            this.ucFactorySettings.IsEnabled = i;

            this.ucAnalogValues.IsEnabled = i;
            this.ucDrift.IsEnabled = i;
            this.ucMonthOfManufacture.IsEnabled = i;
            this.ucDetectorTest.IsEnabled = i;
            this.ucPeripheral.IsEnabled = i;
            this.ucLogbook.IsEnabled = i;
            this.ucTestcontrol.IsEnabled = i;
        }

        #endregion

        private void TimeoutCallBack(List<byte> data)
        {

        }

        #region NewProject_Clicked

        /// <summary>
        /// Opens the project wizard modally and returns once it closes.
        /// </summary>
        private void NewProject_Clicked(object sender, EventArgs e)
        {
            WindowWizard window = new WindowWizard() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region OpenFile_Clicked

        /// <summary>
        /// Loads a parameter file after the user accepts the parameters_warning prompt. The file is
        /// first tried in the older XML format, which ConvertOldParameters turns into a new
        /// ParameterSA. Only if that read fails is it tried in the current ParameterSA format. Each
        /// success hands the result and the path to SetParameters and shows its own info text. A
        /// file readable in neither format gets error_open_file.
        /// </summary>
        private void OpenFile_Clicked(object sender, EventArgs e)
        {
            bool cont = false;

            MessageBoxResult result = MessageBox.Show(PcConfig.Instance.GetString("parameters_warning"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result == MessageBoxResult.Yes)
            {
                cont = true;
            }

            if (cont)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                openFileDialog.Filter = string.Format("{0} (*.{1})|*.{1}", PcConfig.Instance.GetString("extension_name"), "lip");

                bool? result2 = openFileDialog.ShowDialog();

                if (result2 == true)
                {
                    // Order matters: a file the old-format reader accepts is converted, and the
                    // current-format reader is never tried on it.
                    if (FileUtilities.GetXMLObjectFromFile<PC_Config.Parameters>(openFileDialog.FileName, out PC_Config.Parameters parametersOld))
                    {
                        ParameterSA parameters = new ParameterSA();
                        parameters.ConvertOldParameters(parametersOld);
                        PcConfig.Instance.SetParameters(parameters, openFileDialog.FileName, false);
                        MessageBox.Show(PcConfig.Instance.GetString("parameters_opened_succesfully_old"), PcConfig.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (FileUtilities.GetObjectFromFile(openFileDialog.FileName, out ParameterSA parameters))
                    {
                        PcConfig.Instance.SetParameters(parameters, openFileDialog.FileName, false);
                        MessageBox.Show(PcConfig.Instance.GetString("parameters_opened_succesfully"), PcConfig.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show(PcConfig.Instance.GetString("error_open_file"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        #endregion

        #region Save_Clicked

        private void Save_Clicked(object sender, EventArgs e)
        {
            this.Save();
        }

        #endregion

        #region SaveAs_Clicked

        private void SaveAs_Clicked(object sender, EventArgs e)
        {
            this.SaveAs();
        }

        #endregion

        #region ImportCsv_Clicked

        /// <summary>
        /// Reads a semicolon-separated UTF-8 CSV into a CsvData, validates it, and on success
        /// merges its names into the current parameters. Each row's first field is its kind: C, P,
        /// DP, R, D, G or Z. Any other first field, such as the Id header rows written by
        /// ExportCsv, is skipped, as are empty lines. The whole method sits in one try, so a short
        /// row, a parse failure or a merge exception is traced and reported as error_csv.
        /// </summary>
        private void ImportCsv_Clicked(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                openFileDialog.Filter = string.Format("CSV (*.{0})|*.{0}", "csv");

                bool? result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    CsvData data = new CsvData();

                    using (StreamReader sr = new StreamReader(openFileDialog.FileName, Encoding.UTF8))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (!string.IsNullOrEmpty(line))
                            {
                                // Example: "D;2;15;Kitchen;3" gives values[1] zone 2, values[2]
                                // address 15, values[3] the name and values[4] group 3. This is
                                // the same layout ExportCsv writes.
                                string[] values = line.Split(';');
                                switch (values[0])
                                {
                                    case "C":
                                        // C and P rows overwrite, so the last such row wins. The
                                        // keyed kinds below keep only the first row for a given
                                        // number.
                                        data.CentralName = values[1];
                                        continue;

                                    case "P":
                                        data.ProjectName = values[1];
                                        continue;

                                    case "DP":
                                        {
                                            // A row whose number does not parse is dropped
                                            // silently rather than failing the import.
                                            if (int.TryParse(values[1], out int level))
                                            {
                                                if (!data.Levels.Exists(lvl => lvl.Number == level))
                                                {
                                                    data.Levels.Add(new CsvNumberName(level, values[2]));
                                                }
                                            }

                                            continue;
                                        }

                                    case "R":
                                        if (int.TryParse(values[1], out int relay))
                                        {
                                            if (!data.Relays.Exists(r => r.Relay == relay))
                                            {
                                                data.Relays.Add(new CsvRelay(relay, values[2]));
                                            }
                                        }

                                        continue;

                                    case "D":
                                        if (int.TryParse(values[1], out int detectorZone))
                                        {
                                            if (int.TryParse(values[2], out int detectorAddress))
                                            {
                                                if (int.TryParse(values[4], out int group))
                                                {
                                                    // Detectors are keyed by zone and address together,
                                                    // so address 15 may appear once in each zone.
                                                    if (!data.Detectors.Exists(d => d.Zone == detectorZone && d.Detector == detectorAddress))
                                                    {
                                                        data.Detectors.Add(new CsvDetector(detectorZone, detectorAddress, values[3], group));
                                                    }
                                                }
                                            }
                                        }

                                       continue;

                                    case "G":
                                        if (int.TryParse(values[1], out int groupNr))
                                        {
                                            if (!data.Groups.Exists(g => g.Number == groupNr))
                                            {
                                                data.Groups.Add(new CsvNumberName(groupNr, values[2]));
                                            }
                                        }

                                       continue;

                                    case "Z":
                                        if (int.TryParse(values[1], out int zone))
                                        {
                                            if (!data.Zones.Exists(z => z.Number == zone))
                                            {
                                                data.Zones.Add(new CsvNumberName(zone, values[2]));
                                            }
                                        }

                                        break;
                                }
                            }
                        }
                    }

                    // Validation runs on the whole collected file before anything is applied, so a
                    // file with any error leaves the parameters untouched.
                    List<CsvErrorWarning> validResult = data.CheckValid();

                    int errors = validResult.Count(err => err.Error);

                    if (errors == 0)
                    {
                        bool cont = true;
                        int warnings = validResult.Count(err => !err.Error);

                        if (warnings > 0)
                        {
                            // Only the first ten warnings are listed. With 14, RemoveRange(10, 4)
                            // leaves ten, then "..." and the warning_csv_load prompt are appended.
                            List<string> lst = validResult.FindAll(err => !err.Error).Select(f => f.Value).ToList();

                            if (lst.Count > 10)
                            {
                                lst.RemoveRange(10, lst.Count - 10);
                                lst.Add("...");
                            }

                            lst.Add(PcConfig.Instance.GetString("warning_csv_load"));

                            if (MessageBox.Show(string.Join(Environment.NewLine, lst), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                            {
                                cont = false;
                            }
                        }

                        if (cont)
                        {
                            // createdRelays and the starting createdGroups count rows read, not
                            // changes made. The other counters grow only as items are renamed or
                            // added below.
                            int createdRelays = data.Relays.Count;
                            int createdLevels = 0;
                            int createdGroups = data.Groups.Count;
                            int createdZones = 0;
                            int createdDetectors = 0;

                            if (data.CentralName != null)
                            {
                                // Central and project names are cut to 20 characters, as are
                                // level, group and zone names. Detector names allow 28, and relay
                                // names are stored uncut.
                                PcConfig.Instance.Parameters.CentralName = GeneralUtilities.Truncate(data.CentralName, 20);
                            }

                            if (data.ProjectName != null)
                            {
                                PcConfig.Instance.Parameters.ProjectName = GeneralUtilities.Truncate(data.ProjectName, 20);
                            }

                            foreach (CsvRelay relay in data.Relays)
                            {
                                // Relay names live in the documentation module values at zone 0,
                                // address 1, keyed by ModulePointer equal to the relay number. An
                                // existing entry is renamed; otherwise SetModuleValue creates one.
                                // ExportCsv reads the same entries back.
                                ModuleValue mv = PcConfig.Instance.Parameters.Docu.ModuleValues.FirstOrDefault(mv => mv.Zone == 0 && mv.Address == 1 && mv.ModulePointer == relay.Relay);
                                if (mv != null)
                                {
                                    mv.Name = relay.Name;
                                }
                                else
                                {
                                    PcConfig.Instance.Parameters.Docu.SetModuleValue(0, 1, relay.Relay, relay.Name, false);
                                }
                            }

                            foreach (CsvNumberName level in data.Levels)
                            {
                                // An existing level marked Reserved keeps its name and is not
                                // counted. An unknown number is added, and the list is re-sorted
                                // by number after each insert so it stays ordered.
                                Level l = PcConfig.Instance.Parameters.Levels.FirstOrDefault(lvl => lvl.Number == level.Number);

                                if (l != null)
                                {
                                    if (!l.Reserved)
                                    {
                                        l.Name = GeneralUtilities.Truncate(level.Name, 20);
                                        createdLevels++;
                                    }
                                }
                                else
                                {
                                    PcConfig.Instance.Parameters.Levels.Add(new Level(level.Number) { Name = GeneralUtilities.Truncate(level.Name, 20) });
                                    PcConfig.Instance.Parameters.Levels.Sort((x, y) => x.Number.CompareTo(y.Number));
                                    createdLevels++;
                                }
                            }

                            foreach (CsvNumberName group in data.Groups)
                            {
                                // Groups are renamed or added like levels, but with no reserved
                                // check and no counter change, since createdGroups already counted
                                // every G row.
                                Group g = PcConfig.Instance.Parameters.Groups.FirstOrDefault(gr => gr.Number == group.Number);

                                if (g != null)
                                {
                                    g.Name = GeneralUtilities.Truncate(group.Name, 20);
                                }
                                else
                                {
                                    PcConfig.Instance.Parameters.Groups.Add(new Group(group.Number) { Name = GeneralUtilities.Truncate(group.Name, 20) });
                                    PcConfig.Instance.Parameters.Groups.Sort((x, y) => x.Number.CompareTo(y.Number));
                                }
                            }

                            foreach (CsvNumberName zone in data.Zones)
                            {
                                // Zones are only renamed. A Z row for a number not already in
                                // Parameters.Zones is ignored.
                                Zone z = PcConfig.Instance.Parameters.Zones.FirstOrDefault(z => z.Number == zone.Number);

                                if (z != null)
                                {
                                    z.Name = GeneralUtilities.Truncate(zone.Name, 20);
                                    createdZones++;
                                }
                            }

                            // changeLst gathers existing detectors with their CSV group so
                            // ChangeGroup can apply every group change in one call after the loop.
                            // addLst holds new detectors in two buckets, filled as addLst[Zone -
                            // 1], so zone 2 lands in addLst[1].
                            List<Tuple<Detector, int>> changeLst = new List<Tuple<Detector, int>>();
                            List<List<Detector>> addLst = new List<List<Detector>>();
                            addLst.Add(new List<Detector>());
                            addLst.Add(new List<Detector>());

                            foreach (CsvDetector detector in data.Detectors)
                            {
                                Zone zone = PcConfig.Instance.Parameters.Zones.FirstOrDefault(z => z.Number == detector.Zone);

                                // A detector row whose zone does not exist in the parameters is
                                // skipped entirely, group included.
                                if (zone != null)
                                {
                                    // The row's group is passed to AddGroups before the detector
                                    // is placed, and a true return counts as a created group.
                                    if (PcConfig.Instance.Parameters.AddGroups(new List<int> { detector.Group }))
                                    {
                                        createdGroups++;
                                    }

                                    Detector d = zone.Detectors.FirstOrDefault(d => d.Address == detector.Detector);

                                    if (d != null)
                                    {
                                        // The existing detector's name changes at once, but its
                                        // group changes only later through ChangeGroup.
                                        d.Name = GeneralUtilities.Truncate(detector.Name, 28);
                                        changeLst.Add(Tuple.Create(d, detector.Group));
                                        createdDetectors++;
                                    }
                                    else
                                    {
                                        addLst[detector.Zone - 1].Add(new Detector(detector.Detector, detector.Zone) { Name = GeneralUtilities.Truncate(detector.Name, 28), Group = detector.Group });
                                    }
                                }
                            }

                            PcConfig.Instance.Parameters.ChangeGroup(changeLst, false);

                            // New detectors are added one per call so each success can be counted.
                            // The zone number passed is the bucket index plus one.
                            for (int i = 0; i < addLst.Count; i++)
                            {
                                foreach (Detector detector in addLst[i])
                                {
                                    if (PcConfig.Instance.Parameters.AddDetectors(i + 1, new List<Detector> { detector }, false, false))
                                    {
                                        createdDetectors++;
                                    }
                                }
                            }

                            // Marks the set as changed, then passes the same object to
                            // SetParametersConfigure. This is reached only when the import was
                            // applied.
                            PcConfig.Instance.Parameters.Dirty = true;
                            PcConfig.Instance.SetParametersConfigure(PcConfig.Instance.Parameters);

                            // The five placeholders are filled in order: relays, levels, groups,
                            // zones, detectors.
                            MessageBox.Show(string.Format(PcConfig.Instance.GetString("csv_succeeded_v_w_x_y_z"), createdRelays, createdLevels, createdGroups, createdZones, createdDetectors), PcConfig.Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        // Errors block the import. Up to ten are shown, and the
                        // error_csv_not_loaded header is inserted at index 0 so it sits above the
                        // list.
                        List<string> lst = validResult.FindAll(err => err.Error).Select(f => f.Value).ToList();

                        if (lst.Count > 10)
                        {
                            lst.RemoveRange(10, lst.Count - 10);
                            lst.Add("...");
                        }

                        lst.Insert(0, PcConfig.Instance.GetString("error_csv_not_loaded"));

                        MessageBox.Show(string.Join(Environment.NewLine, lst), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception i)
            {
                // The exception text goes only to the trace output; the user sees the generic
                // error_csv message.
                Trace.Write(i.Message);
                MessageBox.Show(PcConfig.Instance.GetString("error_csv"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region ExportCsv_Clicked

        /// <summary>
        /// Writes the current parameters to a UTF-8 CSV in the layout ImportCsv reads. Each section
        /// starts with an Id header row of localized column names, which the importer skips, then
        /// one row per item and a blank line. Sections come in the order C, P, DP, R, D, G, Z, and
        /// each section after P is written only when it has content. Failures are shown with the
        /// exception text.
        /// </summary>
        private void ExportCsv_Clicked(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".csv";
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = "CSV (.csv)|*.csv";

                bool? result = saveFileDialog.ShowDialog();

                if (result == true)
                {
                    // The writer wraps the stream from saveFileDialog.OpenFile, which creates the
                    // chosen file or truncates it. The using block disposes the writer and its
                    // stream when done.
                    using (StreamWriter sw = new StreamWriter(saveFileDialog.OpenFile(), Encoding.UTF8))
                    {
                        // Header example: with ';' as {0}, this yields Id, the central_name text,
                        // an empty field and then the name_info text, all separated by semicolons.
                        sw.WriteLine(string.Format("Id{0}{1}{0}{0}{2}", ';', PcConfig.Instance.GetString("central_name"), PcConfig.Instance.GetString("name_info")));
                        sw.WriteLine(string.Format("{1}{0}{2}", ';', "C", PcConfig.Instance.Parameters.CentralName));
                        sw.WriteLine("");
                        sw.WriteLine(string.Format("Id{0}{1}{0}{0}{2}", ';', PcConfig.Instance.GetString("project_name"), PcConfig.Instance.GetString("name_info")));
                        sw.WriteLine(string.Format("{1}{0}{2}", ';', "P", PcConfig.Instance.Parameters.ProjectName));
                        sw.WriteLine("");

                        if (PcConfig.Instance.Parameters.Levels.Count > 0)
                        {
                            sw.WriteLine(string.Format("Id{0}{1}{0}{2}{0}{0}{3}", ';', PcConfig.Instance.GetString("level"), PcConfig.Instance.GetString("name"), PcConfig.Instance.GetString("name_info")));
                            foreach (Level level in PcConfig.Instance.Parameters.Levels)
                            {
                                sw.WriteLine(string.Format("{1}{0}{2}{0}{3}", ';', "DP", level.Number, level.Name));
                            }

                            sw.WriteLine("");
                        }

                        // Only relay entries with a non-empty name are exported, taken from the
                        // same zone 0, address 1 location that ImportCsv writes relay names to.
                        if (PcConfig.Instance.Parameters.Docu.ModuleValues.Exists(mv => mv.Zone == 0 && mv.Address == 1 && !string.IsNullOrEmpty(mv.Name)))
                        {
                            sw.WriteLine(string.Format("Id{0}{1}{0}{2}{0}{0}{3}", ';', PcConfig.Instance.GetString("relay"), PcConfig.Instance.GetString("name"), PcConfig.Instance.GetString("relay_name_info")));
                            foreach (ModuleValue mv in PcConfig.Instance.Parameters.Docu.ModuleValues.FindAll(mv => mv.Zone == 0 && mv.Address == 1 && !string.IsNullOrEmpty(mv.Name)))
                            {
                                sw.WriteLine(string.Format("{1}{0}{2}{0}{3}", ';', "R", mv.ModulePointer, mv.Name));
                            }

                            sw.WriteLine("");
                        }

                        if (PcConfig.Instance.Parameters.Zones.Exists(z => z.Detectors.Count > 0))
                        {
                            sw.WriteLine(string.Format("Id{0}{1}{0}{2}{0}{3}{0}{4}{0}{0}{5}", ';', PcConfig.Instance.GetString("zone"), PcConfig.Instance.GetString("detector"), PcConfig.Instance.GetString("name"), PcConfig.Instance.GetString("group"), PcConfig.Instance.GetString("detector_name_info")));
                            foreach (Zone zone in PcConfig.Instance.Parameters.Zones)
                            {
                                foreach (Detector detector in zone.Detectors)
                                {
                                    // The placeholder order puts {2}, "D", first and {1}, the
                                    // zone, second, giving "D;zone;address;name;group".
                                    sw.WriteLine(string.Format("{2}{0}{1}{0}{3}{0}{4}{0}{5}", ';', zone.Number, "D", detector.Address, detector.Name, detector.Group));
                                }
                            }

                            sw.WriteLine("");
                        }

                        if (PcConfig.Instance.Parameters.Groups.Count > 0)
                        {
                            sw.WriteLine(string.Format("Id{0}{1}{0}{2}{0}{0}{3}", ';', PcConfig.Instance.GetString("group"), PcConfig.Instance.GetString("name"), PcConfig.Instance.GetString("name_info")));
                            foreach (Group group in PcConfig.Instance.Parameters.Groups)
                            {
                                sw.WriteLine(string.Format("{1}{0}{2}{0}{3}", ';', "G", group.Number, group.Name));
                            }

                            sw.WriteLine("");
                        }

                        // Zones are listed even when unnamed. Since ImportCsv only renames
                        // existing zones, these Z rows map back onto the same zones.
                        if (PcConfig.Instance.Parameters.Zones.Count > 0)
                        {
                            sw.WriteLine(string.Format("Id{0}{1}{0}{2}{0}{0}{3}", ';', PcConfig.Instance.GetString("zone"), PcConfig.Instance.GetString("name"), PcConfig.Instance.GetString("name_info")));
                            foreach (Zone zone in PcConfig.Instance.Parameters.Zones)
                            {
                                sw.WriteLine(string.Format("{1}{0}{2}{0}{3}", ';', "Z", zone.Number, zone.Name));
                            }

                            sw.WriteLine("");
                        }

                        sw.Close();
                    }
                }
            }
            catch (Exception i)
            {
                MessageBox.Show(i.Message, PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        private void ParameterDocu_Clicked(object sender, EventArgs e)
        {
            // Opens the documentation view modally on the current parameter set.
            WindowParameterDocu window = new WindowParameterDocu(PcConfig.Instance.Parameters) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #region Send_Clicked

        private void Send_Clicked(object sender, EventArgs e)
        {
            this.Send();
        }

        #endregion

        #region Receive_Clicked

        private void Receive_Clicked(object sender, EventArgs e)
        {
            this.Receive();
        }

        #endregion

        #region Silence_Clicked

        private void Silence_Clicked(object sender, EventArgs e)
        {
            // Sends the silence command over the shared serial link. The success box comes from
            // Serial_PacketReceived, not from this handler.
            PcConfig.Instance.Serial.Send(PcConfigSA.Silence(0), this.TimeoutCallBack);
        }

        #endregion

        #region Reset_Clicked

        private void Reset_Clicked(object sender, EventArgs e)
        {
            // Sends the reset command; as with silence, confirmation arrives through
            // Serial_PacketReceived.
            PcConfig.Instance.Serial.Send(PcConfigSA.Reset(0), this.TimeoutCallBack);
        }

        #endregion

        #region Language_Clicked

        private void Language_Clicked(object sender, EventArgs e)
        {
            // Opens the central language dialog modally. Its success message comes from
            // Serial_PacketReceived when code 87 is reported.
            WindowSetLanguage window = new WindowSetLanguage() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region DateTime_Clicked

        private void DateTime_Clicked(object sender, EventArgs e)
        {
            WindowDateTime window = new WindowDateTime() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region Technician_Clicked

        private void Technician_Clicked(object sender, EventArgs e)
        {
            WindowTechnician window = new WindowTechnician() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        private void FactorySettings_Clicked(object sender, EventArgs e)
        {
            // The factory-settings command goes out only after an explicit Yes; No or closing the
            // box sends nothing.
            if (MessageBox.Show(PcConfig.Instance.GetString("warning_factory_settings"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                PcConfig.Instance.Serial.Send(PcConfigSA.SetFactorySettings(0, 0), this.TimeoutCallBack);
            }
        }

        #region AnalogValues_Clicked

        private void AnalogValues_Clicked(object sender, EventArgs e)
        {
            WindowAnalogValues window = new WindowAnalogValues() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region Drift_Clicked

        /// <summary>
        /// Opens the drift window only behind a download check. The first
        /// CheckParametersDownload(false) returns a (receive, send) pair. If receive is set, the
        /// method goes on directly; if send is set, it first runs Receive, which asks the user.
        /// Either way, a second check with true must report Item1 before the window opens, so the
        /// result of Receive is checked again rather than assumed. If neither flag is set, nothing
        /// happens.
        /// </summary>
        private void Drift_Clicked(object sender, EventArgs e)
        {
            bool result = false;

            var (receive, send) = PcConfig.Instance.CheckParametersDownload(false);

            if (receive)
            {
                result = true;
            }
            else if (send)
            {
                this.Receive();
                result = true;
            }

            if (result && PcConfig.Instance.CheckParametersDownload(true).Item1)
            {
                WindowDrift window = new WindowDrift() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                window.ShowDialog();
            }
        }

        #endregion

        #region MonthOfManufacture_Clicked

        /// <summary>
        /// Uses the same download check as Drift_Clicked, leading to the month-of-manufacture
        /// window.
        /// </summary>
        private void MonthOfManufacture_Clicked(object sender, EventArgs e)
        {
            bool result = false;

            var (receive, send) = PcConfig.Instance.CheckParametersDownload(false);

            if (receive)
            {
                result = true;
            }
            else if (send)
            {
                this.Receive();
                result = true;
            }

            if (result && PcConfig.Instance.CheckParametersDownload(true).Item1)
            {
                WindowMonthOfManufacture window = new WindowMonthOfManufacture() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                window.ShowDialog();
            }
        }

        #endregion

        #region Logbook_Clicked

        private void Logbook_Clicked(object sender, EventArgs e)
        {
            // Opens the logbook window modally; the button is enabled only while connected.
            WindowLogbook window = new WindowLogbook() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region DetectorTest_Clicked

        /// <summary>
        /// The detector test needs any technician mode other than Out. In Out mode the user may
        /// agree to a switch: a set-Local command is sent, followed by AskTechnicianMode to read
        /// the mode back. The test window is not opened on that click.
        /// </summary>
        private void DetectorTest_Clicked(object sender, EventArgs e)
        {
            if (PcConfig.Instance.TechnicianMode == TechnicianModeSA.Out)
            {
                if (MessageBox.Show(PcConfig.Instance.GetString("error_technician_mode_required_detectortest"), PcConfig.Instance.GetString("error"), MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    PcConfig.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(TechnicianModeSA.Local, 0));
                    PcConfig.Instance.Serial.Send(PcConfigSA.AskTechnicianMode(0));
                }
            }
            else
            {
                WindowDetectortest window = new WindowDetectortest(this) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                window.ShowDialog();
            }
        }

        #endregion

        #region Peripheral_Clicked

        private void Peripheral_Clicked(object sender, EventArgs e)
        {
            WindowPeriphery window = new WindowPeriphery() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region TestControl_Clicked

        /// <summary>
        /// Test control is stricter than the detector test: it requires exactly Local, so Sprinkler
        /// mode also brings up the switch prompt. Once in Local, the same download check as
        /// Drift_Clicked guards the window.
        /// </summary>
        private void TestControl_Clicked(object sender, EventArgs e)
        {
            if (PcConfig.Instance.TechnicianMode != TechnicianModeSA.Local)
            {
                if (MessageBox.Show(PcConfig.Instance.GetString("error_technician_mode_required_test_control"), PcConfig.Instance.GetString("error"), MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    PcConfig.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(TechnicianModeSA.Local, 0));
                    PcConfig.Instance.Serial.Send(PcConfigSA.AskTechnicianMode(0));
                }
            }
            else
            {
                bool result = false;

                var (receive, send) = PcConfig.Instance.CheckParametersDownload(false);

                if (receive)
                {
                    result = true;
                }
                else if (send)
                {
                    this.Receive();
                    result = true;
                }

                if (result && PcConfig.Instance.CheckParametersDownload(true).Item1)
                {
                    WindowTestControl window = new WindowTestControl() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    window.ShowDialog();
                }
            }
        }

        #endregion

        #region FireScenario_Clicked

        private void FireScenario_Clicked(object sender, EventArgs e)
        {
            // The fire-scenario window receives this control as a constructor argument, as the
            // detector test window does.
            WindowFireScenario window = new WindowFireScenario(this) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        #region Parameters_Clicked

        /// <summary>
        /// Opens the parameter editor non-modally, or does nothing if one is already open. A button
        /// click passes a non-tuple sender, so the editor starts on ParameterType.General with no
        /// item. LoadComponent passes a Tuple whose Item1 is cast to ParameterType and whose Item2
        /// is handed on as param.
        /// </summary>
        private void Parameters_Clicked(object sender, EventArgs e)
        {
            if (this.mWindowParameters == null)
            {
                ParameterType onFocus = ParameterType.General;
                object param = null;

                if (sender is Tuple<object, object>)
                {
                    Tuple<object, object> value = sender as Tuple<object, object>;

                    onFocus = (ParameterType)value.Item1;
                    param = value.Item2;
                }

                this.mWindowParameters = new WindowConfigureParameters(PcConfig.Instance.Parameters, onFocus, param);
                this.mWindowParameters.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // This Closed handler is the only place the field is cleared, which lets a later
                // click open a new editor.
                this.mWindowParameters.Closed += new EventHandler(this.MWindowParameters_Closed);
                this.mWindowParameters.Focusable = true;
                // Show rather than ShowDialog keeps the home page usable while editing; Activate
                // brings the new window to the front.
                this.mWindowParameters.Show();
                this.mWindowParameters.Activate();
            }
        }

        /// <summary>
        /// Forgets the editor so ParametersOpen turns false and Parameters_Clicked may open
        /// another.
        /// </summary>
        private void MWindowParameters_Closed(object sender, EventArgs e)
        {
            this.mWindowParameters = null;
        }

        #endregion

        #region Dossier_Clicked

        private void Dossier_Clicked(object sender, EventArgs e)
        {
            WindowDocu window = new WindowDocu() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion

        private void Chiron_Clicked(object sender, EventArgs e)
        {
            // Opens the Chiron main window modally; its button is not tied to the connection flag.
            WindowChironMain window = new WindowChironMain() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
        }

        #endregion
    }
    #endregion
}
