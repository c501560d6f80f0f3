/*
 * Shows a CBoolResult on a WinForms control through an ErrorProvider: a failing result shows its
 * description, a passing one clears the error with an empty string. Returns the outcome.
 */
using System.Windows.Forms;

namespace CommonTools
{
    public static class CControlValidator
    {
        public static bool Validate(CBoolResult result, Control control, ErrorProvider errorProvider)
        {
            if (!result)
                errorProvider.SetError(control, result.Description);
            else
                errorProvider.SetError(control, string.Empty);

            return result.Result;
        }
    }
}
