using MisaVia.Delegates;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// The validation half of UserControlLanguageValidate on a plain UserControl: valid only while no
    /// tracked control is false.
    /// </summary>
    public abstract class UserControlValidation : UserControl
    {
        private Dictionary<FrameworkElement, bool> mValidationControls;

        public event VoidGeneric<bool> CheckValid = (b, c) => { };

        public bool Validated { get { return !mValidationControls.ContainsValue(false); } }

        public UserControlValidation()
        {
            mValidationControls = new Dictionary<FrameworkElement, bool>();
        }

        public void SetValidation(FrameworkElement control, bool valid)
        {
            mValidationControls[control] = valid;
            CheckValid(this, Validated);
        }
    }
}
