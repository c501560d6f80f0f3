/*
 * Looks up a named message string from the "<assembly name>.messages" resources of the executing
 * assembly. A name that is not found yields null from GetString, while any exception during lookup
 * is swallowed and the placeholder text is returned instead.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Cyleno.Common.UI.Internals
{
    class ResourcesController
    {
        private ResourcesController()
        { }

        public static string GetMessageString(string name)
        {
            // Only the empty string is rejected here; a null name reaches the lookup inside the
            // try block.
            if(name == "")
                throw new ArgumentNullException("name");

            // A new ResourceManager is created on every call.
            ResourceManager rm =
                new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".messages",
                                    Assembly.GetExecutingAssembly());
            string text = "<Resource string not found>";
            try
            {
                text = rm.GetString(name);
            }
            catch{ /* suppress exceptions*/ }

            return text;
        }
    }
}
