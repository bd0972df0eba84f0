using MisaVia;
using MisaVia.Protocol;
using MD2400SA.Data;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
	/// <summary>
	/// Lógica de interacción para UserControlDriverLineSirene.xaml
	/// </summary>
	public partial class UserControlDriverLineSirene : UserControlLanguage
	{
		#region Variables
		/// <summary>
		/// Línea de sirenas/hooters.
		/// </summary>
		private DriverLine mDriver;
		/// <summary>
		/// Indica si debe modificar el estado de los datos de la línea.
		/// </summary>
		private bool mSetDirty;
		/// <summary>
		/// Indica si debe realizar la comprobación de readonly.
		/// </summary>
		private bool mReadOnly;
		/// <summary>
		/// Función que gestiona la actualización de los datos.
		/// </summary>
		private Func<bool> mChanged;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor de la clase.
		/// </summary>
		/// <param name="driverLine">Líne de sirenas/hooters.</param>
		/// <param name="setDirty">Indica si debe modificar el estado de los datos de la línea.</param>
		/// <param name="changed">Función que gestiona la actualización de los datos.</param>
		/// <param name="readOnly">Indica si debe realizar la comprobación de readonly.</param>
		public UserControlDriverLineSirene(DriverLine driverLine, bool setDirty, Func<bool> changed, bool readOnly)
		{
			InitializeComponent();

			mDriver = driverLine;
			mSetDirty = setDirty;
			mReadOnly = readOnly;
			mChanged = changed;

			// Both calls read the fields set above, so those assignments must stay first.
			LoadValue();
			LanguageChanged(this);
		}
		#endregion

		#region Info
		/// <summary>
		/// Evento que se produce al cambiar de idioma.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		protected override void LanguageChanged(object sender)
		{
			lblPulse.Content = Singleton<PcConfig>.Instance.GetString("pulse");
			lblContinuous.Content = Singleton<PcConfig>.Instance.GetString("continuous");
		}

		/// <summary>
		/// Carga el valor del tipo de activación.
		/// </summary>
		private void LoadValue()
		{
			// The activation type is stored in RelayValues[0]. The active label is black and the
			// other is gray, and a value that is neither leaves both gray.
			lblPulse.Foreground = new SolidColorBrush(mDriver.RelayValues[0] == (int)ControlModuleValue.Pulso ? Colors.Black : Colors.LightGray);
			lblContinuous.Foreground = new SolidColorBrush(mDriver.RelayValues[0] == (int)ControlModuleValue.Continuo ? Colors.Black : Colors.LightGray);
		}

		/// <summary>
		/// Cambia el valor del tipo de activación.
		/// </summary>
		/// <param name="value">Valor.</param>
		private void ChangeValue(ControlModuleValue value)
		{
			// Read-only controls ignore clicks. Clicking the value already set also does nothing,
			// so Changed is not called.
			if (!mReadOnly && mDriver.RelayValues[0] != (int)value)
			{
				// The previous byte is kept so it can be restored if Changed returns false.
				byte prevValue = mDriver.RelayValues[0];
				mDriver.RelayValues[0] = (byte)value;

				if (!mChanged())
				{
					mDriver.RelayValues[0] = prevValue;
				}

				// The labels are redrawn after either outcome, so they show the stored value.
				LoadValue();
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Evento que se produce al hacer click sobre el pulso.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void lblPulse_MouseDown(object sender, MouseButtonEventArgs e)
		{
			ChangeValue(ControlModuleValue.Pulso);
		}

		/// <summary>
		/// Evento que se produce al hacer click sobre el continuo.
		/// </summary>
		/// <param name="sender">Objeto que provoca el evento.</param>
		/// <param name="e">Parámetros del evento.</param>
		private void lblContinuous_MouseDown(object sender, MouseButtonEventArgs e)
		{
			ChangeValue(ControlModuleValue.Continuo);
		}
		#endregion
	}
}
