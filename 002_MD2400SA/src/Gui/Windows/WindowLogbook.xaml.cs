/*
 * Asks a connected device for its logbook over the serial link, parses the report packets it sends
 * back into LogbookValue records, and shows them in a list box that the user can search,
 * highlight, print or save as CSV. A scan starts in btnScan_Click. PacketReceived then handles
 * each ExReport packet by adding its records to mOriginalValues and asking for the next packet. A
 * Clear packet ends the scan, and a send timeout also ends it. mScanning is shared by all of
 * these, and EnableScanning is the only place that sets it. mOriginalValues holds every received
 * record, and mValues is the search-filtered view of it that the list box shows.
 */
using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data.Gui;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MD2400SA.Gui.Windows
{
    /// <summary>
    /// Interaction logic for WindowLogbook.xaml
    /// </summary>
    public partial class WindowLogbook : WindowLanguage
    {
        /// <summary>
        /// Delay and retry arguments passed to every Serial.Send made during a scan, both for the
        /// first request and for each follow-up request.
        /// </summary>
        private const Int32 SCAN_DELAY = 10;
        private const Int32 SCAN_RETRY = 2;

        /// <summary>
        /// True from the first logbook request until a Clear packet or a timeout arrives. While it
        /// is set, the window cannot close, extra ExReport packets are parsed, and most controls
        /// are disabled.
        /// </summary>
        private Boolean mScanning;

        /// <summary>
        /// Every record received in the current scan, with no duplicate Number. It is the source
        /// that search filtering and the "all values" export choice read from.
        /// </summary>
        private List<LogbookValue> mOriginalValues;
        /// <summary>
        /// The subset of mOriginalValues that matches the search text, kept in the same order. It
        /// is bound to lbLogbookItems, so changes to it show up in the list at once.
        /// </summary>
        private ObservableCollection<LogbookValue> mValues;
        /// <summary>
        /// One full turn per second, repeated without end. It spins imageRotation while a scan runs
        /// and is detached when the scan ends.
        /// </summary>
        private DoubleAnimation mAnimation;

        public WindowLogbook() : base(true, false, true)
        {
            InitializeComponent();

            mScanning = false;

            // Init the collection with all logbookvalues
            mOriginalValues = new List<LogbookValue>();
            mValues = new ObservableCollection<LogbookValue>();
            lbLogbookItems.ItemsSource = mValues;

            // The start picker can show dates up to the first day of its last year, while the stop
            // picker can show up to the year's last day.
            dpStart.DisplayDateStart = new DateTime(2000, 1, 1);
            dpStop.DisplayDateStart = new DateTime(2000, 1, 1);
            dpStart.DisplayDateEnd = new DateTime(2099, 1, 1);
            dpStop.DisplayDateEnd = new DateTime(2099, 12, 31);


            // By default the range reaches from the earliest selectable date to today, so an
            // unfiltered-looking range covers the whole logbook.
            dpStart.SelectedDate = new DateTime(2000, 1, 1);
            dpStop.SelectedDate = DateTime.Now;

            mAnimation = new DoubleAnimation(360, TimeSpan.FromSeconds(1));
            mAnimation.RepeatBehavior = RepeatBehavior.Forever;

            // The date pickers stay disabled until the filter box is checked.
            // cbEnableFilter_Checked and cbEnableFilter_Unchecked keep them in step with the box
            // afterwards.
            EnableFilter(false);

            Closing += WindowLogbook_Closing;
        }

        /// <summary>
        /// Blocks closing the window while a scan is running. The block lifts once a Clear packet
        /// or TimeOutCallBack calls EnableScanning(false).
        /// </summary>
        private void WindowLogbook_Closing(object sender, CancelEventArgs e)
        {
            if (mScanning)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reloads every visible text from the current language strings. The number column header
        /// stays the fixed text "Nr." in every language.
        /// </summary>
        protected override void LanguageChanged(Object sender)
        {
            Title = Singleton<PcConfig>.Instance.GetString("logbook");
            lblFilter.Content = Singleton<PcConfig>.Instance.GetString("filter");
            cbEnableFilter.Content = Singleton<PcConfig>.Instance.GetString("filter_enabled");
            lblDate.Content = Singleton<PcConfig>.Instance.GetString("date");
            lblFunction.Content = Singleton<PcConfig>.Instance.GetString("function");
            lblItems.Content = Singleton<PcConfig>.Instance.GetString("items");
            lblSearch.Content = Singleton<PcConfig>.Instance.GetString("search");
            lblHighlight.Content = Singleton<PcConfig>.Instance.GetString("highlight");
            lblExport.Content = Singleton<PcConfig>.Instance.GetString("export");
            btnScan.Content = Singleton<PcConfig>.Instance.GetString("ask");

            tbNumberGUI.Text = "Nr.";
            tbDateGUI.Text = Singleton<PcConfig>.Instance.GetString("date");
            tbTypeGUI.Text = Singleton<PcConfig>.Instance.GetString("type");
            tbAnalogGUI.Text = Singleton<PcConfig>.Instance.GetString("analog_value_short");
            tbInfoGUI.Text = Singleton<PcConfig>.Instance.GetString("info");

            lblBtnExportTxt.Text = Singleton<PcConfig>.Instance.GetString("print");
            lblBtnExportCsv.Text = Singleton<PcConfig>.Instance.GetString("export_csv");

            ttEnableFilter.Content = Singleton<PcConfig>.Instance.GetString("enable_filter_logbook_tt");
            ttStartDate.Content = Singleton<PcConfig>.Instance.GetString("start_date_log_tt");
            ttStopDate.Content = Singleton<PcConfig>.Instance.GetString("stop_date_log_tt");
            ttScan.Content = Singleton<PcConfig>.Instance.GetString("ask_logbook_tt");
            ttExport.Content = Singleton<PcConfig>.Instance.GetString("print_log_tt");
            ttExportCsv.Content = Singleton<PcConfig>.Instance.GetString("export_csv_tt");

            ttSearch.Content = Singleton<PcConfig>.Instance.GetString("log_search_tt");
            ttHighlight.Content = Singleton<PcConfig>.Instance.GetString("log_highlight_tt");
            ttSearchRemove.Content = Singleton<PcConfig>.Instance.GetString("remove_field_tt");
            ttHighlightRemove.Content = Singleton<PcConfig>.Instance.GetString("remove_field_tt");
        }

        /// <summary>
        /// Only PcConfig-group packets are handled. Clear ends a scan, and ExReport carries records
        /// while a scan is running; other codes are ignored.
        /// </summary>
        protected override void PacketReceived(object sender, SerialProtocolEventArgs i)
        {
            var packet = new IoPacket(i.Packet);

            if (packet.Group == (Byte)IoGroup.PcConfig)
            {
                switch ((IoCode)packet.Code)
                {
                    case IoCode.Clear:
                        {
                            // The search handler clears and refills mValues from mOriginalValues
                            // using the current search text. That way, records gathered during the
                            // scan appear only now, already filtered.
                            mValues.Clear();
                            // Initial filter
                            tbSearchItems_TextChanged(this, null);

                            EnableScanning(false);

                            break;
                        }
                    case IoCode.ExReport:
                        {
                            // ExReport packets that arrive when no scan is running are ignored and
                            // get no follow-up request.
                            if (mScanning)
                            {
                                // Check number of items in the packet
                                Int32 item = 0;
                                // Body[0] holds the number of records in the packet. Records start
                                // at Body[1] and follow one another with no padding, so index must
                                // land exactly on the next record's first byte after each one.
                                Int32 index = 1;
                                while (item < packet.Body[0])
                                {
                                    // Time
                                    try
                                    {
                                        // Six bytes: year offset from 2000, month, day, hour,
                                        // minute, second. The date is built once the whole record
                                        // is read, so an invalid date only drops this record.
                                        Int32 timeIndex = index;
                                        index += 6;

                                        // The record number uses the low 4 bits of the first byte
                                        // and the low 5 bits of the second byte as its high part,
                                        // giving 0 to 511. For example, the bytes 0x03 then 0x02
                                        // give (2 << 4) | 3 = 35, which is stored as 36.
                                        var number = (packet.Body[index + 1] & 0x1F) << 4 |
                                                      (packet.Body[index] & 0xF);

                                        index += 2;

                                        var diag = packet.Body[index + 1] << 4 | packet.Body[index];

                                        index += 2;

                                        // The value is built from the two bytes, with the later
                                        // byte passed first.
                                        Int32 value = Utils.MergeValue(packet.Body[index + 1], packet.Body[index]);

                                        index += 2;

                                        var rangeId = packet.Body[index++];
                                        var stageId = packet.Body[index++];

                                        // Each text field is length-prefixed. One length byte
                                        // gives the count of bytes that follow, and index then
                                        // skips the length byte plus that many bytes. A length of
                                        // 0 gives an empty range and skips only the length byte.
                                        String rangeText = Utils.GetStringFromByteListSA(packet.Body.GetRange(index + 1, packet.Body[index]));
                                        index += packet.Body[index] + 1;

                                        var typeId = packet.Body[index++];

                                        String stageText = Utils.GetStringFromByteListSA(packet.Body.GetRange(index + 1, packet.Body[index]));
                                        index += packet.Body[index] + 1;

                                        var id = packet.Body[index++];

                                        String typeText = Utils.GetStringFromByteListSA(packet.Body.GetRange(index + 1, packet.Body[index]));
                                        index += packet.Body[index] + 1;

                                        // The two bytes are passed to MergeNibbles with the later
                                        // byte first, and the field takes up two bytes in the
                                        // record.
                                        var valueType = Utils.MergeNibbles(packet.Body[index + 1], packet.Body[index]);
                                        index += 2;

                                        String infoText = Utils.GetStringFromByteListSA(packet.Body.GetRange(index + 1, packet.Body[index]));
                                        index += packet.Body[index] + 1;

                                        DateTime time = new DateTime(packet.Body[timeIndex] + 2000,
                                                                    packet.Body[timeIndex + 1],
                                                                    packet.Body[timeIndex + 2],
                                                                    packet.Body[timeIndex + 3],
                                                                    packet.Body[timeIndex + 4],
                                                                    packet.Body[timeIndex + 5]);

                                        // Only add numbers that were not received yet
                                        if (!mOriginalValues.Exists(li => li.Number == (number + 1)))
                                        {
                                            // Insert at the front of the package
                                            mOriginalValues.Insert(0, new LogbookValue(time, number + 1, value, rangeId, stageId, rangeText, typeId, stageText, id, typeText, valueType, infoText));
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception in a record is swallowed here, whether
                                        // from an index past the body, a bad text length or an
                                        // invalid date. The record is dropped, and a trace line is
                                        // written only in developer mode.
                                        if (Singleton<PcConfig>.Instance.Developer)
                                        {
                                            Trace.WriteLine("Date wrong log");
                                        }
                                    }                                  
                                    finally
                                    {
                                        // Counting in finally means the loop always stops after
                                        // Body[0] iterations, even when records fail to parse.
                                        item++;
                                    }
                                }

                                // Request next packet/s
                                var toSend = Packets.CreateIoPacket((Byte)IoGroup.PcConfig, (Byte)IoCode.Normal, 0, 1, 0, new List<Byte>() { packet.Code });
                                Singleton<PcConfig>.Instance.Serial.Send(new SendValue(toSend, new List<Byte>() { (Byte)IoCode.ExReport, (Byte)IoCode.Clear }), SCAN_DELAY, SCAN_RETRY, TimeOutCallBack, RetryCallBack);
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Switches the whole window between scanning and idle. While scanning, every control that
        /// changes the lists or starts another request is disabled, and the heartbeat is switched
        /// off. When the scan ends, the heartbeat is switched back on.
        /// </summary>
        private void EnableScanning(Boolean on)
        {
            mScanning = on;

            cbEnableFilter.IsEnabled = !on;

            if (on)
            {
                dpStart.IsEnabled = false;
                dpStop.IsEnabled = false;

                imageRotation.BeginAnimation(RotateTransform.AngleProperty, mAnimation);
            }
            else
            {
                // When the scan ends, the date pickers are not simply re-enabled. They follow the
                // filter checkbox instead, so they stay disabled if filtering is off.
                EnableFilter(cbEnableFilter.IsChecked == true);
                imageRotation.BeginAnimation(RotateTransform.AngleProperty, null);
            }

            btnScan.IsEnabled = !on;

            btnExportCsv.IsEnabled = !on;
            btnExportTxt.IsEnabled = !on;

            btnRemove.IsEnabled = !on;

            btnRemoveHighlight.IsEnabled = !on;
            tbHighlightItems.IsEnabled = !on;

            tbSearchItems.IsEnabled = !on;

            btnDown.IsEnabled = !on;
            btnUp.IsEnabled = !on;

            Singleton<PcConfig>.Instance.HeartBeat = (!on);
        }


        /// <summary>
        /// Enables or disables both date pickers together. The filter checkbox handlers and
        /// EnableScanning call it.
        /// </summary>
        private void EnableFilter(Boolean on)
        {
            dpStart.IsEnabled = on;
            dpStop.IsEnabled = on;
        }

        /// <summary>
        /// Nothing happens on a retry. Only the final timeout changes the window's state.
        /// </summary>
        private void RetryCallBack(List<Byte> packet)
        {
        }

        /// <summary>
        /// Runs when a request gets no answer within its retries. It ends the scan, so controls,
        /// heartbeat and closing come back, and it reports the error. Records parsed so far stay in
        /// mOriginalValues but are not copied into mValues.
        /// </summary>
        private void TimeOutCallBack(List<Byte> packet)
        {
            EnableScanning(false);

            MessageBox.Show(Singleton<PcConfig>.Instance.GetString("error_action"), Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless both dates are set and no scan is running. The
            // dp_SelectedDateChanged handler also disables the button when a date is missing.
            if (!mScanning)
            {
                if (dpStop.SelectedDate != null)
                {
                    if (dpStart.SelectedDate != null)
                    {
                        Boolean filterOn = false;
                        if (cbEnableFilter.IsChecked == true)
                        {
                            filterOn = true;
                        }

                        // Clear the collection of all logbookvalues
                        mValues.Clear();
                        // Both collections are emptied before the request, so the duplicate check
                        // and the list start over for each scan.
                        mOriginalValues.Clear();
                        // One day is added to the stop date so the whole chosen day is included. A
                        // stop day picked at midnight becomes midnight of the following day. The
                        // dates are sent even when filtering is off, and filterOn tells the device
                        // whether to use them.
                        List<Byte> packet = PcConfigSA.AskLogbook(filterOn, dpStart.SelectedDate.Value, dpStop.SelectedDate.Value.AddDays(1), 500, 0);

                        Singleton<PcConfig>.Instance.Serial.Send(packet, SCAN_DELAY, SCAN_RETRY, TimeOutCallBack, RetryCallBack);

                        // Scanning state is set right after the send. The ExReport packets that
                        // follow are handled only once mScanning is true.
                        EnableScanning(true);
                    }
                }
            }
        }

        private void cbEnableFilter_Checked(object sender, RoutedEventArgs e)
        {
            EnableFilter(true);
        }

        private void cbEnableFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableFilter(false);
        }

        /// <summary>
        /// Shared by both date pickers. A cleared picker gets a translucent red background (alpha
        /// 75 of 255), and scanning is possible only while both pickers hold a date.
        /// </summary>
        private void dp_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePicker dp = (DatePicker)sender;

            if (dp.SelectedDate == null)
            {
                dp.Background = new SolidColorBrush(Color.FromArgb(75, 255, 0, 0));               
            }
            else
            {
                dp.Background = new SolidColorBrush(Colors.Transparent);
            }

            btnScan.IsEnabled = (dpStart.SelectedDate != null) && (dpStop.SelectedDate != null);
        }

        /// <summary>
        /// Prints the records as pages of bordered rows. When a search hides some records, a
        /// Yes/No/Cancel prompt decides what to print: Yes prints the filtered list and No prints
        /// all records. Cancel adds nothing, so the empty-logbook warning is shown and nothing is
        /// printed.
        /// </summary>
        private void btnExportTxt_Click(object sender, RoutedEventArgs e)
        {            
            List<LogbookValue> values = new List<LogbookValue>();

            if (mValues.Count != mOriginalValues.Count)
            {
                MessageBoxResult mbr = MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_logbook_search"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                if (mbr == MessageBoxResult.Yes) 
                {
                    values.AddRange(mValues);
                }
                else if (mbr == MessageBoxResult.No)
                {
                    values.AddRange(mOriginalValues);
                }
            }
            else
            {
                values.AddRange(mValues);
            }

            if (values.Count > 0)
            {
                // Have a stack of lines
                List<UIElement> stacks = new List<UIElement>();

                // Collect all columns
                List<Tuple<Int32, String>> columns = new List<Tuple<Int32, String>>();
                columns.Add(new Tuple<int, String>(30, "Nr."));
                columns.Add(new Tuple<int, String>(120, Singleton<PcConfig>.Instance.GetString("date")));
                columns.Add(new Tuple<int, String>(150, Singleton<PcConfig>.Instance.GetString("type")));
                columns.Add(new Tuple<int, String>(40, Singleton<PcConfig>.Instance.GetString("analog_value_short")));
                columns.Add(new Tuple<int, String>(380, Singleton<PcConfig>.Instance.GetString("info")));

                Boolean finished = false;

                Boolean firstItem;
                // j is the index of the next record to print. It carries over from page to page,
                // while height is reset for each new page.
                Int32 j = 0;
                Double height = 0;
                Double rowHeight = 28;

                tbNumberGUI.Text = "Nr.";
                tbDateGUI.Text = Singleton<PcConfig>.Instance.GetString("date");
                tbTypeGUI.Text = Singleton<PcConfig>.Instance.GetString("type");
                tbAnalogGUI.Text = Singleton<PcConfig>.Instance.GetString("analog_value_short");
                tbInfoGUI.Text = Singleton<PcConfig>.Instance.GetString("info");

                // Continue till we processed all lines
                while (!finished)
                {
                    // Vertical container for all lines                                       
                    StackPanel page = new StackPanel();

                    // Create the header line
                    StackPanel headerStackPanel = new StackPanel();
                    headerStackPanel.Orientation = Orientation.Horizontal;
                    headerStackPanel.Height = rowHeight;
                    firstItem = true;

                    foreach (Tuple<Int32, String> t in columns)
                    {
                        Border border = new Border();
                        border.Width = t.Item1;
                        border.Height = headerStackPanel.Height;
                        border.BorderBrush = new SolidColorBrush(Colors.Gray);
                        // Only the first cell draws a left edge, and each cell draws its right
                        // edge. This gives single lines between cells instead of doubled ones.
                        border.BorderThickness = new Thickness(firstItem ? 1 : 0, 1, 1, 1);

                        Label lbl = new Label();

                        lbl.Content = t.Item2;
                        lbl.Width = t.Item1;
                        lbl.Height = headerStackPanel.Height;
                        lbl.FontWeight = FontWeights.SemiBold;
                        lbl.VerticalContentAlignment = VerticalAlignment.Center;
                        lbl.HorizontalContentAlignment = HorizontalAlignment.Center;

                        border.Child = lbl;

                        headerStackPanel.Children.Add(border);
                        firstItem = false;
                    }

                    // Finalize header line
                    page.Children.Add(headerStackPanel);
                    height += headerStackPanel.Height;

                    // Create the content lines
                    for (; j < values.Count; j++)
                    {
                        // Fits on with new header line                        
                        if (height + rowHeight >= MD2400SA.Data.Constants.PRINT_HEIGHT)
                        {
                            break;
                        }
                        else
                        {
                            height += rowHeight;

                            // New line stack
                            StackPanel lineStackPanel = new StackPanel();
                            lineStackPanel.Orientation = Orientation.Horizontal;
                            lineStackPanel.Height = rowHeight;

                            firstItem = true;

                            for (Int32 i = 0; i < columns.Count; i++)
                            {
                                Border border = new Border();
                                border.Width = columns[i].Item1;
                                border.Height = rowHeight;
                                // Highlighted records print with a gold background, matching the
                                // highlight filter currently set on the list.
                                border.Background = new SolidColorBrush(values[j].HighLighted ? Colors.Gold : Colors.Transparent);
                                border.BorderBrush = new SolidColorBrush(Colors.Gray);
                                // Row cells have no top edge, because the bottom edge of the
                                // header or the row above already draws that line.
                                border.BorderThickness = new Thickness(firstItem ? 1 : 0, 0, 1, 1);

                                Label lbl = new Label();

                                lbl.Width = columns[i].Item1;
                                lbl.Height = rowHeight;

                                lbl.VerticalContentAlignment = VerticalAlignment.Center;
                                lbl.HorizontalContentAlignment = HorizontalAlignment.Center;

                                switch (i)
                                {
                                    case 0:
                                        lbl.Content = values[j].NumberGUI;
                                        break;
                                    case 1:
                                        lbl.Content = values[j].DateGUI;
                                        break;
                                    case 2:
                                        lbl.Content = values[j].TypeGUI;
                                        break;
                                    case 3:
                                        lbl.Content = values[j].AnalogGUI;
                                        break;
                                    case 4:
                                        lbl.Content = values[j].InfoGUI;
                                        break;
                                    default:
                                        break;
                                }

                                border.Child = lbl;

                                lineStackPanel.Children.Add(border);
                                firstItem = false;
                            }
                            // Add the new linestack to the container
                            page.Children.Add(lineStackPanel);
                        }
                    }

                    // Finishing page
                    height = 0;

                    // Finishing collecting all lines
                    if (j == values.Count)
                    {
                        finished = true;
                    }

                    stacks.Add(page);
                }

                // The page list goes to the shared print routine under the localized logbook
                // title.
                Singleton<PcConfig>.Instance.PrintDocument(Singleton<PcConfig>.Instance.GetString("logbook"), stacks);
            }
            else
            {
                MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_logbook_empty"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Saves the chosen records as a CSV file. The records are picked the same way as for
        /// printing, including the Cancel case. Any exception, such as the file failing to open or
        /// write, is shown to the user instead of being raised.
        /// </summary>
        private void btnExportCsv_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<LogbookValue> values = new List<LogbookValue>();

                if (mValues.Count != mOriginalValues.Count)
                {
                    MessageBoxResult mbr = MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_logbook_search"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                    if (mbr == MessageBoxResult.Yes)
                    {
                        values.AddRange(mValues);
                    }
                    else if (mbr == MessageBoxResult.No)
                    {
                        values.AddRange(mOriginalValues);
                    }
                }
                else
                {
                    values.AddRange(mValues);
                }

                if (values.Count > 0)
                {
                    Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();

                    sfd.DefaultExt = ".csv";
                    sfd.AddExtension = true;
                    sfd.Filter = "CSV (.csv)|*.csv";

                    // Closing the save dialog without choosing a file leaves nothing written.
                    if (sfd.ShowDialog() == true)
                    {
                        using (StreamWriter sw = new StreamWriter(sfd.OpenFile(), Encoding.UTF8))
                        {
                            foreach(LogbookValue lv in values)
                            {
                                // Writes one line per record with the five displayed fields
                                // separated by semicolons, in the same order as the list columns.
                                // No header line is written.
                                sw.WriteLine(String.Format("{0};{1};{2};{3};{4}", lv.NumberGUI, lv.DateGUI, lv.TypeGUI, lv.AnalogGUI, lv.InfoGUI));
                            }

                            sw.Close();
                        }
                    }
                }
                else
                {
                    MessageBox.Show(Singleton<PcConfig>.Instance.GetString("warning_logbook_empty"), Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch(Exception expt)
            {
                MessageBox.Show(expt.Message, Singleton<PcConfig>.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Rebuilds mValues from mOriginalValues using a case-insensitive substring match on any of
        /// the five displayed fields. Empty search text matches every record. The HighLighted flags
        /// are left as they were, and they are recomputed only when the highlight text changes. The
        /// event arguments are not read, which is why PacketReceived can call this with null.
        /// </summary>
        private void tbSearchItems_TextChanged(object sender, TextChangedEventArgs e)
        {
            mValues.Clear();

            // Fill listbox values with all values that contains the tbSearchitems text.
            foreach (LogbookValue value in mOriginalValues)
            {
                if (
                    value.NumberGUI.ToLower().Contains(tbSearchItems.Text.ToLower()) ||
                    value.DateGUI.ToLower().Contains(tbSearchItems.Text.ToLower()) ||
                    value.TypeGUI.ToLower().Contains(tbSearchItems.Text.ToLower()) ||
                    value.AnalogGUI.ToLower().Contains(tbSearchItems.Text.ToLower()) ||
                    value.InfoGUI.ToLower().Contains(tbSearchItems.Text.ToLower()) ||
                    String.IsNullOrEmpty(tbSearchItems.Text))
                {
                    mValues.Add(value);
                }
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged, and that shows the full list again.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            tbSearchItems.Text = "";
        }

        /// <summary>
        /// Marks each currently listed record that matches the highlight text with the same
        /// case-insensitive rule the search uses. Empty text unmarks them all. Records hidden by
        /// the search keep their old flag. The first marked record is then selected and scrolled
        /// into view, which gives btnUp and btnDown a starting point.
        /// </summary>
        private void tbHighlightItems_TextChanged(object sender, TextChangedEventArgs e)
        {
            foreach (LogbookValue value in mValues)
            {
                value.HighLighted = (!String.IsNullOrEmpty(tbHighlightItems.Text)) && (value.NumberGUI.ToLower().Contains(tbHighlightItems.Text.ToLower()) ||
                                     value.DateGUI.ToLower().Contains(tbHighlightItems.Text.ToLower()) ||
                                     value.TypeGUI.ToLower().Contains(tbHighlightItems.Text.ToLower()) ||
                                     value.AnalogGUI.ToLower().Contains(tbHighlightItems.Text.ToLower()) ||
                                     value.InfoGUI.ToLower().Contains(tbHighlightItems.Text.ToLower()));
            }

            var v = mValues.FirstOrDefault(lv => lv.HighLighted);

            if (v != null)
            {
                lbLogbookItems.SelectedItem = v;
                lbLogbookItems.ScrollIntoView(v);
            }
        }

        private void btnRemoveHighlight_Click(object sender, RoutedEventArgs e)
        {
            tbHighlightItems.Text = "";
        }

        /// <summary>
        /// Moves the selection to the nearest highlighted record above the selected one. Nothing
        /// happens if no record is selected or none is found above it, and the search does not wrap
        /// around.
        /// </summary>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = lbLogbookItems.SelectedItem as LogbookValue;

            if (selectedItem != null)
            {
                for (int i = mValues.IndexOf(selectedItem) - 1; i >= 0; i--)
                {
                    if (mValues[i].HighLighted)
                    {
                        // Select item
                        lbLogbookItems.SelectedItem = mValues[i];
                        lbLogbookItems.ScrollIntoView(mValues[i]);
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Moves the selection to the nearest highlighted record below the selected one. Nothing
        /// happens if no record is selected or none is found below it, and the search does not wrap
        /// around.
        /// </summary>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = lbLogbookItems.SelectedItem as LogbookValue;

            if (selectedItem != null)
            {
                for (int i = mValues.IndexOf(selectedItem) + 1; i < mValues.Count; i++)
                {
                    if (mValues[i].HighLighted)
                    {
                        lbLogbookItems.SelectedItem = mValues[i];
                        lbLogbookItems.ScrollIntoView(mValues[i]);
                        break;
                    }
                }
            }
        }
    }
}
