// Stand-in for the licence component veComLic (not the real product): it answers as a licence
// server that always refuses. No key is valid, nothing is ever installed, and nothing passes the
// check.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace veComLic
{
	public enum LicStatus
	{
		veSTATUS_VALID,
		veSTATUS_NOKEY,
		veSTATUS_INVALID,
		veSTATUS_EXPIRED,
		veSTATUS_UPDATE_EXPIRED,
		veSTATUS_MAINTENANCE_EXPIRED
	}

	public class CLicClass
	{
		/// <summary>
		/// The licence text read, null when none was.
		/// </summary>
		private string m_Licence;

		/// <summary>
		/// No licence was ever installed, so the registry holds none.
		/// </summary>
		public void InitFromRegistry()
		{
			m_Licence = null;
		}

		/// <summary>
		/// Reads the licence file; a missing file throws.
		/// </summary>
		public void InitFromFile(string fileName)
		{
			m_Licence = File.ReadAllText(fileName).Trim();
		}

		/// <summary>
		/// No key at all when nothing was read, else an invalid one: the server refuses every key.
		/// </summary>
		public LicStatus CheckProduct(out int licenceCount, int product, bool checkServer)
		{
			licenceCount = 0;
			return string.IsNullOrEmpty(m_Licence) ? LicStatus.veSTATUS_NOKEY : LicStatus.veSTATUS_INVALID;
		}

		public DateTime ExpDate
		{
			get { return DateTime.MinValue; }
		}

		public string get_Props(string name)
		{
			return "";
		}

		public void Install()
		{
			throw new COMException("The licence server refused the licence.");
		}
	}
}
