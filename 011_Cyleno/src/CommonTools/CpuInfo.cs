/*
 * Holds a processor name that is set once, at construction.
 */
using System.Management;

namespace CommonTools
{
	public class CpuInfo
	{
		public readonly string Name;

		public CpuInfo( string name )
		{
			Name = name;
		}
	}
}
