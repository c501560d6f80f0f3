/*
 * Wraps one ErrorProvider and records, in a Set, which controls currently carry an error, so
 * callers can ask whether any control is invalid. SetError registers the control and ClearError
 * unregisters it. GetError rebuilds a failing CBoolResult from the text the provider stored.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonTools
{
    public class CErrorProviderEx
    {

        private ErrorProvider _provider = new ErrorProvider();
        private Set<Control> _controls = new Set<Control>();

        public CErrorProviderEx()
        {
        }

        /// <summary>
        /// The control is registered even when value is empty, so HasError then returns true
        /// although nothing is shown. Only ClearError unregisters a control.
        /// </summary>
        public void SetError(Control control, string value)
        {
            _controls.Add(control);
            _provider.SetError(control, value);
        }

        public void ClearError(Control control)
        {
            _controls.Remove(control);
            _provider.SetError(control, string.Empty);
        }

        public void SetError(Control control, CBoolResult result)
        {
            if (!result)
                SetError(control, result.Description);
            else
                ClearError(control);
        }

        public bool HasError(Control control)
        {
            return _controls.Exist(control);
        }

        public CBoolResult GetError(Control control)
        {
            if (!HasError(control))
                return CBoolResult.True;
            else
                return CBoolResult.False(_provider.GetError(control));
        }

        public bool HasErrors()
        {
            return _controls.Count > 0;
        }
    }
}
