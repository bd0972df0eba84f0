/*
 * Builds a panel of four relay editors for one driver line.
 */
using MisaVia;
using MD2400SA.Data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
	public partial class UserControlDriverLineRelay4 : UserControl
	{
		#region -- Constructor --

		public UserControlDriverLineRelay4(ParameterSA parameter, DriverLine driverLine, bool setDirty, Action update, Func<bool> changed, bool readOnly)
		{
			InitializeComponent();
			// Relay numbers run from 1 to 4; each editor gets the same parameters, callbacks and
			// read-only flag.
			for (byte i = 1; i <= 4; i++)
				pnlRelay.Children.Add(new UserControlRelay(parameter, driverLine, i, setDirty, update, changed, readOnly));
		}

		#endregion
	}
}
