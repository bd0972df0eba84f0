/*
 * Downloads the full parameter set from the connected panel over the serial link and stores it as
 * the current parameters. The constructor stops the heartbeat, clears the serial buffer, sends the
 * download request and starts a 5-second watchdog. Each PcConfig group packet with code 0x23
 * restarts the watchdog and is checked against a minimum length for its page. The page is taken
 * from its first body byte, decoded into mParameter and acknowledged. Page 2 ends the transfer: it
 * stops the watchdog and spinner, enables OK and, if the docu chunks were complete, parses them
 * and saves a clone. Closing stops the timer and restarts the heartbeat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MisaVia;
using MisaVia.Detector.NVM;
using MisaVia.Protocol;
using MD2400SA.Data;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using MD2400SA.Utilities;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowDownload : WindowLanguage
    {
        /// <summary>
        /// Number of the next docu chunk expected. It starts at 1 and advances only when that exact
        /// chunk arrives.
        /// </summary>
        private int mDocuPacketPointer;
        /// <summary>
        /// Starts true, so a download that sends no docu chunks still counts as complete.
        /// </summary>
        private bool mDocuComplete;
        private ParameterSA mParameter;
        /// <summary>
        /// Docu chunk payloads concatenated in arrival order and parsed once, when the last packet
        /// arrives.
        /// </summary>
        private List<byte> mDocuData;
        private DispatcherTimer mTimer;
        private DoubleAnimation mAnimation;

        public WindowDownload() : base(false, false)
        {
            InitializeComponent(); 

            // Set default values
            mDocuPacketPointer = 1;
            mDocuComplete = true;

            // Create parameters
            mParameter = new ParameterSA();
            mDocuData = new List<byte>();

            // Timer
            mTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 5) };
            mTimer.Tick += MTimer_Tick;

            // Animate loading image
            mAnimation = new DoubleAnimation(360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever };
            // The spinner rotates forever until the animation is replaced with null.
            imageRotation.BeginAnimation(RotateTransform.AngleProperty, mAnimation);

            // Stop heartbeat
            PcConfig.Instance.HeartBeat = false;

            // Clear old data
            PcConfig.Instance.Serial.ClearBuffer();

            // Request for parameter download
            PcConfig.Instance.Serial.Send(PcConfigSA.ParameterRequestDownload(0), (b) =>
            {
                // The data given to the callback is ignored; its only effect is to close the
                // window.
                TimeOutCallBack(b);
            });

            mTimer.Start();

            Closing += WindowDownload_Closing;
        }

        protected override void LanguageChanged(object sender)
        {
            Title = PcConfig.Instance.GetString("parameters_download");
            lblParameterInfo.Content = PcConfig.Instance
                .GetString("parameters_download_info");
            btnOk.Content = PcConfig.Instance.GetString("ok"); 
        }

        protected override void PacketReceived(object sender, SerialProtocolEventArgs e)
        {
            IoPacket ioPacket = new IoPacket(e.Packet);

            // Only group PcConfig with code 0x23 is handled. Every packet of that kind that passes
            // the length check is acknowledged with its code, including pages this switch does not
            // decode.
            if (ioPacket.Group == (byte)IoGroup.PcConfig)
            {
                if (ioPacket.Code == 0x23)
                {
                    // Reset timer (re-launch)
                    mTimer.Stop();
                    // Stop followed by Start restarts the full interval.
                    mTimer.Start();

                    // Body[0] is the page number. A packet that is empty or shorter than its page
                    // needs returns before decoding and is not acknowledged. For example, a page
                    // 13 body of 40 bytes is dropped because 52 are needed.
                    if (ioPacket.Body.Count == 0 ||
                        ioPacket.Body.Count < GetMinimumBodyLength(ioPacket.Body[0]))
                    {
                        return;
                    }

                    byte page = ioPacket.Body[0];

                    switch (page)
                    {
                        case 2:
                            // Last packet
                            mTimer.Stop();

                            // Passing null removes the animation, which stops the spinner.
                            imageRotation.BeginAnimation(RotateTransform.AngleProperty, null);

                            btnOk.IsEnabled = true;
                            // The flag is false only when a docu chunk was received and the final
                            // chunk was not. On success the docu bytes are parsed, LastReceived is
                            // stamped and a clone is handed to SetParameters, so later changes to
                            // mParameter do not reach the saved copy.
                            if (!mDocuComplete)
                            {
                                // Incomplete
                                lblParameterInfo.Content = PcConfig.Instance
                                    .GetString("error_parameters_not_complete");
                                lblParameterInfo.Foreground =
                                    new SolidColorBrush(System.Windows.Media.Colors.Red);
                            }
                            else
                            {
                                // Complete
                                lblParameterInfo.Content = PcConfig.Instance
                                    .GetString("parameter_download_succeed");

                                // Parse the docu data from list bytes
                                mParameter.Docu.Parse(mDocuData);

                                // Save last update date
                                mParameter.LastReceived = DateTime.Now;

                                // Save parameter
                                PcConfig.Instance.SetParameters(mParameter.CloneObject(),
                                    string.Empty, true);
                            }

                            break;

                        case 5:
                            // Page 5 layout: 20-byte strings at 1–20 and 21–40, then single bytes
                            // 41–49. Byte 43 and byte 46 are stored raw; the others become true
                            // only when equal to 1, so 2 gives false.
                            mParameter.CentralName = Utils.GetStringFromByteListSA(
                                ioPacket.Body.GetRange(1, 20));
                            mParameter.ProjectName = Utils.GetStringFromByteListSA(
                                ioPacket.Body.GetRange(21, 20));
                            mParameter.Buzzer = ioPacket.Body[41] == 1;
                            mParameter.SummerWinter = ioPacket.Body[42] == 1;
                            mParameter.CentralType = ioPacket.Body[43];
                            mParameter.AutomaticResetFault = ioPacket.Body[44] == 1;
                            mParameter.SilenceAlwaysService = ioPacket.Body[45] == 1;
                            mParameter.SireneControl = ioPacket.Body[46];
                            mParameter.ResetAlwaysPossible = ioPacket.Body[47] == 1;
                            mParameter.LevelTwoAlwaysControllable = ioPacket.Body[48] == 1;
                            mParameter.BuzzerAndGeneralAlarmRelay = ioPacket.Body[49] == 1;

                            break;

                        case 6:
                            // Page 6 carries two raw control bytes at 1 and 2.
                            mParameter.GeneralControl = ioPacket.Body[1];
                            mParameter.SilenceControl = ioPacket.Body[2];
                            break;

                        case 7:
                            // RepeatPanel1 is 1 only when Body[1] is 1. RepeatPanel2 is 2 when
                            // either Body[2] or Body[1] is 2, else 0. For example, Body[1]=2 and
                            // Body[2]=0 gives RepeatPanel1 0 and RepeatPanel2 2.
                            mParameter.RepeatPanel1 = ioPacket.Body[1] == 1 ? 1 : 0;
                            // Problem with value
                            mParameter.RepeatPanel2 = ioPacket.Body[2] == 2 ||
                                                      ioPacket.Body[1] == 2 ? 2 : 0;
                            // Bytes 3 to 9 are stored raw into the card, supply, EAM and SIA
                            // fields.
                            mParameter.RelayCard1 = ioPacket.Body[3];
                            mParameter.RelayCard2 = ioPacket.Body[4];
                            mParameter.ZoneCard1 = ioPacket.Body[5];
                            mParameter.ZoneCard2 = ioPacket.Body[6];
                            mParameter.SupplyCheck = ioPacket.Body[7];
                            mParameter.EAM = ioPacket.Body[8];
                            mParameter.SIA = ioPacket.Body[9];

                            break;

                        case 8:
                            // Page 8 layout: two 4-byte codes at 1–4 and 5–8, then a 16-byte
                            // string at 9–24, which is why 25 bytes are required.
                            mParameter.AccesCode1 = Utils.GetStringFromByteListSA(
                                ioPacket.Body.GetRange(1, 4));
                            mParameter.AccesCode2 = Utils.GetStringFromByteListSA(
                                ioPacket.Body.GetRange(5, 4));
                            mParameter.BlueTooth = Utils.GetStringFromByteListSA(
                                ioPacket.Body.GetRange(9, 16));
                            break;

                        case 9:
                            mParameter.EvacDirectSwitch = ioPacket.Body[1] == 1;
                            // The time is set only for hour below 24 and minute below 60; an
                            // out-of-range pair such as 25:10 leaves the previous value. The date
                            // part 1/1/1 is a placeholder that carries only hour and minute.
                            if (ioPacket.Body[2] < 24 && ioPacket.Body[3] < 60)
                            {
                                mParameter.EvacDirectTime =
                                    new DateTime(1, 1, 1, ioPacket.Body[2],
                                        ioPacket.Body[3], 0);
                            }
                            mParameter.EvacReactionTimeMinutes = ioPacket.Body[4];
                            break;

                        case 3:
                            // Page 3 builds one driver line. Flags merge Body[3..10] with the
                            // highest index first. Address merges Body[13] then Body[12].
                            // PositionRelay is little-endian, so 0x34 then 0x12 gives 0x1234.
                            // Enum.ToObject accepts byte values that are not defined members of
                            // ControlModule.
                            DriverLine d = new DriverLine
                            {
                                Control = ioPacket.Body[2],
                                Flags = Utils.MergeNibblesToInt(
                                    ioPacket.Body[10], ioPacket.Body[9], ioPacket.Body[8],
                                    ioPacket.Body[7], ioPacket.Body[6],
                                    ioPacket.Body[5], ioPacket.Body[4], ioPacket.Body[3]),
                                Module =
                                    (ControlModule)Enum.ToObject(
                                        typeof(ControlModule), ioPacket.Body[11]),
                                Address = Utils.MergeValue(ioPacket.Body[13],
                                    ioPacket.Body[12]),
                                Zone = ioPacket.Body[14],
                                PositionRelay = (ioPacket.Body[15]) | (ioPacket.Body[16] << 8)
                            };

                            // The default relay values are replaced by the 16 bytes at 17–32, the
                            // reason for the 33-byte minimum. Each page 3 packet appends a new
                            // driver without checking for an existing one.
                            d.RelayValues.Clear();
                            d.RelayValues.AddRange(ioPacket.Body.GetRange(17, 16));
                            d.CleanRelayValues();
                            mParameter.Drivers.Add(d);
                            break;

                        case 4:
                            // The mask is little-endian from Body[6] and Body[7], and only bits 0
                            // to 3 are tested. Each set bit i calls SetModuleValue with value i+1,
                            // so mask 0x05 sets values 1 and 3.
                            int value2 = (ioPacket.Body[6]) | (ioPacket.Body[7] << 8);

                            for (int i = 0; i < 4; i++)
                            {
                                if (Utils.CheckBit(value2, i))
                                {
                                    mParameter.Docu.SetModuleValue(ioPacket.Body[3],
                                        Utils.MergeValue(ioPacket.Body[2], ioPacket.Body[1]),
                                        i + 1,
                                        string.Empty,
                                        true);
                                }
                            }

                            break;

                        case 10:
                            // Body[1] is a 1-based zone number. Subtracting 1 and range-checking
                            // it means 0 or a number past the zone count is skipped without
                            // touching any zone.
                            if (!IsZoneIndex(ioPacket.Body[1] - 1))
                            {
                                break;
                            }

                            // Name comes from bytes 2–21; byte 22 and byte 23 are flags that are
                            // true only when equal to 1, and byte 24 is stored raw.
                            mParameter.Zones[ioPacket.Body[1] - 1].Name =
                                Utils.GetStringFromByteListSA(ioPacket.Body.GetRange(2, 20));
                            mParameter.Zones[ioPacket.Body[1] - 1].Sprinkler =
                                ioPacket.Body[22] == 1;
                            mParameter.Zones[ioPacket.Body[1] - 1].ZoneFault =
                                ioPacket.Body[23] == 1;
                            mParameter.Zones[ioPacket.Body[1] - 1].Resistance =
                                ioPacket.Body[24];
                            break;

                        case 11:
                            // EvacDelayed is true whenever the connected version equals 1.4,
                            // whatever Body[23] holds; otherwise it needs Body[23] to be 1.
                            Group g = new Group(ioPacket.Body[1])
                            {
                                Name = Utils.GetStringFromByteListSA(
                                    ioPacket.Body.GetRange(2, 20)),
                                Control = ioPacket.Body[22],
                                EvacDelayed = PcConfig
                                    .Instance.ConnectedVersion == 1.4 ||
                                              ioPacket.Body[23] == 1
                            };

                            // Groups with an empty name are not added, so the list holds only
                            // named groups. Levels follow the same rule below.
                            if (!string.IsNullOrEmpty(g.Name))
                            {
                                mParameter.Groups.Add(g);
                            }
                            break;

                        case 12:
                            // Each threshold merges a byte pair with the higher index first, for
                            // example Body[24] then Body[23]. ThreshHoldMax merges the four bytes
                            // 35 to 38 the same way.
                            Level level = new Level(ioPacket.Body[1])
                            {
                                Name = Utils.GetStringFromByteListSA(
                                    ioPacket.Body.GetRange(2, 20)),
                                Type = ioPacket.Body[22],
                                ThreshHold2 = Utils.MergeNibbles(
                                    ioPacket.Body[24], ioPacket.Body[23]),
                                ThreshHold3 = Utils.MergeNibbles(
                                    ioPacket.Body[26], ioPacket.Body[25]),
                                ThreshHold4 = Utils.MergeNibbles(
                                    ioPacket.Body[28], ioPacket.Body[27]),
                                ThreshHold5 = Utils.MergeNibbles(
                                    ioPacket.Body[30], ioPacket.Body[29]),
                                ThreshHold6 = Utils.MergeNibbles(
                                    ioPacket.Body[32], ioPacket.Body[31]),
                                ThreshHold7 = Utils.MergeNibbles(
                                    ioPacket.Body[34], ioPacket.Body[33]),
                                ThreshHoldMax = Utils.MergeNibblesToShort(
                                    ioPacket.Body[38], ioPacket.Body[37],
                                    ioPacket.Body[36], ioPacket.Body[35])
                            };

                            if (!string.IsNullOrEmpty(level.Name))
                            {
                                mParameter.Levels.Add(level);
                            }
                            break;

                        case 13:
                            // Page 13 builds a detector from the address in Body[1..2] and zone
                            // Body[3]. Group and Level add 1 to the received byte, so 0 becomes 1.
                            // Body[15] bits 0, 1 and 2 give the three flags. The name is the 28
                            // bytes at 22–49. The type is the first entry returned for the value
                            // in Body[4..7] and Body[51].
                            Detector newDetector = new Detector(
                                Utils.MergeValue(ioPacket.Body[2], ioPacket.Body[1]),
                                ioPacket.Body[3])
                            {
                                Behaviour =
                                    (DetectorBehaviour)Enum.ToObject(
                                        typeof(DetectorBehaviour), ioPacket.Body[8]),
                                Group = ioPacket.Body[9] + 1,
                                Scans = ioPacket.Body[10],
                                EvacIntervention = ioPacket.Body[11],
                                Level = ioPacket.Body[12] + 1,
                                Active = ioPacket.Body[13] == 1,
                                LED = ioPacket.Body[14] == 1,
                                Wireless = Utils.CheckBit(ioPacket.Body[15], 0),
                                IS = Utils.CheckBit(ioPacket.Body[15], 1),
                                CustomerCodeDetection = Utils.CheckBit(ioPacket.Body[15], 2),
                                DetectorDependancyDetector = Utils.MergeValue(
                                    ioPacket.Body[17],
                                    ioPacket.Body[16]),
                                DetectorDependancyZone = ioPacket.Body[18],
                                GroupDependant = ioPacket.Body[19],
                                SireneGroupNumber = ioPacket.Body[20],
                                TimeOutService = ioPacket.Body[21],
                                Name = Utils.GetStringFromByteListSA(
                                    ioPacket.Body.GetRange(22, 28)),
                                Control = ioPacket.Body[50],
                                Type = PcConfig.Instance.GetDetectorType(
                                    Utils.MergeNibblesToShort(
                                        ioPacket.Body[7], ioPacket.Body[6],
                                        ioPacket.Body[5], ioPacket.Body[4]), true, ioPacket.Body[51])[0]
                            };

                            // The detector is kept only when its behaviour is not NoResponse and
                            // its zone number maps to an existing zone; otherwise it is dropped.
                            if (newDetector.Behaviour != DetectorBehaviour.NoResponse &&
                                IsZoneIndex(ioPacket.Body[3] - 1))
                            {
                                mParameter.Zones[ioPacket.Body[3] - 1].Detectors.Add(newDetector);
                            }

                            break;

                        case 16:
                            // Page 16 finds the zone by its Number and the detector by address.
                            // NVM data therefore only lands on detectors added by an earlier page
                            // 13 packet; otherwise it is ignored.
                            Zone z = mParameter.Zones.FirstOrDefault((zone) => zone.Number == ioPacket.Body[3]);

                            if (z != null)
                            {
                                Detector loopDetector =
                                    z.Detectors.FirstOrDefault((detector) => detector.Address ==
                                                                              Utils.MergeValue(
                                                                                  ioPacket.Body[2],
                                                                                  ioPacket.Body[1]));

                                if (loopDetector != null)
                                {
                                    if (loopDetector.Type.NVM != null)
                                    {
                                        // The 4-byte mask selects NVM slots. For each set bit i
                                        // below PAGE_SIZE, the value merges Body[10+2i] and
                                        // Body[9+2i] and is written to page Body[4], slot i. The
                                        // index check is needed because the 9-byte minimum only
                                        // covers the mask; for example, slot 0 reads bytes 9 and
                                        // 10.
                                        int val = Utils.MergeNibblesToShort(ioPacket.Body[8], ioPacket.Body[7],
                                            ioPacket.Body[6], ioPacket.Body[5]);

                                        for (int i = 0; i < SoteriaNVM.PAGE_SIZE; i++)
                                        {
                                            if (Utils.CheckBit(val, i) &&
                                                10 + (i * 2) < ioPacket.Body.Count)
                                            {
                                                loopDetector.Type.NVM.SetValue(ioPacket.Body[4], i,
                                                    Utils.MergeNibbles(ioPacket.Body[10 + (i * 2)],
                                                        ioPacket.Body[9 + (i * 2)]), 0);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A detector type without NVM is reported only in
                                        // developer mode; its values are discarded.
                                        if (PcConfig.Instance.Developer)
                                        {
                                            Trace.WriteLine(
                                                $"NVM Issue : {loopDetector.Zone}.{loopDetector.Address}");
                                        }
                                    }
                                }
                            }

                            break;

                        case 14:
                            // Page 14 carries docu chunks: Body[1] is the chunk number, Body[2]
                            // the last chunk number and bytes 3–102 the data. Any chunk clears the
                            // flag, and only the expected chunk is appended. For example, with a
                            // last chunk of 3 and chunk 2 lost, chunk 3 does not match pointer 2,
                            // so the flag stays false.
                            mDocuComplete = false;

                            if (mDocuPacketPointer == ioPacket.Body[1])
                            {
                                // Requested packet only
                                mDocuData.AddRange(ioPacket.Body.GetRange(3, 100));

                                if (mDocuPacketPointer == ioPacket.Body[2])
                                {
                                    mDocuComplete = true;
                                }

                                mDocuPacketPointer++;
                            }

                            break;

                        // Page 1 carries nothing to store; it is only acknowledged.
                        case 1:
                            break;
                    }

                    // Send acknowledge
                    PcConfig.Instance.Serial.Send(PcConfigSA.Acknowledge(ioPacket.Code, 0));
                }
            }
        }

        private bool IsZoneIndex(int index)
        {
            // Validates a zero-based zone index against the current zone list, so negative values
            // from a received 0 are rejected.
            return index >= 0 && index < mParameter.Zones.Count();
        }

        /// <summary>
        /// Each minimum is one past the highest body index its page decoder reads; for example,
        /// page 13 reads up to Body[51], so it needs 52. The default of 1 covers pages that read
        /// only Body[0].
        /// </summary>
        private static int GetMinimumBodyLength(byte page)
        {
            switch (page)
            {
                case 3: return 33;
                case 4: return 8;
                case 5: return 50;
                case 6: return 3;
                case 7: return 10;
                case 8: return 25;
                case 9: return 5;
                case 10: return 25;
                case 11: return 24;
                case 12: return 39;
                case 13: return 52;
                case 14: return 103;
                case 16: return 9;
                default: return 1;
            }
        }

        private void WindowDownload_Closing(object sender, CancelEventArgs e)
        {
            // Stopping the timer keeps a later Tick from updating a closed window. The heartbeat
            // is restored whichever way the window closes.
            mTimer.Stop();

            // Start hearbeat
            PcConfig.Instance.HeartBeat = true;
        }

        private void MTimer_Tick(object sender, EventArgs e)
        {
            // The timeout stops itself and leaves whatever was decoded unsaved, since saving
            // happens only on page 2.
            mTimer.Stop();
            lblParameterInfo.Content = PcConfig.Instance
                .GetString("error_parameters_timeout");
            lblParameterInfo.Foreground =
                new SolidColorBrush(System.Windows.Media.Colors.Red);
            btnOk.IsEnabled = true;
            imageRotation.BeginAnimation(RotateTransform.AngleProperty, null);
        }

        private void TimeOutCallBack(List<byte> data)
        {
            // Closes the window for any data passed in.
            Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
