/*
 * Parameterless exception type for this namespace's database layer, carrying no message.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using VM = CylenoPerfDataRetriever;


namespace MonitorWebAccess
{
internal class DatabaseCorruptedException : Exception
	{
		public DatabaseCorruptedException()
		{
		}
	}

}
