/*
 * Shows a siren driver line's mode as two clickable labels, pulse and continuous, reading and
 * writing only the first relay value. A click stores the new mode, then asks the changed callback
 * to accept it. If the callback refuses, the old value is restored before the labels are
 * recolored.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;

using MisaVia;
using MisaVia.Protocol;

using MD2400SA.Data;
namespace MD2400SA.Gui.UserControls
{
	public partial class UserControlDriverLineSirene : UserControlLanguage
	{
		#region -- Atributes --

		private DriverLine mDriver;
		private bool mSetDirty;
		private bool mReadOnly;
		private Func<bool> mChanged;

		#endregion

		#region -- Constructor --

		public UserControlDriverLineSirene(DriverLine driverLine, bool setDirty, Func<bool> changed, bool readOnly)
		{
			InitializeComponent();

			mDriver = driverLine;
			mSetDirty = setDirty;
			mReadOnly = readOnly;
			mChanged = changed;

			LoadValue();
			LanguageChanged(this);
		}

		#endregion

		#region -- Override methots --

		protected override void LanguageChanged(object sender)
		{
			lblPulse.Content = Singleton<PcConfig>.Instance.GetString("pulse");
			lblContinuous.Content = Singleton<PcConfig>.Instance.GetString("continuous");
		}

		#endregion

		#region -- Auxiliar methods --

		private void LoadValue()
		{
			// The active mode is drawn black and the other light gray; a stored value matching
			// neither mode leaves both labels gray.
			lblPulse.Foreground = new SolidColorBrush(mDriver.RelayValues[0] == (byte)ControlModuleValue.Acionado ? Colors.Black : Colors.LightGray);
			lblContinuous.Foreground = new SolidColorBrush(mDriver.RelayValues[0] == (byte)ControlModuleValue.SirenContinuousOperation ? Colors.Black : Colors.LightGray);
		}

		private void ChangeValue(ControlModuleValue value)
		{
			// Read-only controls, and clicks on the mode already set, do nothing, so the callback
			// never runs for a no-op.
			if (!mReadOnly && mDriver.RelayValues[0] != (byte)value)
			{
				byte oldValue = mDriver.RelayValues[0];
				mDriver.RelayValues[0] = (byte)value;
				if (!mChanged())
					mDriver.RelayValues[0] = oldValue;
				LoadValue();
			}
		}

		#endregion

		#region -- Events --

		private void lblPulse_MouseDown(object sender, MouseButtonEventArgs e)
		{
			ChangeValue(ControlModuleValue.Acionado);
		}

        private void lblContinuous_MouseDown(object sender, MouseButtonEventArgs e)
		{
			ChangeValue(ControlModuleValue.SirenContinuousOperation);
		}

		#endregion
	}
}
