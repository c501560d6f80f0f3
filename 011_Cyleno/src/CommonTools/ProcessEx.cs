/*
 * Looks up a running process by id and returns null instead of throwing when
 * Process.GetProcessById raises ArgumentException.
 */
using System;
using System.Diagnostics;

namespace CommonTools
{
	public class ProcessEx
	{
		public static Process FindProcessById(int processId)
		{
			
			Process proc=null;
			try
			{
				proc = Process.GetProcessById(processId);
			}
			catch(System.ArgumentException)
			{
			}
			return proc;
		}
		


	}
}
