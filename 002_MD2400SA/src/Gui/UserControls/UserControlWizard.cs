using MisaVia.Delegates;
using MD2400SA.Gui.Windows;
using System.Collections.Generic;
using System.Windows;

namespace MD2400SA.Gui.UserControls
{
    public abstract class UserControlWizard : UserControlLanguage
    {
        /// <summary>
        /// Validation event with parameter success.
        /// </summary>
        public event VoidGeneric<bool> CheckValid = (b, c) => { };
        /// <summary>
        /// Control have right input
        /// </summary>
        private Dictionary<FrameworkElement, bool> mValidationControls;
        /// <summary>
        /// Success of all controls
        /// </summary>
        public bool Validated
        {
            get
            {
                // True when no control has reported false; with no controls registered yet the
                // page counts as valid.
                return !mValidationControls.ContainsValue(false);
            }
        }
        /// <summary>
        /// Window
        /// </summary>
        protected WindowWizard mWindow;

        public UserControlWizard(WindowWizard windowWizard)
        {
            mWindow = windowWizard;
            mValidationControls = new Dictionary<FrameworkElement, bool>();
        }

        /// <summary>
        /// Call event to check if controls have right input.
        /// </summary>
        public void CheckValidation()
        {
            // Reports the current combined state without changing any control's entry.
            CheckValid(this, Validated);
        }
        /// <summary>
        /// Set validation of control.
        /// </summary>
        /// <param name="control">Control</param>
        /// <param name="valid">Validation</param>
        public void SetValidation(FrameworkElement control, bool valid)
        {
            // The first report of a control registers it; later reports overwrite it. Controls are
            // never removed, so one stuck at false keeps the page invalid.
            if (!mValidationControls.ContainsKey(control))
            {
                mValidationControls.Add(control, valid);
            }
            else
            {
                mValidationControls[control] = valid;
            }
            // Raised on every call, even when the value did not change.
            CheckValid(this, Validated);
        }
        /// <summary>
        /// Load controls
        /// </summary>
        public virtual void LoadControl()
        { }
        /// <summary>
        /// Next button callback
        /// </summary>
        /// <returns>Success</returns>
        public virtual bool NextCallBack()
        {
            // Default lets the wizard advance; pages override to veto with false.
            return true;
        }
    }
}
