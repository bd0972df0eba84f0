/*
 * Holds the application-wide state of the configuration tool as one shared instance. That state
 * covers the loaded parameter set and its download snapshot, connection and technician status,
 * license rights, the detector catalogue, and user values kept in Settings.Default. Initialise
 * builds everything in a fixed order: it reads or asks for the language, creates the resource
 * managers, creates the serial link with CheckPacket as its reply check, fills the catalogues and
 * reads the license last. CheckLicenseGui then decides ApplicationEnabled from that license.
 * Setters for connection, file and technician mode raise their events only on a real change, and
 * the parameter methods raise DirtyChanged so views can follow unsaved edits.
 */
using MisaVia;
using MisaVia.Delegates;
using MisaVia.Detector;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Gui.Windows;
using MD2400SA.Properties;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace MD2400SA
{
    /// <summary>
    /// Derives from Singleton&lt;PcConfig&gt;, so the rest of the program reaches this state
    /// through Instance; the methods below also read Instance for some values.
    /// </summary>
    public class PcConfig : Singleton<PcConfig>
    {
        #region CONSTANTS

        /// <summary>
        /// Keys into Settings.Default; each one must exist in the settings definition, because the
        /// getters cast the stored object straight to int or DateTime.
        /// </summary>
        private const string SETTINGS_STRING_LANGUAGE = "language";
        private const string SETTINGS_STRING_SCALING = "scaling";
        private const string SETTINGS_STRING_LAST_USED = "last_used";
        private const string SETTINGS_STRING_LAST_USED_EXTRA_LICENSE = "last_used_extra_license";
        private const string SETTINGS_STRING_LICENSE_DATE = "license_date";

        #endregion


        #region MEMBER

        /// <summary>
        /// Backing fields for the properties whose setters raise events; Initialise writes these
        /// fields directly, so no event fires during startup.
        /// </summary>
        private bool mConnected;
        private TechnicianModeSA mTechnician;
        private string mParameterFile;

        /// <summary>
        /// The first manager serves interface text through GetString; the second serves log entry
        /// text through GetStringLog. Both are created in Initialise.
        /// </summary>
        private ResourceManager mResourceManager;
        private ResourceManager mResourceManagerLog;

        /// <summary>
        /// Reference lists filled in InitData with their own instances, separate from Detectors;
        /// CheckEN54 and CheckReach search them by code values.
        /// </summary>
        private List<DetectorType> mDetectorsEN54;
        private List<DetectorType> mDetectorsReach;

        #endregion


        #region EVENTS

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers never meets a
        /// null delegate.
        /// </summary>
        public event VoidGeneric<bool> CentralConnected = (b, c) => { };
        public event VoidGeneric<bool> DirtyChanged = (b, c) => { };
        public event VoidGeneric<TechnicianModeSA> TechnicianChanged = (b, c) => { };
        public event VoidGeneric<string> FileChanged = (b, c) => { };
        public event VoidGeneric LanguageChanged = b => { };

        #endregion


        #region PROPERTIES

        public bool Admin { get; private set; }

        /// <summary>
        /// Raises CentralConnected only when the value changes, so setting true twice in a row
        /// notifies listeners once.
        /// </summary>
        public bool Connected
        {
            get => mConnected;
            set
            {
                if (mConnected != value)
                {
                    mConnected = value;
                    CentralConnected(this, mConnected);
                }
            }
        }

        public bool Developer { get; private set; }
        public bool Production { get; private set; }

        public bool HeartBeat { get; set; }
        /// <summary>
        /// True as soon as either a download snapshot exists or a file name is set; for example, a
        /// set loaded from a file with download false still counts as loaded through ParameterFile.
        /// </summary>
        public bool ParametersLoaded
        {
            get
            {
                bool returnValue = false;
                if (ParametersDownload != null) returnValue = true;
                if (!string.IsNullOrEmpty(ParameterFile)) returnValue = true;
                return returnValue;
            }
        }

        /// <summary>
        /// Written only by CheckLicenseGui, so it stays false until that method has run.
        /// </summary>
        public bool ApplicationEnabled { get; private set; }

        public int ConnectedMainVersion { get; set; }
        public int ConnectedSubVersion { get; set; }

        /// <summary>
        /// Percentage read from and written to Settings.Default; a changed value is saved at once
        /// and pushed to the shared scale transform by ApplyScaling, while an unchanged value does
        /// nothing.
        /// </summary>
        public int Scaling
        {
            get => (int)Settings.Default[SETTINGS_STRING_SCALING];
            set
            {
                if ((int)Settings.Default[SETTINGS_STRING_SCALING] != value)
                {
                    Settings.Default[SETTINGS_STRING_SCALING] = value;
                    Settings.Default.Save();
                    ApplyScaling();
                }
            }
        }
        /// <summary>
        /// DateTime.MinValue has year 1, so this is true after CheckSettings stored MinValue for a
        /// missing entry.
        /// </summary>
        public bool LastUsedExtendedLicenseNotSet => LastUsedExtendedLicense.Year == 1;
        /// <summary>
        /// Turns the percentage into a factor: a Scaling of 125 gives 1.25.
        /// </summary>
        public double ScalingFactor => Scaling / 100.0;
        /// <summary>
        /// Joins the two version parts into a number with the invariant culture, so the separator
        /// is a dot whatever the current culture; main 2 and sub 5 give 2.5.
        /// </summary>
        public double ConnectedVersion => double.Parse(string.Format("{0}.{1}", ConnectedMainVersion, ConnectedSubVersion), CultureInfo.InvariantCulture);
        public ConfigLanguage Language { get; private set; }
        /// <summary>
        /// This and the next two date properties save Settings.Default on every set, even when the
        /// value is unchanged.
        /// </summary>
        public DateTime LicenseDate
        {
            get => (DateTime)Settings.Default[SETTINGS_STRING_LICENSE_DATE];
            set
            {
                Settings.Default[SETTINGS_STRING_LICENSE_DATE] = value;
                Settings.Default.Save();
            }
        }
        public DateTime LastUsed
        {
            get => (DateTime)Settings.Default[SETTINGS_STRING_LAST_USED];
            set
            {
                Settings.Default[SETTINGS_STRING_LAST_USED] = value;
                Settings.Default.Save();
            }
        }
        public DateTime LastUsedExtendedLicense
        {
            get => (DateTime)Settings.Default[SETTINGS_STRING_LAST_USED_EXTRA_LICENSE];
            set
            {
                Settings.Default[SETTINGS_STRING_LAST_USED_EXTRA_LICENSE] = value;
                Settings.Default.Save();
            }
        }

        public DebugListener Debuglistener { get; private set; }
        public LicenseData DataLicense { get; private set; }
        public ParameterSA Parameters { get; private set; }
        /// <summary>
        /// Snapshot taken by SetParameters when a set is loaded for download;
        /// CheckParametersDownload and ParametersLoaded test it for null.
        /// </summary>
        public ParameterSA ParametersDownload { get; private set; }
        public SerialProtocol Serial { get; private set; }

        /// <summary>
        /// Raises FileChanged only when the name differs; SetParameters and SaveParameters both go
        /// through this setter.
        /// </summary>
        public string ParameterFile
        {
            get => mParameterFile;
            set
            {
                if (mParameterFile != value)
                {
                    mParameterFile = value;
                    FileChanged(this, mParameterFile);
                }
            }
        }

        public TechnicianModeSA TechnicianMode
        {
            get => mTechnician;
            set
            {
                if (mTechnician != value)
                {
                    mTechnician = value;
                    TechnicianChanged(this, mTechnician);
                }
            }
        }

        /// <summary>
        /// These lists are created empty in Initialise and filled once by InitData.
        /// </summary>
        public List<BehaviourGui> Behaviour { get; private set; }
        public List<ConfigLanguage> ConfigLanguages { get; private set; }
        public List<ControlFlag> ControlFlags { get; private set; }
        public List<DetectorType> Detectors { get; private set; }

        #endregion


        #region CONSTRUCTOR/DESTRUCTOR

        /// <summary>
        /// Sets nothing; all fields, lists and the serial link are created in Initialise.
        /// </summary>
        public PcConfig() { }

        #endregion


        #region METHODS

        /// <summary>
        /// Reads DataLicense, so CheckLicense must already have run. A valid license enables the
        /// application and warns when 30 or fewer whole days remain; TimeSpan.Days truncates, so 30
        /// days and 20 hours counts as 30. Any other status stops the heartbeat, copies DriverCode
        /// to the clipboard and shows it in an error. An expired or CHEATING license is still
        /// enabled if LastUsedExtendedLicense is set and lies under 5 whole days back; for example,
        /// 3 days ago enables and 5 days ago does not.
        /// </summary>
        public void CheckLicenseGui()
        {
            bool enable = false;

            if (Instance.DataLicense.Status == LicenseData.LicenseStatus.OK)
            {
                int daysLeft = (DataLicense.UserDateTime - DateTime.Now).Days;

                if (DataLicense.Status == LicenseData.LicenseStatus.OK && daysLeft <= 30)
                {
                    MessageBox.Show(string.Format(Instance.GetString("warning_license_expire_x"), daysLeft), Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                enable = true;
            }
            else
            {
                HeartBeat = false;
                Clipboard.SetDataObject(DataLicense.DriverCode);
                MessageBox.Show(string.Format(Instance.GetString("error_license_x"), DataLicense.DriverCode), Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (DataLicense.Status == LicenseData.LicenseStatus.EXPIRED || DataLicense.Status == LicenseData.LicenseStatus.CHEATING)
                {
                    if (!LastUsedExtendedLicenseNotSet)
                    {
                        if ((DateTime.Now - LastUsedExtendedLicense).Days < 5)
                        {
                            enable = true;
                        }
                    }
                }
            }

            // In developer mode the shared DebugListener is added to Trace, so the Trace output
            // written elsewhere, such as in GetString, reaches it.
            if (Instance.Developer)
            {
                Trace.Listeners.Add(Instance.Debuglistener);
            }

            ApplicationEnabled = enable;
        }

        /// <summary>
        /// Only a successful write clears Dirty and raises DirtyChanged; saveName false writes a
        /// copy without changing ParameterFile. A failed write leaves Dirty and the file name
        /// untouched.
        /// </summary>
        public void SaveParameters(string fileName, bool saveName)
        {
            if (FileUtilities.SaveObjectToFile(fileName, Parameters))
            {
                if (saveName) ParameterFile = fileName;
                Parameters.Dirty = false;
                DirtyChanged(this, Parameters.Dirty);
                MessageBox.Show(string.Format(GetString("save_file_x"), fileName), Instance.GetString("info"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show(GetString("error_action"), GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Compares by reference, so passing the current ConfigLanguage object again does nothing.
        /// A new one is saved first, then both thread cultures are set, and only then is
        /// LanguageChanged raised, so handlers already see the new culture through GetString.
        /// </summary>
        public void SetLanguage(ConfigLanguage language)
        {
            if (!ReferenceEquals(Language, language))
            {
                Settings.Default[SETTINGS_STRING_LANGUAGE] = language.Name;
                Settings.Default.Save();

                Thread.CurrentThread.CurrentCulture = new CultureInfo(language.Culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language.Culture);
                Language = language;

                LanguageChanged(this);
            }
        }

        /// <summary>
        /// The set is first checked and its faults restored, then adopted as clean. With download
        /// true a clone is kept as ParametersDownload; CheckParametersDownload later compares
        /// against that snapshot. The event always reports false here, because Dirty was just
        /// cleared.
        /// </summary>
        public void SetParameters(ParameterSA parameter, string fileName, bool download)
        {
            parameter.CheckObjects(false);
            parameter.RestoreFaults();

            Parameters = parameter;
            Parameters.Dirty = false;
            Parameters.CheckFireScenario();
            ParametersDownload = download ? ObjectUtilities.CloneObject(parameter) : null;

            ParameterFile = fileName;

            DirtyChanged(this, parameter.Dirty);
        }

        /// <summary>
        /// Adopts the set without cleaning it; only a dirty set has its fire scenario checked and
        /// both LastSend and LastReceived cleared, and the event reports the set's own Dirty value.
        /// </summary>
        public void SetParametersConfigure(ParameterSA parameter)
        {
            Parameters = parameter;

            if (Parameters.Dirty)
            {
                Parameters.CheckFireScenario();
                Parameters.Docu.LastSend = null;
                Parameters.LastReceived = null;
            }

            DirtyChanged(this, parameter.Dirty);
        }

        /// <summary>
        /// Does nothing if the dialog is cancelled. The page is built portrait: its width is the
        /// shorter printable side and its height the longer, so a printer reporting 1056 by 816
        /// still gives 816 wide and 1056 tall. Each element of body becomes one page numbered from
        /// 1, and any exception is shown in a message box.
        /// </summary>
        public void PrintDocument(string title, List<UIElement> body)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();

                if (printDialog.ShowDialog() == true)
                {
                    double pageHeight = Math.Min(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    double pageWidth = Math.Max(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    Size pageSize = new Size(pageHeight, pageWidth);

                    FixedDocument document = new FixedDocument();
                    document.DocumentPaginator.PageSize = pageSize;

                    for (int i = 1; i <= body.Count; i++)
                    {
                        FixedPage page = new FixedPage();
                        page.Width = pageSize.Width;
                        page.Height = pageSize.Height;

                        UserControlPrintPage printPage = new UserControlPrintPage();
                        printPage.Width = pageSize.Width;
                        printPage.Height = pageSize.Height;
                        printPage.Title = title;
                        printPage.Number = i;
                        printPage.ContentHeight = Constants.PRINT_HEIGHT;
                        printPage.SetContent(body[i - 1]);

                        page.Children.Add(printPage);

                        PageContent pageContent = new PageContent();
                        ((IAddChild)pageContent).AddChild(page);
                        document.Pages.Add(pageContent);
                    }

                    printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
                    printDialog.PrintDocument(document.DocumentPaginator, title);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same flow as PrintDocument, but the page width is the longer printable side, the content
        /// height uses the landscape constant and the ticket is set to Landscape.
        /// </summary>
        public void PrintDocumentLandscape(string title, List<FrameworkElement> body)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();

                if (printDialog.ShowDialog() == true)
                {
                    double pageWidth = Math.Max(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    double pageHeight = Math.Min(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    Size pageSize = new Size(pageWidth, pageHeight);

                    FixedDocument document = new FixedDocument();
                    document.DocumentPaginator.PageSize = pageSize;

                    for (int i = 1; i <= body.Count; i++)
                    {
                        FixedPage page = new FixedPage();
                        page.Width = pageSize.Width;
                        page.Height = pageSize.Height;

                        UserControlPrintPage printPage = new UserControlPrintPage();
                        printPage.Width = pageSize.Width;
                        printPage.Height = pageSize.Height;
                        printPage.Title = title;
                        printPage.Number = i;
                        printPage.ContentHeight = Constants.PRINT_HEIGHT_LANDSCAPE;
                        printPage.SetContent(body[i - 1]);

                        page.Children.Add(printPage);

                        PageContent pageContent = new PageContent();
                        ((IAddChild)pageContent).AddChild(page);
                        document.Pages.Add(pageContent);
                    }

                    printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
                    printDialog.PrintDocument(document.DocumentPaginator, title);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Matches on ApolloFullCode only. CheckReach also requires WeldenixCode to match. The
        /// lists hold separate instances, so membership is decided by code values and never by
        /// reference.
        /// </summary>
        public bool CheckEN54(DetectorType type)
        {
            return mDetectorsEN54.Exists(d => d.ApolloFullCode == type.ApolloFullCode);
        }

        /// <summary>
        /// True only when one entry matches both codes. Every type in the Reach list is also in the
        /// EN54 list, so a true result here implies CheckEN54 is true for the same type.
        /// </summary>
        public bool CheckReach(DetectorType type)
        {
            return mDetectorsReach.Exists(d => (d.ApolloFullCode == type.ApolloFullCode && d.WeldenixCode == type.WeldenixCode));
        }

        /// <summary>
        /// Returns the pair (download, upload). Download is chosen only when a snapshot exists and
        /// the current set is not dirty. Otherwise the user is asked unless force_deny is true, and
        /// answering Yes selects upload. Both items can be false, but never both true. For example,
        /// an edited set with force_deny false and answer No gives (false, false).
        /// </summary>
        public Tuple<bool, bool> CheckParametersDownload(bool force_deny = false)
        {
            bool doDownload = false;
            bool doUpload = false;

            if (ParametersDownload != null && !Parameters.Dirty)
            {
                doDownload = true;
            }

            if (doDownload == false)
            {
                if (force_deny == false)
                {
                    if (MessageBox.Show(GetString("warning_parameters_download_not_dirty"), GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        doUpload = true;
                    }
                }
            }

            return Tuple.Create(doDownload, doUpload);
        }

        /// <summary>
        /// Looks the key up in the current thread culture that SetLanguage sets. "!ERROR!" is
        /// returned only when the lookup throws; the user then sees the missing key, and developers
        /// also get the exception in Trace.
        /// </summary>
        public string GetString(string strId)
        {
            string returnValue = "!ERROR!";
            try
            {
                returnValue = mResourceManager.GetString(strId, Thread.CurrentThread.CurrentCulture);
            }
            catch (Exception exception)
            {
                ShowNotFound(strId);
                if (Developer)
                {
                    Trace.WriteLine(exception.Message);
                    Trace.WriteLine(exception.StackTrace);
                }
            }
            return returnValue;
        }

        // Kept apart so GetString itself names no WPF type and runs where WPF does not load.
        private void ShowNotFound(string strId)
        {
            MessageBox.Show(string.Format("{0}:{1} <NOT FOUND>", Thread.CurrentThread.CurrentCulture, strId), "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Has no fallback, unlike GetString; any exception from the lookup reaches the caller.
        /// </summary>
        public string GetStringLog(string strId)
        {
            return mResourceManagerLog.GetString(strId, Thread.CurrentThread.CurrentCulture);
        }

        /// <summary>
        /// Builds a pack URI into the Images folder of the application's own resources; GetIcon
        /// does the same for the Icons folder.
        /// </summary>
        public BitmapImage GetImage(string imageId)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Images/" + imageId, UriKind.RelativeOrAbsolute));
        }

        public BitmapImage GetIcon(string iconId)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Icons/" + iconId, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Never returns an empty list. With subType false, the selective search equals the full
        /// search. With subType true and no WeldenixCode match, every type with the Apollo code is
        /// returned. With no Apollo match at all, a single Other is returned.
        /// </summary>
        public List<DetectorType> GetDetectorType(int protocolType, bool subType = false, int weldenixType = 0)
        {
            List<DetectorType> returnValue = new List<DetectorType>();
            // Every catalogue entry with the protocol code, used only for the fallback branch.
            List<DetectorType> all = Detectors.FindAll(d => d.ApolloFullCode.Equals(protocolType));
            // The subType test is skipped when subType is false, so this list then equals all.
            // With protocol 7, subType true and weldenix 3, it keeps only entries with code 7 and
            // WeldenixCode 3.
            List<DetectorType> spesSub = Detectors.FindAll(d => (d.ApolloFullCode.Equals(protocolType)) && (!subType || d.WeldenixCode.Equals(weldenixType)));

            if (spesSub.Count > 0)
            {
                foreach (DetectorType type in spesSub)
                {
                    // Each match is passed through ObjectUtilities.CloneObject rather than handed
                    // out as the catalogue entry itself.
                    returnValue.Add(ObjectUtilities.CloneObject(type));
                }
            }
            else if (all.Count > 0 & subType == true)
            {
                foreach (DetectorType type in all)
                {
                    returnValue.Add(ObjectUtilities.CloneObject(type));
                }
            }
            else
            {
                // Reached when no catalogue entry has the protocol code; an Other built from that
                // code is returned on its own.
                returnValue.Add(new Other(protocolType));
            }

            return returnValue;
        }

        #endregion


        #region PRIVATE METHODS

        /// <summary>
        /// Writes the factor to both axes of the shared transform, so a Scaling of 150 gives 1.5
        /// horizontally and vertically.
        /// </summary>
        private void ApplyScaling()
        {
            Constants.ScaleTransform.ScaleX = ScalingFactor;
            Constants.ScaleTransform.ScaleY = ScalingFactor;
        }

        /// <summary>
        /// Rights are tested by exact text, so ADMIN, DEVELOPER and PRODUCTION each set one flag on
        /// their own; CheckLicenseGui and GetString depend on these values.
        /// </summary>
        private void CheckLicense()
        {
            DataLicense = License.ReadLicense("C:\\license_md2400sa.lic", "MD2400SA");
            Admin = DataLicense.Rights.Contains("ADMIN");
            Developer = DataLicense.Rights.Contains("DEVELOPER");
            Production = DataLicense.Rights.Contains("PRODUCTION");
        }

        /// <summary>
        /// Fills only missing entries, storing DateTime.MinValue through the properties, which save
        /// at once; an empty extended-license date then reads as not set.
        /// </summary>
        private void CheckSettings()
        {
            if (Settings.Default[SETTINGS_STRING_LICENSE_DATE] == null)
            {
                LicenseDate = DateTime.MinValue;
            }

            if (Settings.Default[SETTINGS_STRING_LAST_USED] == null)
            {
                LastUsed = DateTime.MinValue;
            }

            if (Settings.Default[SETTINGS_STRING_LAST_USED_EXTRA_LICENSE] == null)
            {
                LastUsedExtendedLicense = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Builds the full detector catalogue followed by the two reference lists. Their entries
        /// are new instances, so they are related to Detectors only through code values. Behaviour
        /// pairs each DetectorBehaviour with a resource key for its text. Each ControlFlag gets its
        /// number, a name key, a tooltip key and the groups it belongs to.
        /// </summary>
        private void InitData()
        {
            Detectors.Add(new SoteriaFlushIsolator());
            Detectors.Add(new SoteriaIntelIoUnit());
            Detectors.Add(new SoteriaIntelIoUnitMains());
            Detectors.Add(new SoteriaIntelSmu());
            Detectors.Add(new SoteriaMcpIsolator());
            Detectors.Add(new SoteriaMultiIsolator());
            Detectors.Add(new SoteriaOpticalIsolator());
            Detectors.Add(new SoteriaTvcIsolator());
            Detectors.Add(new XpMultiToneSounderBeacon());
            Detectors.Add(new XpMcp());
            Detectors.Add(new XpMiniSwitch());
            Detectors.Add(new XpMiniSwitchBeam());
            Detectors.Add(new XpMulti());
            Detectors.Add(new XpOptical());
            Detectors.Add(new XpThermal90());
            Detectors.Add(new XpTvc());
            Detectors.Add(new XpZoneMonitor());
            Detectors.Add(new XpOpticalReach());
            Detectors.Add(new XpTvcReach());
            Detectors.Add(new XpMultiReach());
            Detectors.Add(new XpMcpReach());
            Detectors.Add(new XpRemoteIndicatorReach());
            Detectors.Add(new XpOpenAreaSounderReach());
            Detectors.Add(new XpLoopInterfaceReach());
            Detectors.Add(new S90Sounder());

            mDetectorsEN54.Add(new SoteriaFlushIsolator());
            mDetectorsEN54.Add(new SoteriaOpticalIsolator());
            mDetectorsEN54.Add(new SoteriaTvcIsolator());
            mDetectorsEN54.Add(new SoteriaMultiIsolator());
            mDetectorsEN54.Add(new SoteriaMcpIsolator());
            mDetectorsEN54.Add(new SoteriaIntelSmu());
            mDetectorsEN54.Add(new SoteriaIntelIoUnit());
            mDetectorsEN54.Add(new SoteriaIntelIoUnitMains());
            mDetectorsEN54.Add(new XpMultiToneSounderBeacon());
            mDetectorsEN54.Add(new XpLoopInterfaceReach());
            mDetectorsEN54.Add(new XpOpticalReach());
            mDetectorsEN54.Add(new XpTvcReach());
            mDetectorsEN54.Add(new XpMultiReach());
            mDetectorsEN54.Add(new XpMcpReach());
            mDetectorsEN54.Add(new XpOpenAreaSounderReach());

            mDetectorsReach.Add(new XpOpticalReach());
            mDetectorsReach.Add(new XpTvcReach());
            mDetectorsReach.Add(new XpMultiReach());
            mDetectorsReach.Add(new XpMcpReach());
            mDetectorsReach.Add(new XpOpenAreaSounderReach());

            Behaviour.Add(new BehaviourGui(DetectorBehaviour.DEFAULT, "default"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.EVAC_2_DET_GROUP, "evacuation_two_detectors_group"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.EVAC_2_DET_CENTRAL_START, "evacuation_two_detectors_central_start"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.EVAC_2_DET_CENTRAL_NO_START, "evacuation_two_detectors_central_not_start"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.EVACUATION, "evacuation"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.SPRINKLER, "sprinkler"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.TECHNICAL_MESSAGE, "technical_message"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.ALARM_GROUP_DEP_OUT_SERVICE, "alarm_group_dependant_out_service"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.VERY_WARNING, "group_temp_out_service"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.EVACUATION_DELAYED, "evacuation_delayed_switch"));
            Behaviour.Add(new BehaviourGui(DetectorBehaviour.SILENCE_BUTTON, "button_silence"));

            ControlFlags.Add(new ControlFlag(0, "alarm", "event_alarm_1_tt", new List<ControlFlagGroup>() { ControlFlagGroup.DETECTOR }));
            ControlFlags.Add(new ControlFlag(3, "general_prealarm", "event_prealarm_tt", new List<ControlFlagGroup>() { ControlFlagGroup.DETECTOR, ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(4, "fault", "event_fault_tt", new List<ControlFlagGroup>() { ControlFlagGroup.DETECTOR }));
            ControlFlags.Add(new ControlFlag(7, "general_alarm", "event_general_alarm_tt", new List<ControlFlagGroup>() { ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(8, "general_fault", "event_general_fault_tt", new List<ControlFlagGroup>() { ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(9, "supply_fault", "event_supply_fault_tt", new List<ControlFlagGroup>() { ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(11, "out_service_in_test", "event_out_service_in_test_tt", new List<ControlFlagGroup>() { ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(12, "warning", "event_warning_tt", new List<ControlFlagGroup>() { ControlFlagGroup.DETECTOR, ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(15, "evacuation_sirenes", "event_evacuation_sirenes_tt", new List<ControlFlagGroup>() { ControlFlagGroup.DETECTOR, ControlFlagGroup.GENERAL }));
            ControlFlags.Add(new ControlFlag(17, "silence", "event_silence_tt", new List<ControlFlagGroup>() { ControlFlagGroup.GENERAL }));
        }

        /// <summary>
        /// Reply check handed to SerialProtocol. A reply is accepted when its code is one the sent
        /// value lists; for code 69 the third body byte and the value merged from the second and
        /// first bytes must also equal the sent packet's. Both packets then need at least three
        /// body bytes.
        /// </summary>
        private bool CheckPacket(List<byte> receive, SendValue send)
        {
            IoPacket packetIn = new IoPacket(receive);
            IoPacket packetOut = new IoPacket(send.Data);

            bool returnValue = false;

            if (send.ReplyCodes.Contains(packetIn.Code))
            {
                if (packetIn.Code == 69)
                {
                    if (packetOut.Body[2] == packetIn.Body[2] && Utils.MergeValue(packetOut.Body[1], packetOut.Body[0]) == Utils.MergeValue(packetIn.Body[1], packetIn.Body[0]))
                    {
                        returnValue = true;
                    }
                }
                else
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Order matters here. The language list must exist before the stored name is looked up,
        /// and a missing language is asked for in a dialog before anything else. Scaling gets a
        /// default of 100 before ApplyScaling reads it. The lists are created before InitData fills
        /// them, and the license is read last, so CheckLicenseGui can follow.
        /// </summary>
        protected override void Initialise()
        {
            ConfigLanguages = new List<ConfigLanguage>();
            ConfigLanguages.Add(new ConfigLanguage((int)LanguagePcConfig.Dutch, "Nederlands", "be"));
            ConfigLanguages.Add(new ConfigLanguage((int)LanguagePcConfig.French, "Français", "fr"));
            ConfigLanguages.Add(new ConfigLanguage((int)LanguagePcConfig.English, "English", "en"));

            if (string.IsNullOrEmpty(Settings.Default[SETTINGS_STRING_LANGUAGE].ToString()))
            {
                WindowSelectStartupLanguage selectLanguage = new WindowSelectStartupLanguage();
                selectLanguage.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                selectLanguage.ShowDialog();
                Settings.Default[SETTINGS_STRING_LANGUAGE] = selectLanguage.ResultLanguage;
                Settings.Default.Save();
            }

            if (Settings.Default[SETTINGS_STRING_SCALING] == null)
            {
                Settings.Default[SETTINGS_STRING_SCALING] = 100;
                Settings.Default.Save();
            }

            mConnected = false;
            mTechnician = TechnicianModeSA.OFF;
            mParameterFile = string.Empty;

            mResourceManager = new ResourceManager("MD2400SA.Properties.Resources", GetType().Assembly);
            mResourceManagerLog = new ResourceManager("MD2400SA.Properties.logentrytypes", GetType().Assembly);

            mDetectorsEN54 = new List<DetectorType>();
            mDetectorsReach = new List<DetectorType>();

            // Captures the calling thread's synchronization context and passes CheckPacket as the
            // reply check.
            Serial = new SerialProtocol(SynchronizationContext.Current, CheckPacket, 224, 225, false);
            Parameters = new ParameterSA();
            Debuglistener = new DebugListener();
            Detectors = new List<DetectorType>();
            Behaviour = new List<BehaviourGui>();
            ControlFlags = new List<ControlFlag>();
            HeartBeat = true;

            // If no language has the stored name, Find returns null; that equals the still-null
            // Language by reference, so SetLanguage does nothing and Language stays null.
            SetLanguage(ConfigLanguages.Find(l => l.Name == (string)Settings.Default[SETTINGS_STRING_LANGUAGE]));

            Parameters.LoadDefaultControls();
            Parameters.LoadDefaultLevels();
            ApplyScaling();
            CheckSettings();
            InitData();
            CheckLicense();
        }

        #endregion
    }
}
