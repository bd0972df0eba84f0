using MisaVia;
using MisaVia.Delegates;
using MisaVia.Protocol;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MD2400SA.Gui.ContextMenus;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
	/// <summary>
	/// Lógica de interacción para UserControlDriverLineParameters.xaml
	/// </summary>
	public partial class UserControlDriverLineParameters : UserControlLanguage
	{
		#region Events
		/// <summary>
		/// Raised with this control, the line and the direction: false moves the line up, true
		/// moves it down. The empty default handler lets it be raised without a null check.
		/// </summary>
		public event VoidGeneric<DriverLine, bool> MoveLine = (s, d, u) => { };
		#endregion

		/// <summary>
		/// Null until Loaded runs, because it is read from DataContext only there. Handlers that
		/// can fire earlier must check for null.
		/// </summary>
		public DriverLineData Data { get; private set; }

		#region Properties
		public bool Enabled
		{
			set { cbSelect.IsEnabled = value; }
		}
		#endregion

		/// <summary>
		/// Constructor de la clase.
		/// </summary>
		public UserControlDriverLineParameters()
		{
			InitializeComponent();
			Loaded += UserControlDriverLineParameters_Loaded;
		}

		/// <summary>
		/// Evento que se produce con la carga del control.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void UserControlDriverLineParameters_Loaded(object sender, RoutedEventArgs e)
		{
			// DataContext must be a DriverLineData, or Data stays null and the next line throws.
			// Registering RefreshView lets the data object redraw this row.
			Data = DataContext as DriverLineData;
			Data.RefreshView = RefreshView;

			// If Selected is true, this raises cbSelect_Checked now that Data is set. That handler
			// writes the same value back and calls SelectedChange.
			cbSelect.IsChecked = Data.Selected;

			pnlFlags.Children.Clear();
			foreach (ControlFlagGui item in Data.Flags)
			{
				// Index -1 marks a column with no flag. An 18-wide blank label fills its place so
				// later flags keep the same position as a checkbox would.
				if (item.Index != -1)
				{
					CheckBox cb = new CheckBox()
					{
						IsChecked = Data.ControlLine.Flags.CheckBit(item.Index),
						Width = 18,
						VerticalAlignment = VerticalAlignment.Center,
						Tag = item,
						ToolTip = item.ToolTip
					};

					// IsChecked was set in the initializer before these handlers were attached, so
					// building the row writes no flags. Checked and Unchecked share one handler,
					// which reads IsChecked.
					cb.Checked += CheckBox_Checked;
					cb.Unchecked += CheckBox_Checked;
					cb.MouseEnter += CheckBox_MouseEnter;
					cb.MouseLeave += CheckBox_MouseLeave;

					// On special lines the flag at bit index 8 is shown but cannot be changed.
					if (item.Index == 8 && Data.ControlLine.Special)
					{
						cb.IsEnabled = false;
					}

					pnlFlags.Children.Add(cb);
				}
				else
				{
					pnlFlags.Children.Add(new Label()
					{
						Content = " ",
						Width = 18
					});
				}
			}

			// Choosing a module in this menu calls UpdateModule with the chosen item.
			tbModule.ContextMenu = new ContextMenuModule(Data.Parameters, UpdateModule);

			UpdateModuleName();
			UpdateValues();
			UpdateVisibilityFlags();
		}

		/// <summary>
		/// Evento que se produce al cambiar de idioma.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		protected override void LanguageChanged(object sender)
		{
			cbSelect.ToolTip = new ToolTip() { Content = Singleton<PcConfig>.Instance.GetString("select_tt") };
		}

		/// <summary>
		/// Actualiza la visibilidad de los flags.
		/// </summary>
		public void UpdateVisibilityFlags()
		{
			foreach (var item in pnlFlags.Children)
			{
				if (item is CheckBox)
				{
					CheckBox cb = item as CheckBox;

					// The flag is found by reference from the checkbox Tag. It must still be in
					// Data.Flags, otherwise FirstOrDefault gives null.
					cb.Visibility = Data.Flags.FirstOrDefault(fl => fl == (ControlFlagGui)cb.Tag).Visible ? Visibility.Visible : Visibility.Collapsed;
				}
			}
		}

		#region Update
		/// <summary>
		/// Modifica el modo de visualización de la información de la pantalla.
		/// </summary>
		private void RefreshView()
		{
			UpdateModuleName();
			UpdateValues();
		}

		/// <summary>
		/// Actualiza el módulo seleccionado.
		/// </summary>
		/// <param name="module">Módulo seleccionado.</param>
		private void UpdateModule(object module)
		{
			ModuleGui module_sa = module as ModuleGui;

			// Picking the module that is already set, with the same zone and address, does
			// nothing.
			if (Data.ControlLine.Module != module_sa.Module || Data.ControlLine.Zone != module_sa.Zone || Data.ControlLine.Address != module_sa.Address)
			{
				// The old module, zone, address and values are kept so they can be restored if
				// Changed refuses the edit.
				ControlModule prevModule = Data.ControlLine.Module;
				int prevZone = Data.ControlLine.Zone;
				int prevAddress = Data.ControlLine.Address;
				int prevPosition = Data.ControlLine.PositionRelay;
				var prevValues = Data.ControlLine.RelayValues.ToList();
				Data.ControlLine.Module = module_sa.Module;
				Data.ControlLine.Zone = module_sa.Zone;
				Data.ControlLine.Address = module_sa.Address;
				// UpdateValues receives the module being replaced.
				Data.ControlLine.UpdateValues(prevModule);

				if (!Data.Changed())
				{
					Data.ControlLine.Module = prevModule;
					Data.ControlLine.Zone = prevZone;
					Data.ControlLine.Address = prevAddress;
					Data.ControlLine.PositionRelay = prevPosition;
					Data.ControlLine.RelayValues.Clear();
					Data.ControlLine.RelayValues.AddRange(prevValues);
				}

				// Both labels are redrawn whether the new module was kept or reverted.
				UpdateModuleName();
				UpdateValues();
			}
		}

		/// <summary>
		/// Actualiza el nombre del módulo.
		/// </summary>
		private void UpdateModuleName()
		{
			// The module name is shown on an aqua background when CheckSilenceModule holds for
			// this line.
			borderModule.Background = new SolidColorBrush(Data.Parameters.CheckSilenceModule(Data.ControlLine) ? Colors.Aqua : Colors.Transparent);
			tbModule.Text = Data.Parameters.GetModuleName(Data.ControlLine.Module, Data.ControlLine.Zone, Data.ControlLine.Address);
		}

		/// <summary>
		/// Actualiza la zona de valores de la línea.
		/// </summary>
		private void UpdateValues()
		{
			// The value editors are rebuilt on every call. Modules other than None, Sirene and
			// Hooter leave the panel empty.
			pnlValues.Children.Clear();

			switch (Data.ControlLine.Module)
			{
				case ControlModule.None:
					pnlValues.Children.Add(new UserControlDriverLineRelay4(Data.Parameters, Data.ControlLine, true, Data.Update, Data.Changed, false));
					break;

				case ControlModule.Sirene:
				case ControlModule.Hooter:
					pnlValues.Children.Add(new UserControlDriverLineSirene(Data.ControlLine, true, Data.Changed, false));
					break;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Evento que se produce al abandonar un checkbox de flag.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void CheckBox_MouseLeave(object sender, MouseEventArgs e)
		{
			Data.SelectionFlagCallBack((sender as CheckBox).Tag as ControlFlagGui, false);
		}

		/// <summary>
		/// Evento que se produce al entrar en un checkbox de flag.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void CheckBox_MouseEnter(object sender, MouseEventArgs e)
		{
			Data.SelectionFlagCallBack((sender as CheckBox).Tag as ControlFlagGui, true);
		}

		/// <summary>
		/// Evento que se produce al modificar un checkbox de flag.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox dr = sender as CheckBox;
			ControlFlagGui flag = dr.Tag as ControlFlagGui;
			bool value = dr.IsChecked.GetValueOrDefault();

			// The bit is written first and then Changed is asked. On refusal the bit and the
			// checkbox are set back. The handler is detached while IsChecked is set back, so it
			// is not re-entered.
			Data.ControlLine.Flags = Data.ControlLine.Flags.SetBit(flag.Index, value);

			if (!Data.Changed())
			{
				Data.ControlLine.Flags = Data.ControlLine.Flags.SetBit(flag.Index, !value);
				dr.Checked -= CheckBox_Checked;
				dr.Unchecked -= CheckBox_Checked;
				dr.IsChecked = !value;
				dr.Checked += CheckBox_Checked;
				dr.Unchecked += CheckBox_Checked;
			}
		}

		/// <summary>
		/// Evento que se produce al entrar en el textbox del nombre del módulo.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void tbModule_MouseEnter(object sender, MouseEventArgs e)
		{
			// Special lines get no hover highlight and no module menu.
			if (!Data.ControlLine.Special)
			{
				(sender as TextBlock).Foreground = new SolidColorBrush(Constants.SelectionColor);
			}
		}

		/// <summary>
		/// Evento que se produce al abandonar el textbox del nombre del módulo.
		/// </summary>
		/// <param name="sender">Objecto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void tbModule_MouseLeave(object sender, MouseEventArgs e)
		{
			if (!Data.ControlLine.Special)
			{
				(sender as TextBlock).Foreground = new SolidColorBrush(Colors.Black);
			}
		}

		/// <summary>
		/// Evento que se produce al hacer click sobre el textbox del nombre del módulo.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void tbModule_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (!Data.ControlLine.Special)
			{
				((sender as TextBlock).ContextMenu as ContextMenuModule).RefreshItems();
				(sender as TextBlock).ContextMenu.IsOpen = true;
				// Marked handled so the click goes no further once the menu is open.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Evento que se produce al modificar el estado del checkbox que determina la selección de la línea.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void cbSelect_Checked(object sender, RoutedEventArgs e)
		{
			// Data is null when IsChecked changes before Loaded.
			if (Data != null)
			{
				Data.Selected = cbSelect.IsChecked.GetValueOrDefault();
				Data.SelectedChange();
			}
		}

		/// <summary>
		/// Evento que se produce al hacer click sobre el botón de subida de la línea.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void btnUp_Click(object sender, RoutedEventArgs e)
		{
			MoveLine(this, Data.ControlLine, false);
		}

		/// <summary>
		/// Evento que se produce al hacer click sobre el botón de bajada de la línea.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void btnDown_Click(object sender, RoutedEventArgs e)
		{
			MoveLine(this, Data.ControlLine, true);
		}
		#endregion
	}
}
