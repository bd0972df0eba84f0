/*
 * Header control showing a caller-set title, a fixed version label and the construction date.
 */
namespace MD2400SA.Gui.UserControls
{
  using System;
  using System.Windows.Controls;


  // ****************************************************************************************************

  public partial class UserControlHeader : UserControl
  {
    public string Title { set => this.lblTitle.Text = value; }


    // ----------------------------------------------------------------------------------------------------

    public UserControlHeader()
    {
      InitializeComponent();

      this.lblConfigTool.Text = string.Format("PC Config SA v{0}.{1}", 1, 6);
      // Read once in the current culture's short date format; it does not refresh later.
      this.lblDate.Text = DateTime.Now.ToShortDateString();
    }
  }
}
