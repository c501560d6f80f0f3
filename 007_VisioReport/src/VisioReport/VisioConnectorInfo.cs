/*
 * Holds one connector between two diagram objects, given by its two endpoint names and a type
 * string. It also maps connector type strings to Visio default colours. Key gives the same string
 * for a pair whatever its direction. The colour lookup is static and depends only on the type
 * string.
 */
using System;

namespace VisioReport
{
	public class VisioConnectorInfo
	{
		/// <summary>
		/// From and To can be changed after construction. The type can only be set through the
		/// three-argument constructor, because Type has no setter.
		/// </summary>
		private string m_from;
		private string m_to;
		private string m_type;

		public VisioConnectorInfo( string from, string to, string type )
		{
			m_from = from;
			m_to = to;
			m_type = type;
		}

		public string Key
		{
			get
			{
				// The comparison ignores case, and the smaller name goes first so both directions
				// give one key. Example: with from "Net" and to "Host", Compare returns a positive
				// value, the else branch runs and the key is "HostNet". Swapping the endpoints
				// takes the first branch and gives "HostNet" again. Equal names take the else
				// branch.
				if ( string.Compare( m_from, m_to, true ) < 0 )
				{
					return m_from + m_to;
				}
				else
				{
					return m_to + m_from; 
				}
			}
		}

		/// <summary>
		/// Leaves all three fields null, and Type then stays null for good. Key on such an instance
		/// compares two nulls as equal, takes the else branch and concatenates null with null,
		/// which gives an empty string.
		/// </summary>
		public VisioConnectorInfo()
		{

        }

        public string From
        {
            get { return m_from; }
            set { m_from = value; }
        }

        public string To
        {
            get { return m_to; }
            set { m_to = value; }
        }

        public string Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// Matches the type string exactly and case-sensitively against the listed names. Several
        /// types share a colour: HostVirtualSwitchNetwork, HostSystemNetwork,
        /// NetworkServiceConsole, ResourcePoolVirtualMachine and FolderFolder all give dark green.
        /// </summary>
        public static Microsoft.Office.Interop.Visio.VisDefaultColors GetColorByConnectorType(string type)
        {
            switch (type)
            {
                case "HostSystemHostVirtualSwitchWithOutPhysicalNic":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkRed;
                case "HostVirtualSwitchNetwork":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkGreen;
                case "HostSystemNetwork":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkGreen;
                case "HostSystemNetworkDisconnected":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkBlue;
                case "NetworkVirtualMachine":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visPurple;
                case "NetworkDisconnectedVirtualMachineNoNetwork":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkCyan;
                case "HostSystemPhysicalNic":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkCyan;
                case "PhysicalNicHostVirtualSwitch":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkRed;
                case "NetworkServiceConsole":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkGreen;
                case "NetworkVMKernel":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkRed;
                case "HostSystemStorage":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkYellow;
                case "HostSystemSharedStorage":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visPurple;
                case "StorageVirtualMachine":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkCyan;
                case "SharedStorageVirtualMachine":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkRed;
                case "ResourcePoolVirtualMachine":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkGreen;
                case "ResourcePoolResourcePool":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkBlue;
                case "FolderDatacenter":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkYellow;
                case "FolderClusterComputeResource":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visPurple;
                case "ClusterComputeResourceResourcePool":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkCyan;
                case "ComputeResourceResourcePool":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkRed;
                case "FolderFolder":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkGreen;
                case "HostSystemVirtualMachine":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visCyan;
                case "ClusterComputeResourceHostSystem":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visGray40;
                case "HostSystemVMotion":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkYellow;
                case "ActivePathConnector":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visRed;
                case "DeadPathConnector":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visBlack;
                case "Connector":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visBlack;
                case "ClusterComputeResourceVMotionConfig":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkBlue;
                case "VMotionConfigSharedStorage":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visGreen;
                case "VMotionConfigHostSystem":
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visDarkYellow;
                // A type that is not listed, null included, ends here and gets black, the same
                // colour that Connector and DeadPathConnector get explicitly.
                default:
                    return Microsoft.Office.Interop.Visio.VisDefaultColors.visBlack;
            }
        }
	}	
}
