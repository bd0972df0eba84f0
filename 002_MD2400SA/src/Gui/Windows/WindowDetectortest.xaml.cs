/*
 * Runs a detector test over the serial link and shows its progress. The user picks zones, and
 * start/stop sends a test command for each selected zone. Once every selected zone has confirmed,
 * the window polls analog values one detector at a time, in a round-robin. PacketReceived updates
 * the shared mValues list (one entry per detector in the selected ranges) and the mResult list
 * (one entry per alarmed detector). A one-minute DispatcherTimer counts down and ends the test at
 * zero. mStarted gates most packet handling as well as closing and restarting, and SaveResults
 * splits the results into printable pages.
 */
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.UserControls;
using MD2400SA.Utilities;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MD2400SA.Gui.Windows
{
	public partial class WindowDetectortest : WindowLanguage
	{
		#region PRIVATE_MEMBERS

		/// <summary>
		/// True while the PC side treats the test as running; only SetDetectorTestPC changes it.
		/// </summary>
		private bool mStarted;

		/// <summary>
		/// Reset on every start and set after SaveResults prints, so closing or restarting with
		/// unprinted results asks to save them first.
		/// </summary>
		private bool mSaved;

		/// <summary>
		/// Index in mValues of the detector being polled; -1 right after a start, so the first
		/// AskNext lands on index 0 and skips clearing a previous entry.
		/// </summary>
		private int mPointer;

		/// <summary>
		/// Minutes left in the test; each timer tick decrements it, and a start resets it to
		/// mTimerMaxCount.
		/// </summary>
		private int mTimerCount;

		private int mTimerMaxCount;

		/// <summary>
		/// Zone ranges read by index elsewhere (mRange[0], mRange[1]), so their order matters;
		/// Start/Stop come from the panel, Selected from the zone combo, Confirmed/Fault from start
		/// replies.
		/// </summary>
		private List<DetectorRange> mRange;

		/// <summary>
		/// Detector-type control settings, filled the first time btnControls_Click runs and
		/// replaced when its dialog returns true.
		/// </summary>
		private DetectorTestControls mControls;

		private List<SortValue> mSorting;

		/// <summary>
		/// Rebuilt on every start from the selected ranges and bound to the analog field.
		/// </summary>
		private ObservableCollection<DetectorAnalog> mValues;

		/// <summary>
		/// Sort replaces this instance, so code must read the field again rather than keep an
		/// earlier reference.
		/// </summary>
		private ObservableCollection<DetectortestResult> mResult;

		private UserControlHome mHome;

		private DispatcherTimer mTimer;

		#endregion // PRIVATE_MEMBERS

		#region CONSTRUCTORS

		/// <summary>
		/// The window stays disabled until the periphery reply
		/// (READ_FIRMWARE_VERSION_CAP_CODE_DATE) or TimeOutCallBackPeriphery fills the zone combo
		/// and enables it.
		/// </summary>
		public WindowDetectortest(UserControlHome home) : base(true, false)
		{
			InitializeComponent();

			// Init members.
			mStarted = false;
			mSaved = false;
			mPointer = 0;
			mTimerCount = 0;
			// The count is a number of one-minute ticks; version 1.4 gets the shorter one.
			mTimerMaxCount = (PcConfig.Instance.ConnectedVersion == 1.4) ? 235 : 479;
			mRange = new List<DetectorRange>();
			mControls = new DetectorTestControls();
			mSorting = new List<SortValue>();
			mValues = new ObservableCollection<DetectorAnalog>();
			mResult = new ObservableCollection<DetectortestResult>();
			mHome = home;
			mTimer = new DispatcherTimer();
			// TimeSpan(0, 1, 0) is one minute, so mTimerCount is in minutes.
			mTimer.Interval = new TimeSpan(0, 1, 0);
			mTimer.Tick += MTimer_Tick;

			// Combo.
			cbZoneFilter.DisplayMemberPath = "Name";
			// Analog field.
			mField.Values = mValues;
			mField.Purpose = AnalogPurpose.DETECTORTEST;
			mField.AddFilter();
			mField.AddFilter();
			// Ranges.
			mRange.Add(new DetectorRange(1, true));
			mRange.Add(new DetectorRange(2, false));
			// Sorting.
			mSorting.Add(new SortValue(SortDetectorTest.FOLLOWING_NUMBER, "follow_number"));
			mSorting.Add(new SortValue(SortDetectorTest.ZONE, "zone"));
			cbSort.ItemsSource = mSorting;
			cbSort.DisplayMemberPath = "Name";
			// Sort and SaveResults cast SelectedItem with the null-forgiving operator, so a
			// selection must exist from here on.
			cbSort.SelectedIndex = 0;

			// Results list.
			lbResult.ItemsSource = mResult;

			// Filter.
			ucFilter.FilterChanged += UcFilter_FilterChanged;
			ucFilter.HideRemove();

			SetTimerGui(false);

			// On timeout TimeOutCallBackPeriphery offers both zones, because the loop-2 flag is
			// unknown.
			PcConfig.Instance.Serial.Send(PcConfigSA.AskPeriphery(), 10, 1, TimeOutCallBackPeriphery, RetryCallBack);

			IsEnabled = false;

			Closing += WindowDetectortest_Closing;
		}

		/// <summary>
		/// Refuses to close while a test runs. With unprinted results, Yes prints and then closes,
		/// No closes without printing, and Cancel keeps the window open.
		/// </summary>
		private void WindowDetectortest_Closing(object? sender, CancelEventArgs e)
		{
			if (mStarted == true)
			{
				MessageBox.Show(PcConfig.Instance.GetString("detectortest_busy_error"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
				e.Cancel = true;
			}
			else if (mResult.Count > 0 && mSaved == false)
			{
				MessageBoxResult result = MessageBox.Show(PcConfig.Instance.GetString("warning_detectortest_report"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
				if (result == MessageBoxResult.Cancel)
				{
					e.Cancel = true;
				}
				else if (result == MessageBoxResult.Yes)
				{
					SaveResults();
				}
			}
		}

		#endregion // CONSTRUCTORS

		#region PROTECTED_METHODS

		// Inherited from WindowLanguage
		protected override void CentralConnected(object? sender, bool i)
		{
			base.CentralConnected(sender, i);
			// When idle, the start button follows the connection. During a test, HeartBeat is the
			// inverse of the connection state.
			if (mStarted == false)
			{
				btnStartStop.IsEnabled = i;
			}
			else
			{
				PcConfig.Instance.HeartBeat = !i;
			}
		}

		// Inherited from WindowLanguage
		protected override void TechnicianChanged(object? sender, TechnicianModeSA i)
		{
		}

		// Inherited from WindowLanguage
		protected override void LanguageChanged(object? sender)
		{
			Title = PcConfig.Instance.GetString("detectortest");
			lblSelection.Content = PcConfig.Instance.GetString("selection");
			lblFunction.Content = PcConfig.Instance.GetString("function");
			lblFilter.Content = PcConfig.Instance.GetString("filter");
			lblSort.Content = PcConfig.Instance.GetString("sort");
			cbSort.Items.Refresh();
			lblZone.Content = PcConfig.Instance.GetString("zone");
			lblResults.Content = PcConfig.Instance.GetString("result");
			// SetDetectorTestPC calls this method after changing mStarted, which keeps this
			// caption in step with the state.
			btnStartStop.Content = PcConfig.Instance.GetString((mStarted == true) ? "stop" : "start");
			btnControls.Content = PcConfig.Instance.GetString("control");
			lblBtnExportTxt.Text = PcConfig.Instance.GetString("export");
			ttControls.Content = PcConfig.Instance.GetString("controls_detector_test_tt");
			ttStartStop.Content = PcConfig.Instance.GetString("detector_test_start_stop_tt");
			ttExport.Content = PcConfig.Instance.GetString("detector_test_export_tt");
		}

		// Inherited from WindowLanguage
		protected override void PacketReceived(object? sender, SerialProtocolEventArgs i)
		{
			IoPacket packet = new IoPacket(i.Packet);
			// Only BUCKET_BRIGADE packets are handled; each case reads fixed offsets of the body.
			if (packet.Group == (byte)IoFuncGroup.BUCKET_BRIGADE)
			{
				switch (packet.Code)
				{
					case (byte)BucketBrigade.RX_CONFIGURATION_DEVICE_VERSION_PANEL_SW:
						{
							// Center shows with the new software version the VOICE button.
							if (packet.Body[(int)BucketBrigadeGroup85.OFFSET_SMTD] == (byte)'H')
							{
								// Passing mStarted sends the analog stop command only if polling
								// was active.
								SetDetectorTestPC(false, mStarted);
							}
							// If started then start call analog.
							else if (packet.Body[(int)BucketBrigadeGroup85.OFFSET_SMTD] == (byte)'I' && mStarted == true)
							{
								// The 'I' reply starts polling only while a test runs;
								// StartAskAnalog sends the first request and refreshes the
								// counter.
								StartAskAnalog();
							}
							break;
						}
					case (byte)BucketBrigade.READ_DC75_ZONE_DETECTORS_FOR_LEDS_CHANGED:
						{
							StringBuilder sb = new StringBuilder();
							bool error = false;
							sb.AppendLine(PcConfig.Instance.GetString("error_detectortest"));
							// Each body byte from DETECTOR_MULTI_OFFSET carries four detector
							// bits, and byte i2, bit j2 maps to detector i2*4+j2+1; for example
							// byte 2 bit 1 gives detector 10. Every set bit is listed, and its
							// entry in the OFFSET_SMTD zone is marked STILL_ALARM, which
							// CheckDetectorTestCount leaves out of the total.
							for (int i2 = 0; i2 < ProtocolConstants.DETECTOR_INFO_BYTE_SIZE; i2++)
							{
								for (int j2 = 0; j2 < 4; j2++)
								{
									if (Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup85.DETECTOR_MULTI_OFFSET + i2], j2) == true)
									{
										int detector = i2 * 4 + j2 + 1;
										error = true;
										sb.AppendLine($"{PcConfig.Instance.GetString("detector")} {detector}");
										DetectorAnalog? detectorAnalog = mValues.FirstOrDefault((da) => da.Detector == detector && da.Zone == packet.Body[(int)BucketBrigadeGroup85.OFFSET_SMTD]);
										if (detectorAnalog != null)
										{
											detectorAnalog.Marked = AnalogMarker.STILL_ALARM;
										}
									}
								}
							}
							if (error == true)
							{
								MessageBox.Show(sb.ToString(), PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
							}
							// Confirms the next selected range without a fault;
							// SetDetectorTestConfirmed needs a selected, unconfirmed range to
							// exist.
							SetDetectorTestConfirmed(false);
							break;
						}
					case (byte)BucketBrigade.READ_DAYLIGHT_3_ENABLE_DAYLIGHT_COMPENSATION:
						{
							// During a test, a zero in this byte stops only the PC side for the
							// selected range whose zone equals the OFFSET_EVAC_TIME byte. No fault
							// check runs and no packets go out, so the call ends in
							// SetDetectorTestPC(false, true).
							if (mStarted == true && packet.Body[(int)BucketBrigadeGroup72.OFFSET_DAYLIGHT_COMPENSATION] == 0)
							{
								SetDetectorTestCentral(false, r => r.Selected && r.Zone == packet.Body[(int)BucketBrigadeGroup72.OFFSET_EVAC_TIME], false, false);
							}
							break;
						}
					case (byte)BucketBrigade.READ_DC50_GROUPS_ZONE_3_ENABLE_SMOKE_CONTROL:
						{
							// Before polling, the reply confirms the next range as faulted. That
							// can itself trigger the stop of the non-faulted ranges once all of
							// them have replied. During a test, it stops every selected range with
							// fault checking.
							if (mStarted == false)
							{
								SetDetectorTestConfirmed(true);
							}
							else
							{
								SetDetectorTestCentral(false, r => r.Selected, true, true);
							}
							// The PC side always stops here without sending the analog command.
							SetDetectorTestPC(false, false);
							MessageBox.Show(PcConfig.Instance.GetString("warning_detectortest_busy"), PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
							break;
						}
					case (byte)BucketBrigade.READ_DC70_GROUPS_TIME_GENERAL_3_DAY_IN_WEEK:
						{
							MessageBox.Show(PcConfig.Instance.GetString("detectortest_unfinished_error"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
							// Re-enables the start button, and keeps the zone combo and export
							// disabled.
							SetGuiDetectorTest(true);
							break;
						}
					case (byte)BucketBrigade.READ_MAINTENANCE_DC78_AVERAGE_RANGE_ZONE_1:
						{
							// Replies for a zone not in mRange are ignored; Start comes from body
							// bytes 1 and 0, Stop from bytes 3 and 2.
							DetectorRange? range = mRange.FirstOrDefault((r) => r.Zone == packet.Body[(int)BucketBrigadeGroup78.OFFSET_ZONE]);
							if (range != null)
							{
								range.Start = Utils.MergeValue(packet.Body[1], packet.Body[0]);
								range.Stop = Utils.MergeValue(packet.Body[3], packet.Body[2]);
							}
							break;
						}
					case (byte)BucketBrigade.READ_DC69_LEDS_CHANGED:
						{
							if (mStarted == true)
							{
								// Matches the reply to a polled entry by the address merged from
								// the HIGH and LOW bytes and by zone.
								DetectorAnalog? detectorAnalog = mValues.FirstOrDefault((da) => da.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_HIGH],
									packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_LOW]) &&
									da.Zone == packet.Body[(int)BucketBrigadeGroup69.OFFSET_ZONE]);
								if (detectorAnalog != null)
								{
									// A reply arrived, so the fault flag that a timeout set in
									// AskNext is cleared.
									detectorAnalog.ScannedFault = false;
									detectorAnalog.Visible = mField.CheckFilter(detectorAnalog);

									// The analog value arrives as three ASCII characters, trimmed
									// of ProtocolConstants.TRIMCHARS before int.Parse.
									string analog = Encoding.ASCII.GetString(packet.Body.GetRange((int)BucketBrigadeGroup69.OFFSET_READ_ANALOG_PURPOSE1_1, 3).ToArray()).Trim(ProtocolConstants.TRIMCHARS);
									detectorAnalog.SetAnalogValueLevel(int.Parse(analog), packet.Body[(int)BucketBrigadeGroup69.OFFSET_SENSITIVITY], false);
									detectorAnalog.AbsentProgram = Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS], (int)DetectorLeds.ABSENT_PROGRAM);
									// Bit 0 of the LEDs byte decides presence; the later fields
									// are updated only for present detectors, so the others keep
									// their previous values.
									detectorAnalog.Present = (Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS], 0) ? PresentValue.YES : PresentValue.NO);

									if (detectorAnalog.Present == PresentValue.YES)
									{
										detectorAnalog.IsolatorOpen = Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS], (int)DetectorLeds.ISOLATOR_OPEN);
										detectorAnalog.Drift = Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS], (int)DetectorLeds.DRIFT);

										// Not need to check if present == NOT_PROGRAM
										if (detectorAnalog.AbsentProgram == false)
										{
											detectorAnalog.Group = packet.Body[(int)BucketBrigadeGroup69.OFFSET_CIE_INTERVAL];
											detectorAnalog.InAlarm = Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS], (int)DetectorLeds.IN_ALARM);
											detectorAnalog.TestAlarm = Utils.CheckBit(packet.Body[(int)BucketBrigadeGroup69.OFFSET_LEDS], (int)DetectorLeds.TEST_ALARM);
											// A non-zero OUT_SERVICE byte means in service, hence
											// the negation.
											detectorAnalog.OutService = !Convert.ToBoolean(packet.Body[(int)BucketBrigadeGroup69.OFFSET_OUT_SERVICE]);
											detectorAnalog.InTest = Convert.ToBoolean(packet.Body[(int)BucketBrigadeGroup69.OFFSET_IN_TEST]);

											DetectortestResult? res = mResult.FirstOrDefault((dtr) => dtr.Zone == packet.Body[(int)BucketBrigadeGroup69.OFFSET_ZONE] &&
												dtr.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_HIGH], packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_LOW]));
											if (res != null)
											{
												// ReAlarm is set when a confirmed result's detector
												// goes back into test alarm, and cleared when test
												// alarm drops.
												if (res.Confirmed == true && res.ReAlarm == false && detectorAnalog.TestAlarm == true)
												{
													res.ReAlarm = true;
												}
												else if (res.ReAlarm == true && detectorAnalog.TestAlarm == false)
												{
													res.ReAlarm = false;
												}
											}
										}
									}
								}
								// Polling advances only when the reply matches the entry at
								// mPointer. Replies for other detectors update their values
								// without moving the pointer, and a lost reply advances through
								// TimeOutCallBackAnalog.
								if (Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_HIGH], packet.Body[(int)BucketBrigadeGroup69.OFFSET_DETECTOR_LOW]) == mValues[mPointer].Detector &&
									packet.Body[(int)BucketBrigadeGroup69.OFFSET_ZONE] == mValues[mPointer].Zone)
								{
									AskNext(false);
								}
							}
							break;
						}
					case (byte)BucketBrigade.READ_DC71_ISOLATORS_CHANGED:
						{
							// Only the first alarm for each zone/detector pair creates a result;
							// later ones are ignored.
							if (mResult.Any((dtr) => dtr.Zone == packet.Body[(int)BucketBrigadeGroup71.OFFSET_ZONE] &&
								dtr.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_HIGH], packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_LOW])) == false)
							{
								// This may ready a detector-type control and ask for the
								// technician mode; the reply is handled in
								// SET_ACTIVATE_CONTROL_TECHNICIAN_MODE.
								this.DoDetectorControl(Utils.MergeValue(
									packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_HIGH],
									packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_LOW]),
									packet.Body[(int)BucketBrigadeGroup71.OFFSET_ZONE]);

								// The sequence number is parsed from three ASCII bytes, and the
								// time is merged from the HH and MM bytes. Both name arguments
								// fall back to an empty string when the detector is not in
								// mValues.
								mResult.Add(new DetectortestResult(packet.Body[(int)BucketBrigadeGroup71.OFFSET_ZONE],
									Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_HIGH], packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_LOW]),
									int.Parse(Encoding.ASCII.GetString(packet.Body.GetRange((int)BucketBrigadeGroup71.OFFSET_SEQUENTIAL_NUMBER, 3).ToArray())),
									Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup71.OFFSET_TIME_HH], packet.Body[(int)BucketBrigadeGroup71.OFFSET_TIME_MM]),
									mValues.FirstOrDefault((val) => val.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_HIGH],
										packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_LOW]) && val.Zone == packet.Body[(int)BucketBrigadeGroup71.OFFSET_ZONE])?.NameSingle ?? string.Empty,
											mValues.FirstOrDefault((val) => val.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_HIGH],
												packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_LOW]) && val.Zone == packet.Body[(int)BucketBrigadeGroup71.OFFSET_ZONE])?.NameSingle ?? string.Empty));
								// The filter check reads the last item, which is the one just
								// added. Sort() below reorders the list afterwards.
								mResult[mResult.Count - 1].Visible = ucFilter.CheckValue(mResult[mResult.Count - 1]).Item2;

								DetectorAnalog? detectorAnalog = mValues.FirstOrDefault((da) => da.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_HIGH],
									packet.Body[(int)BucketBrigadeGroup71.OFFSET_DETECTOR_LOW]) &&
									da.Zone == packet.Body[(int)BucketBrigadeGroup71.OFFSET_ZONE]);
								if (detectorAnalog != null)
								{
									// Marked entries other than NONE count as done in the
									// "done/total" figure.
									detectorAnalog.Marked = AnalogMarker.ALARM_ON;
									CheckDetectorTestCount();
								}

								// Re-sorting builds a new mResult collection and rebinds the list
								// box.
								Sort();
							}
							break;
						}
					case (byte)BucketBrigade.READ_DC72_ISOLATORS_NORMALIZED:
						{
							// Only detectors that already have a result are confirmed.
							// SetDetectorTestCentral treats unconfirmed results, combined with
							// detectors still in test alarm, as an unfinished test.
							if (mResult.Any((dtr) => dtr.Zone == packet.Body[(int)BucketBrigadeGroup72.OFFSET_ZONE] &&
								dtr.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup72.OFFSET_DETECTOR_HIGH],
								packet.Body[(int)BucketBrigadeGroup72.OFFSET_DETECTOR_LOW])) == true)
							{
								mResult.FirstOrDefault((dtr) => dtr.Zone == packet.Body[(int)BucketBrigadeGroup73.OFFSET_ZONE] &&
									dtr.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup73.OFFSET_DETECTOR_HIGH],
									packet.Body[(int)BucketBrigadeGroup73.OFFSET_DETECTOR_LOW]))!.Confirmed = true;

								DetectorAnalog? detectorAnalog = mValues.FirstOrDefault((da) => da.Detector == Utils.MergeValue(packet.Body[(int)BucketBrigadeGroup73.OFFSET_DETECTOR_HIGH],
									packet.Body[(int)BucketBrigadeGroup73.OFFSET_DETECTOR_LOW]) &&
									da.Zone == packet.Body[(int)BucketBrigadeGroup73.OFFSET_ZONE]);
								if (detectorAnalog != null)
								{
									detectorAnalog.Marked = AnalogMarker.ALARM_OFF;
									CheckDetectorTestCount();
								}
							}
							break;
						}
					case (byte)BucketBrigade.READ_FIRMWARE_VERSION_CAP_CODE_DATE:
						{
							IsEnabled = true;
							// Zone 2 is offered only when the loop-2 byte equals 1.
							bool secondLoop = packet.Body[(int)BucketBrigadeGroup84.OFFSET_IS_LOOP_2_ACTIVE] == 1;

							cbZoneFilter.Items.Clear();
							cbZoneFilter.Items.Add(new DetectortestRange($"{PcConfig.Instance.GetString("zone")} 1", new List<int>() { 1 }));
							if (secondLoop == true)
							{
								cbZoneFilter.Items.Add(new DetectortestRange($"{PcConfig.Instance.GetString("zone")} 2", new List<int>() { 2 }));
							}

							cbZoneFilter.SelectedIndex = 0;
							break;
						}
					case (byte)BucketBrigade.SET_ACTIVATE_CONTROL_TECHNICIAN_MODE:
						{
							TechnicianModeSA mode = (TechnicianModeSA)packet.Body[(int)BucketBrigadeGroup91.OFFSET_TECHNICIAN_MODE];
							// Controls readied by DoDetectorControl are activated only once the
							// panel reports BASIC or ADVANCED mode.
							if (mode == TechnicianModeSA.BASIC || mode == TechnicianModeSA.ADVANCED)
							{
								ApplyDetectorControl();
							}
							break;
						}
				}
			}
		}

		#endregion // PROTECTED_METHODS

		#region PRIVATE_METHODS

		private void MTimer_Tick(object? sender, EventArgs e)
		{
			// The value is decremented before the check, so a start value of N ends the test after
			// N ticks; with N = 3 the label shows 2, then 1, and the third tick stops it.
			mTimerCount--;
			if (mTimerCount == 0)
			{
				mTimer.Stop();
				// Send command to stop detector test.
				SetDetectorTestCentral(false, r => r.Selected, false, true);
				// Set technician mode to OFF.
				PcConfig.Instance.Serial.Send(PcConfigSA.SetTechnicianMode(TechnicianModeSA.OFF));
			}
			else
			{
				SetTimerGui(true);
			}
		}

		/// <summary>
		/// Reapplies the filter to every result, then re-sorts; Sort rebinds the list so the new
		/// visibility is shown.
		/// </summary>
		private void UcFilter_FilterChanged(object? sender)
		{
			foreach (var item in mResult)
			{
				item.Visible = ucFilter.CheckValue(item).Item2;
			}
			Sort();
		}

		/// <summary>
		/// Moves polling to the next detector in a round-robin. It clears Polling on the current
		/// entry, and when called from a timeout (fault true) it marks that entry ScannedFault. It
		/// then steps forward at least once, wrapping to 0, and stops only on an entry whose
		/// Present is not NOT_AVAILABLE. Example: with 3 entries, pointer 2 and entry 0
		/// NOT_AVAILABLE, the pointer goes 0 and then 1.
		/// </summary>
		private void AskNext(bool fault)
		{
			if (mValues.Count > 0 && mStarted == true)
			{
				if (mPointer != -1)
				{
					mValues[mPointer].Polling = false;
					// Only was asked if is centered out polling (not visible).
					if (fault == true)
					{
						mValues[mPointer].ScannedFault = true;
					}
				}
				bool first = false;
				while (first == false || mValues[mPointer].Present == PresentValue.NOT_AVAILABLE)
				{
					first = true;
					mPointer++;
					if (mPointer == mValues.Count)
					{
						mPointer = 0;
					}
				}
				mValues[mPointer].Polling = true;
				mField.Scanning = $"{PcConfig.Instance.GetString("zone")} {mValues[mPointer].Zone} {PcConfig.Instance.GetString("detector")} {mValues[mPointer].Detector}";
				// A timeout calls AskNext(true), so a silent detector is flagged and polling
				// continues.
				PcConfig.Instance.Serial.Send(PcConfigSA.AskAnalogValue(mValues[mPointer].Zone, mValues[mPointer].Detector), 5, 1, TimeOutCallBackAnalog, RetryCallBack);
			}
		}

		/// <summary>
		/// Shows "done/total" only when CheckParametersDownload(true) reports the parameters as
		/// present, and otherwise clears the label. The total counts entries whose parameter
		/// detector exists, is active and is not INTERFACE, minus the STILL_ALARM entries. Example:
		/// 20 such detectors, 2 still in alarm and 5 marked give "5/18".
		/// </summary>
		private void CheckDetectorTestCount()
		{
			string count = string.Empty;
			if (PcConfig.Instance.CheckParametersDownload(true).Item1 == true)
			{
				int select = mValues.Count((d) => d.Marked != AnalogMarker.NONE);
				int all = 0;
				foreach (DetectorAnalog val in mValues)
				{
					Detector? det = PcConfig.Instance.Parameters.DetectorExist(val.Zone, val.Detector);
					if (det != null && det.Type.Image != DetectorTypeIcon.INTERFACE && det.Active == true)
					{
						all++;
					}
				}
				// STILL_ALARM detectors.
				all -= mValues.Count((d) => d.Marked == AnalogMarker.STILL_ALARM);
				count = $"{select}/{all}";
			}
			lblResultCount.Content = count;
		}

		/// <summary>
		/// Every type readied by DoDetectorControl is reset and activated, so each readiness is
		/// used once.
		/// </summary>
		private void ApplyDetectorControl()
		{
			if (mControls.Types.Count((c) => c.SetReady == true) > 0)
			{
				List<DetectorTestControlType> ready = mControls.Types.FindAll((c) => c.SetReady == true);
				foreach (DetectorTestControlType item in ready)
				{
					item.SetReady = false;
					item.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Readies a control type only when the detector exists in the parameters, its group in
		/// mControls.Groups has EvacDelayed set, and the control for its type is enabled. Only then
		/// does it ask the panel for the technician mode.
		/// </summary>
		private void DoDetectorControl(int detector, int zone)
		{
			bool apply = false;
			Zone? parameterZone = PcConfig.Instance.Parameters.Zones.FirstOrDefault((z) => z.Number == zone);
			if (parameterZone != null)
			{
				Detector? parameterDetector = parameterZone.Detectors.FirstOrDefault((d) => d.Address == detector);
				if (parameterDetector != null)
				{
					Group? controlGroup = mControls.Groups.FirstOrDefault(g => g.Number == parameterDetector.Group);
					if (controlGroup != null && controlGroup.EvacDelayed == true)
					{
						DetectorTestControlType? controlType = mControls.Types.FirstOrDefault((c) => c.DetectorType == parameterDetector.Type.Image);
						if (controlType != null && controlType.Enable == true)
						{
							controlType.SetReady = true;
							apply = true;
						}
					}
				}
			}
			if (apply == true)
			{
				PcConfig.Instance.Serial.Send(PcConfigSA.AskTechnicianMode());
			}
		}

		private void SetTimerGui(bool show)
		{
			lblResultTime.Content = show ? string.Format(PcConfig.Instance.GetString("minutes_remaining_x"), mTimerCount) : string.Empty;
		}

		private void RetryCallBack(List<byte> packet)
		{
		}

		/// <summary>
		/// With no periphery reply, both zones are offered and the window is enabled.
		/// </summary>
		private void TimeOutCallBackPeriphery(List<byte> packet)
		{
			IsEnabled = true;
			cbZoneFilter.Items.Clear();
			cbZoneFilter.Items.Add(new DetectortestRange($"{PcConfig.Instance.GetString("zone")} 1", new List<int>() { 1 }));
			cbZoneFilter.Items.Add(new DetectortestRange($"{PcConfig.Instance.GetString("zone")} 2", new List<int>() { 2 }));
			cbZoneFilter.SelectedIndex = 0;
		}

		/// <summary>
		/// Re-enables the start button and the heartbeat.
		/// </summary>
		private void TimeOutCallBack(List<byte> packet)
		{
			btnStartStop.IsEnabled = true;
			PcConfig.Instance.HeartBeat = true;
		}

		private void TimeOutCallBackAnalog(List<byte> packet)
		{
			AskNext(true);
		}

		private void TimeOutCallBackDummy(List<byte> packet)
		{
		}

		/// <summary>
		/// Reads OFFSET_ON_OFF_TEST of the packet given to the timeout. When it is 0, it offers to
		/// stop the PC side locally: Yes calls SetDetectorTestCentral with send_packets false,
		/// which ends in SetDetectorTestPC(false, true). Any other value only shows the start
		/// warning. The button is enabled again in both cases.
		/// </summary>
		private void TimeOutCallBackSetStartStop(List<byte> packet)
		{
			IoPacket c = new IoPacket(packet);
			if (c.Body[(int)BucketBrigadeGroup50_58.OFFSET_ON_OFF_TEST] == 0)
			{
				MessageBoxResult result = MessageBox.Show(PcConfig.Instance.GetString("warning_detectortest_stop"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
				if (result == MessageBoxResult.Yes)
				{
					SetDetectorTestCentral(false, r => r.Selected, false, false);
				}
			}
			else
			{
				MessageBox.Show(PcConfig.Instance.GetString("warning_detectortest_start"), PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
			}
			btnStartStop.IsEnabled = true;
		}

		private void SetDetectorTestConfirmed(bool fault)
		{
			// The first selected range still unconfirmed takes this reply, so replies are matched
			// to ranges in list order. The null-forgiving use needs such a range to exist.
			DetectorRange? range = mRange.FirstOrDefault((r) => r.Selected == true && r.Confirmed == false);
			range!.Confirmed = true;
			range.Fault = fault;
			// A decision is made only after every selected range has replied. If any was faulted,
			// the non-faulted ones are stopped again; otherwise the PC side starts and analog
			// polling begins.
			if (mRange.Count((r) => r.Selected == true) == mRange.Count((r) => r.Confirmed == true && r.Selected == true))
			{
				if (mRange.Exists((r) => r.Fault == true && r.Selected == true) == true)
				{
					SetDetectorTestCentral(false, r => r.Selected == true && r.Fault == false, true, true);
				}
				else
				{
					SetDetectorTestPC(true, true);
				}
			}
		}

		private void SetDetectorTestPC(bool on, bool send_analog)
		{
			// This is the only place mStarted changes. Every control type is force-stopped on both
			// start and stop.
			mStarted = on;
			if (send_analog == true)
			{
				PcConfig.Instance.Serial.Send(PcConfigSA.AnalogValueStartStop(on), TimeOutCallBackDummy);
			}
			foreach (var con in mControls.Types)
			{
				con.ForceStop();
			}
			SetGuiDetectorTest(on);
			LanguageChanged(this);
		}

		/// <summary>
		/// Lays the results out as printed pages. It walks mResult from the last index down, and
		/// Sort orders the list descending, so the printout runs in ascending order. Each page
		/// holds an optional zone label (38 high), a header row (30), and rows of 30 per line of
		/// NameReport, until the next row would reach Constants.PRINT_HEIGHT. Example: a two-line
		/// name gives a row 60 high.
		/// </summary>
		private void SaveResults()
		{
			if (mResult.Count > 0)
			{
				// Asked to the user about to print only filtered results (visible is true).
				bool visible_filter = false;
				List<UIElement> pages = new List<UIElement>();
				SortDetectorTest sort = (cbSort.SelectedItem as SortValue)!.Sorting;
				bool completed = false;
				bool first;
				int zone = 0;
				// Result label.
				int i = mResult.Count - 1;
				double height = 0, lineHeight = 30;
				// The filter question is asked only if at least one result is hidden.
				if (mResult.Count(res => res.Visible == false) > 0 && MessageBox.Show(PcConfig.Instance.GetString("warning_detectortest_export_filter"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
				{
					visible_filter = true;
				}
				// Title.
				List<Tuple<int, string>> titles = new List<Tuple<int, string>>();
				titles.Add(new Tuple<int, string>(50, "Nr."));
				titles.Add(new Tuple<int, string>(150, PcConfig.Instance.GetString("time")));
				titles.Add(new Tuple<int, string>(70, PcConfig.Instance.GetString("zone")));
				titles.Add(new Tuple<int, string>(70, PcConfig.Instance.GetString("detector")));
				titles.Add(new Tuple<int, string>(300, PcConfig.Instance.GetString("name")));
				titles.Add(new Tuple<int, string>(70, PcConfig.Instance.GetString("analog_value_short")));
				// Sheets.
				while (completed == false)
				{
					StackPanel page = new StackPanel();
					page.Margin = new Thickness(10, 10, 10, 0);
					StackPanel headerRow = new StackPanel();
					headerRow.Orientation = Orientation.Horizontal;
					headerRow.Height = lineHeight;
					// All has results but if filtered none is needed the first label.
					if (sort == SortDetectorTest.ZONE && zone != mResult[i].Zone)
					{
						double size = 38;
						// The label is added only when sorting by zone and the zone changes; zone
						// starts at 0, so the first page gets one.
						if (height + size >= Constants.PRINT_HEIGHT)
						{
							break;
						}
						else
						{
							zone = mResult[i].Zone;
							Label lbl_zone = new Label();
							lbl_zone.Content = $"{PcConfig.Instance.GetString("zone")} {zone}";
							lbl_zone.FontSize = 18;
							lbl_zone.Height = size;
							lbl_zone.FontWeight = FontWeights.DemiBold;
							lbl_zone.Foreground = new SolidColorBrush(Color.FromRgb(69, 94, 70));
							height += size;
							page.Children.Add(lbl_zone);
						}
					}
					// Titles.
					first = true;
					foreach (Tuple<int, string> item in titles)
					{
						Border border = new Border();
						border.Width = item.Item1;
						border.Height = headerRow.Height;
						border.BorderBrush = new SolidColorBrush(Colors.Gray);
						border.BorderThickness = new Thickness((first == true) ? 1 : 0, 1, 1, 1);
						Label lbl = new Label();
						lbl.Content = item.Item2;
						lbl.Width = item.Item1;
						lbl.Height = headerRow.Height;
						lbl.FontWeight = FontWeights.DemiBold;
						lbl.VerticalContentAlignment = VerticalAlignment.Center;
						lbl.HorizontalContentAlignment = HorizontalAlignment.Center;
						border.Child = lbl;
						headerRow.Children.Add(border);
						first = false;
					}
					page.Children.Add(headerRow);
					// Add 30 due to line "Report name" and line "Titles-Parameters".
					height += lineHeight;
					// Results labels.
					while (i >= 0)
					{
						if (visible_filter == false || mResult[i].Visible == true)
						{
							double local_height = lineHeight * mResult[i].NameReport.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length;
							// A row that does not fit ends the page without decrementing i, so the
							// same row opens the next page.
							if (height + local_height >= Constants.PRINT_HEIGHT)
							{
								break;
							}
							else
							{
								StackPanel result = new StackPanel();
								result.Orientation = Orientation.Horizontal;
								// Save data.
								first = true;
								for (int j = 0; j < titles.Count; j++)
								{
									Border border = new Border();
									border.Width = titles[j].Item1;
									border.Height = local_height;
									border.BorderBrush = new SolidColorBrush(Colors.Gray);
									border.BorderThickness = new Thickness((first == true) ? 1 : 0, 0, 1, 1);
									Label lbl = new Label();
									lbl.Width = titles[j].Item1;
									lbl.Height = local_height;
									lbl.HorizontalContentAlignment = HorizontalAlignment.Center;
									lbl.VerticalContentAlignment = VerticalAlignment.Center;
									Border corner = new Border();
									corner.Child = lbl;
									corner.CornerRadius = new CornerRadius(2);
									corner.VerticalAlignment = VerticalAlignment.Center;
									corner.HorizontalAlignment = HorizontalAlignment.Center;
									switch (j)
									{
										case 0:
											lbl.Content = mResult[i].Number;
											break;
										case 1:
											lbl.Content = mResult[i].DateTime.ToString();
											break;
										case 2:
											lbl.Content = mResult[i].Zone;
											break;
										case 3:
											lbl.Content = mResult[i].Detector;
											break;
										case 4:
											lbl.Content = mResult[i].NameReport;
											break;
										case 5:
											lbl.Content = mResult[i].AnalogValue;
											break;
									}
									border.Child = corner;
									result.Children.Add(border);
									first = false;
								}
								height += local_height;
								page.Children.Add(result);
								i--;
								// Breaks sheet for only by zone.
								if (i >= 0 && sort == SortDetectorTest.ZONE && zone != mResult[i].Zone)
								{
									break;
								}
							}
						}
						else
						{
							// Discart result for no visible.
							i--;
						}
					}
					// Height restarts for every page, and the loop finishes once i passes index 0.
					height = 0;
					if (i == -1)
					{
						completed = true;
					}
					pages.Add(page);
				}
				PcConfig.Instance.PrintDocument($"{PcConfig.Instance.GetString("detectortest")} {PcConfig.Instance.Parameters.CentralName} - {PcConfig.Instance.Parameters.ProjectName}", pages);
				// Marks the results as printed, so the close and start prompts no longer ask.
				mSaved = true;
			}
		}

		/// <summary>
		/// Starts or stops the test on the panel and the PC side. On stop, the test counts as
		/// unfinished when any result is unconfirmed and any detector is still in test alarm. It is
		/// blocked only with check_faults set and a connection; then up to ten zone.detector
		/// entries (not STILL_ALARM) are listed, so 13 show as ten plus "...". Otherwise the stop
		/// goes ahead.
		/// </summary>
		private void SetDetectorTestCentral(bool on, Predicate<DetectorRange> predicate, bool check_faults = true, bool send_packets = true)
		{
			bool fault;
			if (on == false && mResult.Count(res => res.Confirmed == false) > 0)
			{
				fault = mValues.Count(val => val.TestAlarm == true) > 0;
			}
			else
			{
				fault = false;
			}
			if (fault == true && check_faults == true && PcConfig.Instance.Connected == true)
			{
				List<string> req = new List<string>();
				foreach (var val in mValues)
				{
					if (val.TestAlarm == true && val.Marked != AnalogMarker.STILL_ALARM)
					{
						req.Add($"{val.Zone}.{val.Detector}");
					}
				}
				if (req.Count > 10)
				{
					req.RemoveRange(10, req.Count - 10);
					req.Add("...");
				}
				req.Insert(0, $"{PcConfig.Instance.GetString("detectortest_unfinished_error")} :");
				MessageBox.Show(string.Join(Environment.NewLine, req), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
			}
			else
			{
				// Ask to the user if want to save the previous results (show only when start).
				if (on == true && mResult.Count > 0 && mSaved == false && MessageBox.Show(PcConfig.Instance.GetString("warning_detectortest_report_start"), PcConfig.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
				{
					SaveResults();
				}
				if (send_packets == true)
				{
					// Each matching range is reset to unconfirmed with no fault, so the panel's
					// replies can confirm them again through SetDetectorTestConfirmed.
					foreach (var item in mRange.FindAll(predicate))
					{
						item.Confirmed = false;
						item.Fault = false;
						PcConfig.Instance.Serial.Send(PcConfigSA.DetectorTest(item.Zone, on), TimeOutCallBackSetStartStop);
					}
				}
				else
				{
					// Without packets only the PC side stops; every call that passes false also
					// passes on as false.
					SetDetectorTestPC(false, true);
				}
				if (on == true)
				{
					// A start rebuilds mValues from zone 1's range, then an entry with zone 0 and
					// detector 0 only when both ranges are selected, then zone 2's range. mPointer
					// set to -1 makes the first AskNext start at index 0.
					mResult.Clear();
					mValues.Clear();
					mPointer = -1;
					mSaved = false;
					if (mRange[0].Selected == true)
					{
						foreach (var detector in GeneralUtilities.GetRange(mRange[0].Start, mRange[0].Stop))
						{
							mValues.Add(new DetectorAnalog(mRange[0].Zone, detector, PcConfig.Instance.Parameters.GetDetectorName(mRange[0].Zone, detector), false));
						}
					}
					if (mRange.Exists((r) => r.Selected == false) == false)
					{
						mValues.Add(new DetectorAnalog(0, 0, string.Empty, true));
					}
					if (mRange[1].Selected == true)
					{
						foreach (var detector in GeneralUtilities.GetRange(mRange[1].Start, mRange[1].Stop))
						{
							mValues.Add(new DetectorAnalog(mRange[1].Zone, detector, PcConfig.Instance.Parameters.GetDetectorName(mRange[1].Zone, detector), false));
						}
					}
				}
				PcConfig.Instance.HeartBeat = !on;
				if (send_packets == true)
				{
					// The button stays disabled until a timeout callback or SetGuiDetectorTest
					// enables it again.
					btnStartStop.IsEnabled = false;
				}
				if (on == true)
				{
					// Starts the countdown in full; on stop the label is cleared and the timer
					// halted.
					mTimerCount = mTimerMaxCount;
					mTimer.Start();
					SetTimerGui(true);
				}
				else
				{
					SetTimerGui(false);
					mTimer.Stop();
				}
			}
		}

		private void SetGuiDetectorTest(bool on)
		{
			cbZoneFilter.IsEnabled = !on;
			btnStartStop.IsEnabled = true;
			// Zone choice and export are locked while a test runs, but the start/stop button is
			// always enabled.
			btnExportTxt.IsEnabled = !on;
		}

		private void StartAskAnalog()
		{
			AskNext(false);
			CheckDetectorTestCount();
		}

		private void Sort()
		{
			// Builds a new collection in descending order of Number or Zone and rebinds the list
			// box; OrderByDescending keeps ties in their current order.
			switch ((cbSort.SelectedItem as SortValue)!.Sorting)
			{
				case SortDetectorTest.FOLLOWING_NUMBER:
					mResult = new ObservableCollection<DetectortestResult>(mResult.OrderByDescending(res => res.Number));
					lbResult.ItemsSource = mResult;
					break;
				case SortDetectorTest.ZONE:
					mResult = new ObservableCollection<DetectortestResult>(mResult.OrderByDescending(res => res.Zone));
					lbResult.ItemsSource = mResult;
					break;
			}
		}
		#endregion // PRIVATE_METHODS

		#region GUI_EVENTS
		private void btnControls_Click(object sender, RoutedEventArgs e)
		{
			// Controls can only be edited in technician mode.
			if (PcConfig.Instance.TechnicianMode == TechnicianModeSA.OFF)
			{
				MessageBox.Show(PcConfig.Instance.GetString("error_technician_mode_required"), PcConfig.Instance.GetString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			bool ok = false;

			// Item1 means the parameters are already there. Item2 means a download is allowed, so
			// mHome.Receive is called, and the parameters are checked again before the dialog
			// opens.
			Tuple<bool, bool> check_params_download = PcConfig.Instance.CheckParametersDownload(mStarted);

			if (check_params_download.Item1 == true)
			{
				ok = true;
			}
			else if (check_params_download.Item2 == true)
			{
				mHome.Receive();
				ok = true;
			}
			else
			{
				MessageBox.Show(PcConfig.Instance.GetString("warning_parameters_download_denied_detectortest"), PcConfig.Instance.GetString("warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
			}

			if (ok == true && PcConfig.Instance.CheckParametersDownload(true).Item1 == true)
			{
				// On first use, the parameter groups are cloned with EvacDelayed cleared and one
				// control type is added per general detector type, so DoDetectorControl sees no
				// delayed group until the controls are edited.
				if (mControls.Init == false)
				{
					// Copy groups data.
					foreach (var item in PcConfig.Instance.Parameters.Groups)
					{
						Group ng = ObjectUtilities.CloneObject(item);
						ng.EvacDelayed = false;
						mControls.Groups.Add(ng);
					}
					// Add detector types.
					foreach (DetectorTypeIcon type in PcConfig.Instance.Parameters.GetDetectorGeneralTypes())
					{
						mControls.Types.Add(new DetectorTestControlType(type, mControls.Lines));
					}
					mControls.Init = true;
					mControls.UpdateLines();
				}
				WindowControlDetectorType dlg = new WindowControlDetectorType(mControls);
				dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				bool? result = dlg.ShowDialog();
				if (result == true)
				{
					// Only a confirmed dialog replaces the settings, and the new settings start
					// their timers.
					mControls = dlg.Controls;
					mControls.InitTimers();
				}
			}
		}
		private void btnStartStop_Click(object sender, RoutedEventArgs e)
		{
            // Toggles on mStarted; the default arguments check faults and send packets for every
            // selected range.
            SetDetectorTestCentral(!mStarted, r => r.Selected);
		}
		private void cbZoneFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection marks which ranges take part and asks the panel for each zone's range; the
			// replies fill Start and Stop in the READ_MAINTENANCE_DC78_AVERAGE_RANGE_ZONE_1 case.
			if (cbZoneFilter.SelectedItem != null)
			{
				DetectortestRange filter = (cbZoneFilter.SelectedItem as DetectortestRange)!;
				foreach (var item in mRange)
				{
					item.Selected = filter.Zones.Contains(item.Zone);
				}
				foreach (var item in filter.Zones)
				{
					PcConfig.Instance.Serial.Send(PcConfigSA.AskDetectorRange(item));
				}
			}
		}
		private void cbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Sort();
		}
		private void btnExportTxt_Click(object sender, RoutedEventArgs e)
		{
			SaveResults();
		}
		#endregion // GUI_EVENTS
	}
}
