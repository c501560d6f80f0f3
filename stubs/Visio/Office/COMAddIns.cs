// Stand-in for the Office shared library (Microsoft.Office.Core COMAddIns, COMAddIn) and for
// Extensibility's IDTExtensibility2, which Office hosts such as Visio use to load COM add-ins.
// Not the real library: an add-in is "registered" when a class with a fitting ProgId attribute
// that implements IDTExtensibility2 is loaded or sits beside the program; Item creates it and
// calls its OnConnection, as the host does when it loads an add-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Extensibility
{
    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1
    }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}

namespace Microsoft.Office.Core
{
    using Extensibility;

    public class COMAddIn
    {
        internal COMAddIn(IDTExtensibility2 addin)
        {
            Object = addin;
        }

        internal object Object { get; private set; }
        public bool Connect { get; internal set; }
    }

    /// <summary>
    /// The add-ins of one host application; the host hands itself in and calls Disconnect when
    /// it quits.
    /// </summary>
    public class COMAddIns
    {
        private readonly object m_Application;
        private readonly Dictionary<string, COMAddIn> m_Loaded = new Dictionary<string, COMAddIn>(StringComparer.OrdinalIgnoreCase);

        public COMAddIns(object application)
        {
            m_Application = application;
        }

        /// <summary>
        /// Loads the add-in of that ProgId on first use. An unknown ProgId throws, as the host's
        /// collection does for an unknown key.
        /// </summary>
        public COMAddIn Item(ref object Index)
        {
            string progId = Convert.ToString(Index);
            COMAddIn addIn;
            if (m_Loaded.TryGetValue(progId, out addIn))
                return addIn;

            Type type = FindAddInType(progId);
            if (type == null)
                throw new COMException("No COM add-in is registered as '" + progId + "'.");

            IDTExtensibility2 instance = (IDTExtensibility2)Activator.CreateInstance(type);
            addIn = new COMAddIn(instance);
            m_Loaded.Add(progId, addIn);
            Array custom = new object[0];
            instance.OnConnection(m_Application, ext_ConnectMode.ext_cm_AfterStartup, addIn, ref custom);
            instance.OnStartupComplete(ref custom);
            addIn.Connect = true;
            return addIn;
        }

        /// <summary>
        /// Tells every connected add-in that the host shuts down.
        /// </summary>
        public void Disconnect()
        {
            Array custom = new object[0];
            foreach (COMAddIn addIn in m_Loaded.Values)
            {
                IDTExtensibility2 instance = (IDTExtensibility2)addIn.Object;
                instance.OnBeginShutdown(ref custom);
                instance.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                addIn.Connect = false;
            }
            m_Loaded.Clear();
        }

        // The loaded assemblies are searched first, then the assemblies beside the program.
        private static Type FindAddInType(string progId)
        {
            List<string> loaded = new List<string>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = FindIn(assembly, progId);
                if (type != null)
                    return type;
                if (!assembly.IsDynamic && assembly.Location.Length > 0)
                    loaded.Add(Path.GetFullPath(assembly.Location));
            }
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                if (loaded.Contains(Path.GetFullPath(file)))
                    continue;
                try
                {
                    Type type = FindIn(Assembly.LoadFrom(file), progId);
                    if (type != null)
                        return type;
                }
                catch (BadImageFormatException)
                {
                }
                catch (FileLoadException)
                {
                }
            }
            return null;
        }

        private static Type FindIn(Assembly assembly, string progId)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type type in types)
            {
                // A type whose fields or bases name an assembly that is not there cannot be looked
                // into, and so is not the add-in (e.g. a test adapter beside the program).
                try
                {
                    if (type == null || !type.IsClass || type.IsAbstract || !typeof(IDTExtensibility2).IsAssignableFrom(type))
                        continue;
                    ProgIdAttribute attr = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    if (attr != null && string.Equals(attr.Value, progId, StringComparison.OrdinalIgnoreCase))
                        return type;
                }
                catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException)
                {
                }
            }
            return null;
        }
    }
}
