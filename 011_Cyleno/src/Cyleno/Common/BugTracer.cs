/*
 * Writes log lines, each prefixed with the name of the bug currently being tracked, to a log file,
 * and after each line runs that bug's optional action. Only one bug is tracked at a time, and
 * EnableBugTrack replaces it. Until EnableBugTrack is called, WriteLine logs nothing. Calls to the
 * three DEBUG-conditional methods are dropped in builds without that symbol.
 */
using System;
using System.Diagnostics;

namespace Cyleno.Common
{
	public class BugTracer
	{
		#region internal classes

		public delegate void BugAction();

		public class Bug
		{
			public string Name;
			public BugAction Action;
			bool m_isInvoking;
			public Bug(string bugName)
			{
				Name = bugName;
			}
			public bool IsInvoking
			{
				get
				{
					return m_isInvoking;
				}
			}
			public void InvokeAction()
			{
				if( Action != null )
				{
					m_isInvoking = true;
					try
					{
						Action();
					}
					finally
					{
						m_isInvoking = false;
					}
				}
			}
		}
		#endregion

		const string BugLogFile = @"C:\BugTracer.log";

		static Bug s_bug;
		static VLog s_log;

		static BugTracer()
		{
			s_log = new VLog(new FileStorage(BugLogFile));
			s_log = VLog.Synchronized(s_log);
		}
		public static Bug Current
		{
			get
			{
				return s_bug;
			}
		}
		[Conditional("DEBUG")]
		public static void EnableBugTrack( string bugName )
		{
			s_bug = new Bug(bugName);
		}
		[Conditional("DEBUG")]
		public static void WriteLine( string text )
		{
			WriteIt(text);
		}
		[Conditional("DEBUG")]
		public static void WriteLine(string text, params object[] args)
		{
			WriteIt( string.Format(text, args) );
		}
		static void WriteIt(string text )
		{
			if( s_bug != null )
			{
				s_log.Message( "[" + s_bug.Name + "] " + text );

				// The action may call WriteLine itself, and the IsInvoking check stops that from
				// starting the action again, which would recurse without end.
				if( !s_bug.IsInvoking )
					s_bug.InvokeAction();
			}
		}
	}
}
