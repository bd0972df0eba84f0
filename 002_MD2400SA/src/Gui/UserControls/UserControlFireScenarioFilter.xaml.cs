/*
 * Concrete filter for fire scenarios with three kinds: none, detector and group. Each kind
 * supplies three functions. Its fill method rebuilds the value combo, its getter turns the
 * selected item into a tuple, and its check looks for a matching detector in the scenario. Start
 * selects the first kind, which fills the value combo with a single placeholder.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;

namespace MD2400SA.Gui.UserControls
{
	public class UserControlFireScenarioFilter : UserControlFilter<FireScenario, Tuple<int, int>>
	{
		#region Constructor
		public UserControlFireScenarioFilter() : base()
		{
			cbFilterName.Items.Add(new ValueFilter<FireScenario, Tuple<int, int>>("none")
			{ FillFilter = FillNone, CheckValue = CheckNone, GetValue = GetValueNone });

			cbFilterName.Items.Add(new ValueFilter<FireScenario, Tuple<int, int>>("detector")
			{ FillFilter = FillDetector, CheckValue = CheckDetector, GetValue = GetValueDetector });

			cbFilterName.Items.Add(new ValueFilter<FireScenario, Tuple<int, int>>("group")
			{ FillFilter = FillGroup, CheckValue = CheckGroup, GetValue = GetValueGroup });
		}
		#endregion

		#region Functions
		public void Start()
		{
			cbFilterName.SelectedIndex = 0;
		}

		private void FillNone()
		{
			mLoading = true;

			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = string.Empty;
			cbFilterValue.Items.Add("---");

			// mLoading is cleared before index 0 is selected, so that selection raises
			// FilterChanged once the list is complete; the same order holds in the other fill
			// methods.
			mLoading = false;

			cbFilterValue.SelectedIndex = 0;
		}

		private void FillDetector()
		{
			mLoading = true;

			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = "FullName";

			// Detectors are listed zone by zone, in the order the parameters store them.
			foreach (Zone zone in Singleton<PcConfig>.Instance.Parameters.Zones)
			{
				foreach (Detector det in zone.Detectors)
				{
					cbFilterValue.Items.Add(det);
				}
			}

			mLoading = false;

			cbFilterValue.SelectedIndex = 0;
		}

		private void FillGroup()
		{
			mLoading = true;

			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = "FullName";
			// A Group numbered 0 with the localized "none" name comes first. Choosing it makes
			// CheckGroup match detectors whose Group is 0.
			cbFilterValue.Items.Add(new Group(0) { Name = Singleton<PcConfig>.Instance.GetString("none") });

			foreach (Group group in Singleton<PcConfig>.Instance.Parameters.Groups)
			{
				cbFilterValue.Items.Add(group);
			}

			mLoading = false;

			cbFilterValue.SelectedIndex = 0;
		}

		private bool CheckNone(FireScenario i, Tuple<int, int> dummy)
		{
			return true;
		}

		private bool CheckDetector(FireScenario i, Tuple<int, int> detector)
		{
			// A null tuple, returned by GetValueDetector when no detector is selected, matches no
			// scenario.
			return detector != null && i.Detectors.Exists(d => d.Zone == detector.Item1 && d.Address == detector.Item2);
		}

		private bool CheckGroup(FireScenario i, Tuple<int, int> group)
		{
			// Only Item1, the group number, is compared.
			return i.Detectors.Exists(d => d.Group == group.Item1);
		}

		private Tuple<int, int> GetValueNone(object b)
		{
			// A fixed value, because CheckNone ignores its argument.
			return Tuple.Create<int, int>(0, 0);
		}

		private Tuple<int, int> GetValueDetector(object b)
		{
			Detector det = b as Detector;

			// No selection, or an item that is not a Detector, gives null.
			if (det == null)
			{
				return null;
			}

			return Tuple.Create<int, int>(det.Zone, det.Address);
		}

		private Tuple<int, int> GetValueGroup(object b)
		{
			Group group = b as Group;

			// The group number goes in Item1, and Item2 stays at 0.
			return Tuple.Create<int, int>(group.Number, 0);
		}
		#endregion
	}
}
