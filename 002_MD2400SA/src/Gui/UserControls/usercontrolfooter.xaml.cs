/*
 * Footer control that displays a number pushed in from outside.
 */
namespace MD2400SA.Gui.UserControls
{
  using System.Windows.Controls;


  // ****************************************************************************************************

  public partial class UserControlFooter : UserControl
  {
    /// <summary>
    /// Write-only; each value replaces the label content and cannot be read back.
    /// </summary>
    public int Number { set => this.lblNumber.Content = value; }


    // ----------------------------------------------------------------------------------------------------

    public UserControlFooter()
    {
      InitializeComponent();
    }
  }
}
