/*
 * Adds a validation registry to the language-aware control. Callers report each child control as
 * valid or invalid, and every change raises CheckValid with the combined result, which is true
 * only when no registered control is invalid.
 */
using MisaVia;
using MisaVia.Delegates;
using System.Collections.Generic;
using System.Windows;

namespace MD2400SA.Gui.UserControls
{
    public abstract class UserControlLanguageValidate : UserControlLanguage
    {
        private Dictionary<FrameworkElement, bool> mValidationControls;

        public event VoidGeneric<bool> CheckValid = (b, c) => { };

        /// <summary>
        /// An empty registry counts as valid, so after ClearValidation this returns true.
        /// </summary>
        public bool Validated { get { return !mValidationControls.ContainsValue(false); } }

        public UserControlLanguageValidate()
        {
            mValidationControls = new Dictionary<FrameworkElement, bool>();
        }

        public void ClearValidation()
        {
            // Unlike RemoveValidation and SetValidation, clearing does not raise CheckValid.
            mValidationControls.Clear();
        }

        public void RemoveValidation(FrameworkElement control)
        {
            mValidationControls.Remove(control);
            CheckValid(this, Validated);
        }

        public void SetValidation(FrameworkElement control, bool valid)
        {
            if (!mValidationControls.ContainsKey(control))
            {
                mValidationControls.Add(control, valid);
            }
            else
            {
                mValidationControls[control] = valid;
            }
            CheckValid(this, Validated);
        }

        /// <summary>
        /// Returns true only for a control registered as invalid; a control that was never
        /// registered counts as not invalid.
        /// </summary>
        public bool CheckControlInvalid(FrameworkElement control)
        {
            bool result = false;
            if (mValidationControls.ContainsKey(control) && !mValidationControls[control])
            {
                result = true;
            }
            return result;
        }
    }
}
