/*
 * A page header with a write-only Title. Its constructor fills in a fixed version label and
 * today's date in the current culture's short format.
 */
using System;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
	public partial class UserControlHeader : UserControl
	{
		#region -- Properties --

		public String Title { set { lblTitle.Text = value; } }

		#endregion

		#region -- Constructor --

		public UserControlHeader()
		{
			InitializeComponent();
			lblConfigTool.Text = String.Format("PC Config SA v{0}.{1}", 1, 5);
			lblDate.Text = DateTime.Now.ToShortDateString();
		}

		#endregion
	}
}
