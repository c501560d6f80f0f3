using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cyleno.UI.Controls
{
    /// <summary>Because GroupBox are not designer friendly off the shelf, you must lock the winctrls, otherwise you need
    /// to create in reverse order and set the parent so the controls sit underneath the group box
    /// </summary>
    public class GroupBoxExDesigner : ParentControlDesigner
    {
        /// <summary>
        /// This inherits ParentControlDesigner so controls dropped on the box become its children
        /// at design time.
        /// </summary>
        public GroupBoxExDesigner()
        {
        }
    }
}
