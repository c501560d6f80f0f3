/*
 * Holds constant name strings for the settings tool; the connection form uses appName as the
 * caption of its error message boxes.
 */
using System.Security.Principal;
using Microsoft.Win32;
using System.ServiceProcess;
using System.DirectoryServices;

namespace MonitorSettings
{
	internal class CommonDefinitions
	{
		public const string appName = "Cyleno Monitor Settings";
		public const string companyName = "Cyleno";
		public const string productName = "Cyleno Monitor for VMware";


		public CommonDefinitions()
		{
			
		}

		
	}
}
