/*
 * Builds the value area of a driver line by stacking one UserControlRelay per relay in pnlRelay.
 * Every relay gets the same parameters, line, callbacks and flags, plus its own position.
 */
using MisaVia;
using MD2400SA.Data;
using System;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
	/// <summary>
	/// Lógica de interacción para UserControlDriverLineRelay4.xaml
	/// </summary>
	public partial class UserControlDriverLineRelay4 : UserControl
	{
		#region Constructor
		/// <summary>
		/// Constructor de la clase.
		/// </summary>
		public UserControlDriverLineRelay4(ParameterSA parameter, DriverLine driverLine, bool setDirty, Action update, Func<bool> changed, bool readOnly, bool relayOptions = true)
		{
			InitializeComponent();

			int howMany = 4;

			// Positions run from 1 to 4, not 0 to 3.
			for (int i = 1; i <= howMany; i++)
			{
				pnlRelay.Children.Add(new UserControlRelay(parameter, driverLine, i, setDirty, update, changed, readOnly, relayOptions));
			}
		}
		#endregion
	}
}
