using System;
using System.Windows.Forms;
using Cyleno.Common.UI;

namespace MonitorSettings
{
    /// <summary>
    /// The Windows object picker as the dialogs call it, over Cyleno.Common's ADPicker. Null means
    /// nothing was picked; when the picker can't open (Mono has no Windows object picker), the
    /// error is shown and null returned, so the caller's text box keeps its text.
    /// </summary>
    public class ObjectPicker
    {
        public class ADObject
        {
            /// <summary>
            /// What ADPicker returns by default: the UPN in a domain, the account name otherwise.
            /// </summary>
            public string UPN;
        }

        public ADObject[] ShowObjectPicker(IntPtr owner)
        {
            try
            {
                using (ADPicker picker = new ADPicker())
                {
                    if (picker.ShowDialog(Control.FromHandle(owner)) != DialogResult.OK)
                        return null;
                    return Array.ConvertAll(picker.ReturnValues, value => new ADObject { UPN = (string)value });
                }
            }
            catch (Exception e)
            {
                Log.Instance().Write(e, "Object picker");
                MessageBox.Show("The object picker can't open: " + e.Message, CommonDefinitions.appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
    }
}
