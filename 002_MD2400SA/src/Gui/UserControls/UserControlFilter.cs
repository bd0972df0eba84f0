/*
 * A filter row holds a combo of criteria, a combo of values for the chosen criterion, and a remove
 * button. Selecting a criterion calls its FillFilter, which rebuilds the value combo and selects
 * its first entry. Picking a value raises FilterChanged, unless the list is being rebuilt. Callers
 * then use CheckValue to test each item against the selected criterion and value.
 * UserControlFireScenarioFilter supplies three criteria for fire scenarios, each turning the
 * chosen value into a pair of ints.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Data.Gui;

namespace MD2400SA.Gui.UserControls
{
	/// <summary>
	/// T is the type of item being tested; K is the key that a criterion's GetValue builds from the
	/// selected value and passes to its CheckValue.
	/// </summary>
	public class UserControlFilter<T, K> : UserControlLanguage
	{
		#region -- Events --

		/// <summary>
		/// Both events start with an empty handler, so they can be raised without a null check;
		/// each passes this control as its argument.
		/// </summary>
		public event Delegates.VoidGeneric FilterChanged = (b) => { };
		public event Delegates.VoidGeneric Remove = (b) => { };

		#endregion

		#region -- Atributes --

		/// <summary>
		/// Set while the value combo is being cleared and refilled, so the selection changes this
		/// causes do not raise FilterChanged. Fill methods reset it before selecting the first
		/// value, so that selection raises FilterChanged once.
		/// </summary>
		protected bool mLoading;
		protected ComboBox cbFilterName;
		protected ComboBox cbFilterValue;
		protected Button btnRemove;

		#endregion

		#region -- Properties --

		/// <summary>
		/// Counts the available criteria, not the selected values.
		/// </summary>
		public int FilterSize { get { return cbFilterName.Items.Count; } }

		#endregion

		#region -- Constructor -- 

		public UserControlFilter()
		{
			// Adiciona interface gráfica ao tipo base.

			// StackPanel principal.
			StackPanel sp = new StackPanel();
			sp.Orientation = Orientation.Horizontal;
			sp.Margin = new Thickness(0, 0, 0, 5);

			// ComboBox que armazena os criterios de escolha.
			cbFilterName = new ComboBox();
			cbFilterName.Width = 120;
			// FindResource throws when the key cannot be resolved, so both styles must be
			// reachable from this control.
			cbFilterName.Style = FindResource("ComboBoxFlatStyle") as Style; 
			cbFilterName.IsReadOnly = true;
			cbFilterName.Margin = new Thickness(0, 0, 10, 0);
			cbFilterName.SelectionChanged += new SelectionChangedEventHandler(cbFilterName_SelectionChanged);
			// The tooltips start empty; LanguageChanged fills in their text.
			cbFilterName.ToolTip = new ToolTip();
			sp.Children.Add(cbFilterName);

			// ComboBox que armazena os valores possiveis do criterio selecionado.
			cbFilterValue = new ComboBox();
			cbFilterValue.Width = 170;
			cbFilterValue.Style = FindResource("ComboBoxFlatStyle") as Style;
			cbFilterValue.IsReadOnly = true;
			cbFilterValue.SelectionChanged += new SelectionChangedEventHandler(cbFilterValue_SelectionChanged);
			cbFilterValue.ToolTip = new ToolTip();
			sp.Children.Add(cbFilterValue);

			// Botão para remover filtro.
			btnRemove = new Button();
			btnRemove.HorizontalAlignment = HorizontalAlignment.Right;
			btnRemove.Foreground = Brushes.White;
			btnRemove.Style = FindResource("GradientButton") as Style;
			btnRemove.Height = 23;
			btnRemove.Margin = new Thickness(10, 0, 10, 0);
			btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
			btnRemove.ToolTip = new ToolTip();
			Image imgTrash = new Image();
			imgTrash.Source = Singleton<PcConfig>.Instance.GetImage("remove.png");
			RenderOptions.SetBitmapScalingMode(imgTrash, BitmapScalingMode.HighQuality);
			btnRemove.Content = imgTrash;
			sp.Children.Add(btnRemove);

			// Adiciona os componentes a interface gráfica.
			AddChild(sp);

			// Inicializa outras variaveis.
			mLoading = false;
			// Criteria are listed by their Name property.
			cbFilterName.DisplayMemberPath = "Name";
		}

		#endregion

		#region -- Override methods --

		protected override void LanguageChanged(Object sender)
		{
			// Atualiza a tradução dos itens.
			cbFilterName.Items.Refresh();
			// Atualiza os tooltips.
			(cbFilterName.ToolTip as ToolTip).Content = Singleton<PcConfig>.Instance.GetString("filter_name_tt");
			(cbFilterValue.ToolTip as ToolTip).Content = Singleton<PcConfig>.Instance.GetString("filter_value_tt");
			(btnRemove.ToolTip as ToolTip).Content = Singleton<PcConfig>.Instance.GetString("remove_filter_tt");
		}

		#endregion

		#region -- Methods --

		/// <summary>
		/// Going through -1 forces a selection change even when index 0 is already selected. This
		/// reruns the first criterion's FillFilter, so the value list is rebuilt and, for the
		/// fire-scenario fills, FilterChanged is raised.
		/// </summary>
		public void RefreshFilter() 
		{
			cbFilterName.SelectedIndex = -1;
			cbFilterName.SelectedIndex = 0;
		}

		/// <summary>
		/// Expects a criterion to be selected. If its IgnoreFilter returns true for the item, the
		/// item passes without being tested. Otherwise the criterion tests the item against the key
		/// built from the selected value.
		/// </summary>
		public Tuple<int, bool> CheckValue(T generic)
		{
			ValueFilter<T, K> filter = cbFilterName.SelectedItem as ValueFilter<T, K>;

			// Checa se precisa ignorar o filtro.
			bool result = true;
			if (filter.IgnoreFilter != null)
			{
				if (!filter.IgnoreFilter(generic))
				{
					// Checa se o valor passa no filtro.
					result = filter.CheckValue(generic, filter.GetValue(cbFilterValue.SelectedItem));
				}
			}
			else
			{
				// Checa se o valor passa no filtro.
				result = filter.CheckValue(generic, filter.GetValue(cbFilterValue.SelectedItem));
			}

            // The selected criterion's index comes back with the outcome, so a caller can tell
            // which criterion decided it.
            return new Tuple<int, bool>(cbFilterName.SelectedIndex, result);
		}

		#endregion 

		#region -- Events methods -- 

		private void cbFilterName_SelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			// Skips the -1 state that RefreshFilter passes through.
			if (cbFilterName.SelectedIndex != -1)
				(cbFilterName.SelectedItem as ValueFilter<T, K>).FillFilter();
		}

		private void cbFilterValue_SelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			if (!mLoading)
				FilterChanged(this);
		}

		private void btnRemove_Click(Object sender, RoutedEventArgs e)
		{
			Remove(this);
		}

		#endregion
	}

	/// <summary>
	/// Keys are (zone, address) for a detector, (group number, 0) for a group, and (0, 0) for no
	/// filter.
	/// </summary>
	public class UserControlFireScenarioFilter : UserControlFilter<FireScenario, Tuple<int, int>>
	{
		#region -- Constructor -- 

		public  UserControlFireScenarioFilter()
		{
			// Adiciona os filtros.
			cbFilterName.Items.Add(new ValueFilter<FireScenario, Tuple<int, int>>("none")
			{
				FillFilter = FillNone,
				CheckValue = CheckNone,
				GetValue = GetValueNone,
			});

			cbFilterName.Items.Add(new ValueFilter<FireScenario, Tuple<int, int>>("detector")
			{
				FillFilter = FillDetector,
				CheckValue = CheckDetector,
				GetValue = GetValueDetector,
			});

			cbFilterName.Items.Add(new ValueFilter<FireScenario, Tuple<int, int>>("group")
			{
				FillFilter = FillGroup,
				CheckValue = CheckGroup,
				GetValue = GetValueGroup,
			});
		}

		#endregion

		#region -- Methods -- 

		/// <summary>
		/// Selecting "none" runs FillNone, which fills the value list with "---" and raises
		/// FilterChanged.
		/// </summary>
		public  void Start()
		{
			cbFilterName.SelectedIndex = 0;
		}

		#endregion

		#region -- Events methods -- 

		private void FillNone()
		{
			mLoading = true;
			cbFilterValue.Items.Clear();
			// Clears the member path left by the other fills, so the "---" string displays as
			// itself.
			cbFilterValue.DisplayMemberPath = string.Empty;
			cbFilterValue.Items.Add("---");
			mLoading = false;
			cbFilterValue.SelectedIndex = 0;
		}

		private void FillDetector()
		{
			mLoading = true;
			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = "FullName";
			// Lists every detector of every zone, zone by zone, in the order of the configured
			// parameters.
			foreach (Zone zone in Singleton<PcConfig>.Instance.Parameters.Zones)
				foreach (Detector detector in zone.Detectors)
					cbFilterValue.Items.Add(detector);
			mLoading = false;
			cbFilterValue.SelectedIndex = 0;
		}

		private void FillGroup()
		{
			mLoading = true;
			cbFilterValue.Items.Clear();
			cbFilterValue.DisplayMemberPath = "FullName";
			// The first entry is a Group numbered 0 and named with the "none" text. Choosing it
			// keeps scenarios that have a detector whose Group is 0.
			cbFilterValue.Items.Add(new Group(0) { Name = Singleton<PcConfig>.Instance.GetString("none") });
			foreach (Group group in Singleton<PcConfig>.Instance.Parameters.Groups)
				cbFilterValue.Items.Add(group);
			mLoading = false;
			cbFilterValue.SelectedIndex = 0;
		}

		private bool CheckNone(FireScenario i, Tuple<int,int> dummy)
		{
			// Nenhum filtro. Retorna sempre true.
			return true;
		}

		/// <summary>
		/// Example: detector zone 2, address 15 gives (2, 15); a scenario passes only if one of its
		/// detectors has Zone 2 and Address 15.
		/// </summary>
		private bool CheckDetector(FireScenario i, Tuple<int,int> detector)
		{
			// Filtrando por detector.
			return i.Detectors.Exists(d => d.Zone == detector.Item1 && d.Address == detector.Item2);
		}

		/// <summary>
		/// Only Item1, the group number, is compared; Item2 is always 0 from GetValueGroup.
		/// </summary>
		private bool CheckGroup(FireScenario i, Tuple<int,int> group)
		{
			// Filtrando por grupo.
			return i.Detectors.Exists(d => d.Group == group.Item1);
		}

		/// <summary>
		/// The selected "---" entry is ignored; CheckNone never reads the key.
		/// </summary>
		private Tuple<int, int> GetValueNone(Object b)
		{
			return Tuple.Create<int,int>(0, 0);
		}

		private Tuple<int, int> GetValueDetector(Object b)
		{
			Detector d = b as Detector;
			return Tuple.Create(d.Zone, d.Address);
		}

		private Tuple<int, int> GetValueGroup(Object b)
		{
			return Tuple.Create<int,int>((b as Group).Number, 0);
		}

		#endregion
	}
}
