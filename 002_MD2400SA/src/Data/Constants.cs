using System;
using System.Windows.Media;

namespace MD2400SA.Data
{
    /// <summary>
    /// Contains all important constants of the Configurator
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Main version
        /// </summary>
        public const int MAIN_VERSION = 1;

        /// <summary>
        /// Sub version
        /// </summary>
        public const int SUB_VERSION = 5;

        /// <summary>
        /// XSub Version
        /// </summary>
        public const int XSUB_VERSION = 0;

        /// <summary>
        /// Optional version info
        /// </summary>
        public const string VERSION_INFO = "";

        /// <summary>
        /// Maximum char length of the name of the central
        /// </summary>
        public const int CENTRAL_MAX_LENGTH = 20;

        /// <summary>
        /// Maximum char length of the name of a project
        /// </summary>
        public const int PROJECT_MAX_LENGTH = 20;

        /// <summary>
        /// Maximum char length of the name of a zone
        /// </summary>
        public const int ZONE_MAX_LENGTH = 20;

        /// <summary>
        /// Maximum char length of the name of a group
        /// </summary>
        public const int GROUP_MAX_LENGTH = 20;

        /// <summary>
        /// Maximum char length of the name of a level
        /// </summary>
        public const int LEVEL_MAX_LENGTH = 20;

        /// <summary>
        /// Maximum char length of the name of a detector
        /// </summary>
        public const int DETECTOR_MAX_LENGTH = 28;

        /// <summary>
        /// Maximum zone number
        /// 0-126 (127 possible zones)
        /// </summary>
        public const int MAX_DETECTOR_ZONE = 126;

        /// <summary>
        /// Maximum groups per project
        /// 0-63 (64 possible groups)
        /// </summary>
        public const int MAX_GROUPS = 64;

        /// <summary>
        /// Maximum driver lines
        /// </summary>
        public const int MAX_DRIVER_LINES = 100;

        /// <summary>
        /// Maximum of alarm levels per project
        /// [1..10] (10 levels including 3 reserved level)
        /// </summary>
        public const int MAX_LEVELS = 10;

        /// <summary>
        /// Maximum reserved levels 1
        /// 3 reserved levels at the begin
        /// </summary>
        public const int RESERVED_LEVELS = 3;

        /// <summary>
        /// Maximum of special bit flag per extinguishing parameter
        /// </summary>
        public const int SPECIAL_FLAG = 8;

        /// <summary>
        /// Maximum of silence control zone per level
        /// 1-30 (30 null possible)
        /// </summary>
        public const int MAX_SILENCE_CONTROL_ZONE = 30;

        /// <summary>
        /// Maximum of value level
        /// 1-128 (128 possilbe)
        /// </summary>
        public const int MAX_VALUE_LEVEL = 128;

        /// <summary>
        /// Name to Identify a central CSV value
        /// </summary>
        public const string CSV_CENTRAL_NAME = "C";

        /// <summary>
        /// Name to identify a project CSV value
        /// </summary>
        public const string CSV_PROJECT_NAME = "P";

        /// <summary>
        /// Name to identify a detection parameter CSV value
        /// </summary>
        public const string CSV_LEVEL_NAME = "DP";

        /// <summary>
        /// Name to identify a relay CSV value
        /// </summary>
        public const string CSV_RELAY_NAME = "R";

        /// <summary>
        /// Name to identify a detector CSV value
        /// </summary>
        public const string CSV_DETECTOR_NAME = "D";

        /// <summary>
        /// Name to identify a group CSV value
        /// </summary>
        public const string CSV_GROUP_NAME = "G";

        /// <summary>
        /// Name to identify a zone CSV value
        /// </summary>
        public const string CSV_ZONE_NAME = "Z";

        /// <summary>
        /// The print heights are page content heights in WPF device independent units, portrait and
        /// landscape respectively.
        /// </summary>
        public const double PRINT_HEIGHT = 880;
        public const double PRINT_HEIGHT_LANDSCAPE = 550;
        /// <summary>
        /// OpenColor and ShortColor are both blue, so these two states cannot be told apart by
        /// colour alone.
        /// </summary>
        public static readonly Color OpenColor = Colors.Blue;
        public static readonly Color RestColor = Colors.Green;
        public static readonly Color PreAlarmColor = Colors.Orange;
        public static readonly Color Alarm1Color = Colors.DarkRed;
        public static readonly Color Alarm2Color = Colors.Brown;
        public static readonly Color ShortColor = Colors.Blue;
        public static readonly Color ObservationColor = Colors.DarkOrange;
        /// <summary>
        /// The alpha of 75 out of 255 makes unsupported elements appear as a faded grey over
        /// whatever lies beneath.
        /// </summary>
        public static readonly Color NotSupportedColor = Color.FromArgb(75, 150, 150, 150);
        public static readonly Color SelectionColorWizard = Color.FromArgb(100, 224, 229, 224);
        /// <summary>
        /// SelectionColor is the resting background of the number cells in ContextMenuSelection;
        /// the hover colour there is a darker green set in code.
        /// </summary>
        public static readonly Color SelectionColor = Color.FromRgb(151, 198, 118);
        /// <summary>
        /// This is a shared mutable instance, not a constant, so a change made through it affects
        /// every user of this transform.
        /// </summary>
        public static ScaleTransform ScaleTransform = new ScaleTransform();
    }
}
