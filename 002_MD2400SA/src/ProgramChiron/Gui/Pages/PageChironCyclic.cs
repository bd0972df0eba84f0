using MisaVia;
using MD2400SA.ProgramChiron.Data.Parameters;
using MD2400SA.ProgramChiron.Gui.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.ProgramChiron.Gui.Pages
{
    /// <summary>
    /// Edits the module's parameter bytes in place, one numbered box per byte, since no caller names
    /// their meaning. CheckValid reports false while any box holds no 7-bit value (0..127): payload
    /// bytes of the serial frames stay below 0x80.
    /// </summary>
    public class PageChironCyclic : UserControlChironBase
    {
        private ParametersChiron mParameters;
        private Label mLblHeader;

        public PageChironCyclic(ParametersChiron parameters) : base()
        {
            mParameters = parameters;
            mLblHeader = new Label();
            WrapPanel values = new WrapPanel() { MaxWidth = 640 };

            for (int i = 0; i < mParameters.Values.Count; i++)
            {
                int index = i;
                TextBox tb = new TextBox() { Text = mParameters.Values[i].ToString(), Width = 40, Margin = new Thickness(2) };
                tb.TextChanged += (s, e) => ValueChanged(tb, index);
                StackPanel item = new StackPanel() { Margin = new Thickness(2) };
                item.Children.Add(new Label() { Content = (i + 1).ToString() });
                item.Children.Add(tb);
                values.Children.Add(item);
            }

            StackPanel content = new StackPanel();
            content.Children.Add(mLblHeader);
            content.Children.Add(values);
            Content = content;
        }

        protected override void LanguageChanged(object sender)
        {
            mLblHeader.Content = Singleton<PcConfig>.Instance.GetString("parameters");
        }

        private void ValueChanged(TextBox tb, int index)
        {
            bool valid = byte.TryParse(tb.Text, out byte value) && value < 0x80;
            // An invalid entry leaves the byte as it was; OK stays disabled until it is fixed.
            if (valid) mParameters.Values[index] = value;
            tb.Template = FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            SetValidation(tb, valid);
        }
    }
}
