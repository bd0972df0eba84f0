/*
 * Base class for a filter row that is built in code: a filter-kind combo, a value combo and a
 * remove button. Subclasses add ValueFilter items to the first combo. Choosing one calls its
 * FillFilter, which refills the value combo. A change of value raises FilterChanged unless
 * mLoading is set. CheckValue then applies the chosen filter to one item.
 */
using MisaVia;
using MisaVia.Delegates;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
	public class UserControlFilter<T, K> : UserControlLanguage
	{
		#region Variables
		/// <summary>
		/// Subclasses set this while they refill cbFilterValue. The SelectionChanged events caused
		/// by clearing and adding items then do not raise FilterChanged.
		/// </summary>
		protected bool mLoading;

		protected ComboBox cbFilterName;
		protected ComboBox cbFilterValue;
		protected Button btnRemove;
		#endregion

		#region Events
		public event VoidGeneric FilterChanged = (s) => { };
		public event VoidGeneric Remove = (s) => { };
		#endregion

		#region Properties
		/// <summary>
		/// Counts the filter kinds offered in the first combo, not the values of the current kind.
		/// </summary>
		public int FilterSize
		{
			get { return cbFilterName.Items.Count; }
		}
		#endregion

		#region Constructor
		public UserControlFilter()
		{
			StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(0.0d, 0.0d, 0.0d, 5.0d) };

			cbFilterName = new ComboBox()
			{
				Width = 120d,
				Style = FindResource("ComboBoxFlatStyle") as Style,
				IsReadOnly = true,
				Margin = new Thickness(0.0d, 0.0d, 10.0d, 0.0d),
				ToolTip = new ToolTip()
			};
			cbFilterName.SelectionChanged += cbFilterName_SelectionChanged;

			panel.Children.Add(cbFilterName);

			cbFilterValue = new ComboBox()
			{
				Width = 170d,
				Style = FindResource("ComboBoxFlatStyle") as Style,
				IsReadOnly = true,
				ToolTip = new ToolTip()
			};
			cbFilterValue.SelectionChanged += cbFilterValue_SelectionChanged;

			panel.Children.Add(cbFilterValue);

			btnRemove = new Button()
			{
				HorizontalAlignment = HorizontalAlignment.Right,
				Foreground = Brushes.White,
				Style = FindResource("GradientButton") as Style,
				Height = 23d,
				Margin = new Thickness(10d, 0d, 10d, 0d),
				ToolTip = new ToolTip()
			};
			btnRemove.Click += btnRemove_Click;

			var img = new Image() { Source = Singleton<PcConfig>.Instance.GetImage("remove.png") };
			RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);

			btnRemove.Content = img;

			panel.Children.Add(btnRemove);

			// The horizontal panel with both combos and the button becomes the control's content.
			AddChild(panel);

			mLoading = false;

			// Filter kinds are shown by their Name property.
			cbFilterName.DisplayMemberPath = "Name";
		}
		#endregion

		#region Funcionales
		protected override void LanguageChanged(object sender)
		{
			// Refreshing the items makes the name combo re-read each item's displayed text after a
			// language change.
			cbFilterName.Items.Refresh();
			(cbFilterName.ToolTip as ToolTip).Content = Singleton<PcConfig>.Instance.GetString("filter_name_tt");
			(cbFilterValue.ToolTip as ToolTip).Content = Singleton<PcConfig>.Instance.GetString("filter_value_tt");
			(btnRemove.ToolTip as ToolTip).Content = Singleton<PcConfig>.Instance.GetString("remove_filter_tt");
		}

		public void RefreshFilter()
		{
			// Clearing the selection to -1 first forces a SelectionChanged even when index 0 was
			// already selected. FillFilter then runs again and the value list is rebuilt.
			cbFilterName.SelectedIndex = -1;
			cbFilterName.SelectedIndex = 0;
		}

		/// <summary>
		/// Expects a filter kind to be selected. Returns the selected kind's index together with
		/// the result. When IgnoreFilter returns true for the item, the check is skipped and the
		/// result stays true, so the item passes.
		/// </summary>
		public Tuple<int, bool> CheckValue(T generic)
		{
			ValueFilter<T, K> filter = (cbFilterName.SelectedItem as ValueFilter<T, K>);
			bool filterResult = true;

			if (filter.IgnoreFilter != null)
			{
				if (!filter.IgnoreFilter(generic))
				{
					filterResult = filter.CheckValue(generic, filter.GetValue(cbFilterValue.SelectedItem));
				}
			}
			else
			{
				filterResult = filter.CheckValue(generic, filter.GetValue(cbFilterValue.SelectedItem));
			}

			return new Tuple<int, bool>(cbFilterName.SelectedIndex, filterResult);
		}
		#endregion

		#region Events
		private void cbFilterName_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index -1 occurs during RefreshFilter's reset, when there is no kind to fill.
			if (cbFilterName.SelectedIndex != -1)
			{
				(cbFilterName.SelectedItem as ValueFilter<T, K>).FillFilter();
			}
		}

		private void cbFilterValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!mLoading)
			{
				FilterChanged(this);
			}
		}

		private void btnRemove_Click(object sender, RoutedEventArgs e)
		{
			Remove(this);
		}
		#endregion
	}
}
