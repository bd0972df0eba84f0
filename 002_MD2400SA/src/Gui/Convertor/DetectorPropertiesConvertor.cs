/*
 * WPF value converters that turn detector, level, marker and status values into icons, brushes or
 * localized text, taking images and strings from PcConfig.Instance. Each Convert casts the bound
 * value straight to the type it expects, a tuple or an enum, so a value of another type throws.
 * Every ConvertBack returns null, so these converters only work one way.
 * LevelPresentColorConvertor reuses LevelColorConvertor.GetColorFromLevel, so the level palette
 * lives in one place.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MisaVia;
using System.Windows.Media;
using MD2400SA.Data;

namespace MD2400SA.Gui.Convertor
{
    /// <summary>
    /// Picks an icon from a (differences, config) pair. When differences is false, the add image is
    /// shown whatever config is; otherwise config chooses between the good and bad icons. For
    /// example, (true, false) gives bad.ico.
    /// </summary>
    public class DetectorPropertiesConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value casts to a null tuple, and the next line then throws
            // NullReferenceException.
            Tuple<bool, bool> t = (Tuple<bool, bool>)value;
            bool differences = t.Item1;
            bool config = t.Item2;

            ImageSource img;

            if (differences)
            {
                if (!config)
                {
                    img = PcConfig.Instance.GetIcon("bad.ico");
                }
                else
                {
                    img = PcConfig.Instance.GetIcon("good.ico");
                }
            }
            else
            {
                // This branch loads a PNG through GetImage, while the other branches load icons
                // through GetIcon.
                img = PcConfig.Instance.GetImage("add.png");
            }

            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Maps ScannedStatus to an icon. Any status not listed leaves img null, so the bound image
    /// shows nothing.
    /// </summary>
    public class DetectorScannedConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ScannedStatus scanned = (ScannedStatus)value;
            ImageSource img = null;

            switch (scanned)
            {
                case ScannedStatus.OK:
                    img = PcConfig.Instance.GetIcon("ok.ico");
                    break;

                case ScannedStatus.MULTI:
                    img = PcConfig.Instance.GetIcon("multi.ico");
                    break;

                case ScannedStatus.ABSENT:
                    img = PcConfig.Instance.GetIcon("nok.ico");
                    break;
            }

            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Maps the detector's icon kind to an icon file. An enum value without a case returns null.
    /// </summary>
    public class DetectorTypeConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MisaVia.Detector.DetectorTypeIcon t = (MisaVia.Detector.DetectorTypeIcon)value;
            ImageSource img = null;

            switch (t)
            {
                case MisaVia.Detector.DetectorTypeIcon.BEEHIVE:
                    img = PcConfig.Instance.GetIcon("detector.ico");
                    break;

                case MisaVia.Detector.DetectorTypeIcon.MCP:
                    img = PcConfig.Instance.GetIcon("mcp.ico");
                    break;

                case MisaVia.Detector.DetectorTypeIcon.UNK:
                    img = PcConfig.Instance.GetIcon("help.ico");
                    break;

                case MisaVia.Detector.DetectorTypeIcon.PCB:
                    img = PcConfig.Instance.GetIcon("pcb.ico");
                    break;

                case MisaVia.Detector.DetectorTypeIcon.SOUNDER:
                    img = PcConfig.Instance.GetIcon("sounder.ico");
                    break;
            }

            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Wraps the level colour in a new SolidColorBrush on every conversion; the value must be a
    /// boxed int.
    /// </summary>
    public class LevelColorConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new SolidColorBrush(GetColorFromLevel((int)value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Levels 0 to 5 take the RGB of the matching Constants colour and replace its alpha with
        /// 75 out of 255, giving a translucent fill; any other level returns Transparent. For
        /// example, level 3 gives Alarm1Color's red, green and blue at alpha 75.
        /// </summary>
        public static System.Windows.Media.Color GetColorFromLevel(int level)
        {
            System.Windows.Media.Color c = System.Windows.Media.Colors.Transparent;

            switch (level)
            {
                case 0:
                    c = System.Windows.Media.Color.FromArgb(75, Constants.OpenColor.R, Constants.OpenColor.G, Constants.OpenColor.B);
                    break;

                case 1:
                    c = System.Windows.Media.Color.FromArgb(75, Constants.RestColor.R, Constants.RestColor.G, Constants.RestColor.B);
                    break;

                case 2:
                    c = System.Windows.Media.Color.FromArgb(75, Constants.PreAlarmColor.R, Constants.PreAlarmColor.G, Constants.PreAlarmColor.B);
                    break;

                case 3:
                    c = System.Windows.Media.Color.FromArgb(75, Constants.Alarm1Color.R, Constants.Alarm1Color.G, Constants.Alarm1Color.B);
                    break;

                case 4:
                    c = System.Windows.Media.Color.FromArgb(75, Constants.Alarm2Color.R, Constants.Alarm2Color.G, Constants.Alarm2Color.B);
                    break;

                case 5:
                    c = System.Windows.Media.Color.FromArgb(75, Constants.ShortColor.R, Constants.ShortColor.G, Constants.ShortColor.B);
                    break;
            }

            return c;
        }
    }

    /// <summary>
    /// The tuple is (level, presence, flag). NONE is opaque black and YES uses the level colour. NO
    /// uses light gray when the flag is true and the level colour otherwise. For example, (2, NO,
    /// false) gives PreAlarmColor's RGB at alpha 75, while (2, NO, true) gives LightGray.
    /// </summary>
    public class LevelPresentColorConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Tuple<int, PresentValue, bool> t = (Tuple<int, PresentValue, bool>)value;

            System.Windows.Media.Color color = System.Windows.Media.Colors.Transparent;

            switch (t.Item2)
            {
                case PresentValue.NONE:
                    color = System.Windows.Media.Colors.Black;
                    break;

                case PresentValue.YES:
                    color = LevelColorConvertor.GetColorFromLevel(t.Item1);
                    break;

                case PresentValue.NO:
                    color = t.Item3 ? System.Windows.Media.Colors.LightGray : LevelColorConvertor.GetColorFromLevel(t.Item1);
                    break;
            }

            return new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// OBSERVATION_DETECTED and STILL_ALARM share ObservationColor, so they cannot be told apart by
    /// colour. Markers without a case give a transparent brush.
    /// </summary>
    public class MarkedConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            AnalogMarker marker = (AnalogMarker)value;

            System.Windows.Media.Color c = System.Windows.Media.Colors.Transparent;

            switch (marker)
            {
                case AnalogMarker.ALARM_OFF:
                    c = System.Windows.Media.Colors.LightGreen;
                    break;

                case AnalogMarker.ALARM_ON:
                    // Red at alpha 75 matches the translucency used for the level and status
                    // colours.
                    c = System.Windows.Media.Color.FromArgb(75, 255, 0, 0);
                    break;

                case AnalogMarker.OBSERVATION_DETECTED:
                    c = Constants.ObservationColor;
                    break;

                case AnalogMarker.STILL_ALARM:
                    c = Constants.ObservationColor;
                    break;

                case AnalogMarker.NOT_SUPPORTED:
                    c = Constants.NotSupportedColor;
                    break;
            }

            return new SolidColorBrush(c);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// The tuple is (presence, flag). Only NONE is separated by presence, giving black. YES and NO
    /// both use DarkGray when the flag is true and an opaque off-white (244, 244, 240) when it is
    /// false. A presence value without a case stays transparent.
    /// </summary>
    public class PresentAbsentProgrammingConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Tuple<PresentValue, bool> t = (Tuple<PresentValue, bool>)value;

            System.Windows.Media.Color color = System.Windows.Media.Colors.Transparent;

            switch (t.Item1)
            {
                case PresentValue.NONE:
                    color = System.Windows.Media.Colors.Black;
                    break;

                case PresentValue.NO:
                    color = t.Item2 ? System.Windows.Media.Colors.DarkGray : System.Windows.Media.Color.FromArgb(255, 244, 244, 240);
                    break;

                case PresentValue.YES:
                    color = t.Item2 ? System.Windows.Media.Colors.DarkGray : System.Windows.Media.Color.FromArgb(255, 244, 244, 240);
                    break;
            }

            return new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Gives a translucent fill at alpha 75: light grey when not scanned, green for OK and red for
    /// NOK. Other values give a transparent brush.
    /// </summary>
    public class StatusColorConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MisaVia.Protocol.AskPeripheryStatus status = (MisaVia.Protocol.AskPeripheryStatus)value;
            System.Windows.Media.Color c = System.Windows.Media.Colors.Transparent;

            switch (status)
            {
                case MisaVia.Protocol.AskPeripheryStatus.NOT_SCANNED:
                    c = System.Windows.Media.Color.FromArgb(75, 233, 233, 233);
                    break;

                case MisaVia.Protocol.AskPeripheryStatus.OK:
                    c = System.Windows.Media.Color.FromArgb(75, 0, 255, 0);
                    break;

                case MisaVia.Protocol.AskPeripheryStatus.NOK:
                    c = System.Windows.Media.Color.FromArgb(75, 255, 0, 0);
                    break;
            }

            return new SolidColorBrush(c);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the localized label for the periphery status, or an empty string for a status
    /// without a case.
    /// </summary>
    public class StatusNameConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MisaVia.Protocol.AskPeripheryStatus status = (MisaVia.Protocol.AskPeripheryStatus)value;
            string s = string.Empty;

            switch (status)
            {
                case MisaVia.Protocol.AskPeripheryStatus.NOT_SCANNED:
                    s = PcConfig.Instance.GetString("not_programmed");
                    break;

                case MisaVia.Protocol.AskPeripheryStatus.OK:
                    s = PcConfig.Instance.GetString("present");
                    break;

                case MisaVia.Protocol.AskPeripheryStatus.NOK:
                    s = PcConfig.Instance.GetString("absent");
                    break;
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
