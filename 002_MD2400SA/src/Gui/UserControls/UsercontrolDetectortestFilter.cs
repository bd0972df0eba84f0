/*
 * Supplies a filter for DetectortestResult items keyed by an int. The "none" entry lists only a
 * placeholder and passes every result. The "zone" entry lists the zones from PcConfig's
 * parameters, takes the selected zone's Number as the value, and keeps results whose Zone equals
 * it.
 */
using MisaVia;
using MD2400SA.Data.Gui;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
	public class UserControlDetectortestFilter : UserControlFilter<DetectortestResult, int>
	{
		#region Constructors

		public UserControlDetectortestFilter()
			: base ()
		{
			//Alla filter som skall finnas
			cbFilterName.Items.Add(new ValueFilter<DetectortestResult, int>("none") { FillFilter = FillNone, CheckValue = CheckAll, GetValue = GetValueNone });
			cbFilterName.Items.Add(new ValueFilter<DetectortestResult, int>("zone") { FillFilter = FillZone, CheckValue = CheckZone, GetValue = GetValueZone });

			cbFilterName.SelectedIndex = 0;
		}

		#endregion

		#region Puiblic methods

		public void HideRemove()
		{
			btnRemove.Visibility = Visibility.Hidden;
		}

		#endregion

		#region Privte methods

		private void FillNone()
		{
			// mLoading is raised while the value list is cleared and refilled, and lowered before
			// SelectedIndex is set, so only the final selection of item 0 happens with it false.
			mLoading = true;
			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = string.Empty;
			cbFilterValue.Items.Add("---");
			mLoading = false;
			cbFilterValue.SelectedIndex = 0;
		}

		private void FillZone()
		{
			mLoading = true;
			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = "FullName";

			foreach (var i in Singleton<PcConfig>.Instance.Parameters.Zones)
				cbFilterValue.Items.Add(i);

			mLoading = false;
			cbFilterValue.SelectedIndex = 0;
		}

		private int GetValueNone(object b) { return 0; }

		/// <summary>
		/// Items are Zone objects shown by FullName; the selected one's Number becomes the value
		/// CheckZone compares against.
		/// </summary>
		private int GetValueZone(object b) { return (b as Data.Zone).Number; }

		private bool CheckAll(DetectortestResult i, int dummy) { return true; }

		private bool CheckZone(DetectortestResult i, int zone) { return i.Zone == zone; }

		#endregion
	}
}
