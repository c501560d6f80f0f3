/*
 * Static tracing entry points. Almost every method is marked Conditional("DEBUG"), so release
 * builds drop the calls together with their argument evaluation. The skipFrames overloads capture
 * StackFrame objects relative to the caller, with file and line information where symbols exist.
 * Other overloads take the file, line and method name as arguments. AssignVariable,
 * FinalizeTracing and DumpData are not conditional and stay in every build.
 */
using System;
using System.Diagnostics;

namespace Utilities
{
	public static class Tracer
	{
		static Tracer()
		{
		}

		public static void FinalizeTracing()
		{
		}

		[Conditional("DEBUG")] 
		public static void LogMethodStart()
		{
		}

		/// <summary>
		/// StackFrame(n, true) counts n frames up from this method. Example: skipFrames 1 gives
		/// frame 0 (this method), frame 1 (its caller) and frame 2 (the caller's caller).
		/// </summary>
		[Conditional("DEBUG")] 
		public static void LogMethodStart(int skipFrames)
		{
			StackFrame previousFrame = new StackFrame(skipFrames-1, true);
			StackFrame currentFrame = new StackFrame(skipFrames, true);
			StackFrame nextFrame = new StackFrame(skipFrames+1, true);
		}

		[Conditional("DEBUG")] 
		public static void LogMethodFinish()
		{
		}

		[Conditional("DEBUG")] 
		public static void LogMethodFinish(int skipFrames)
		{
			StackFrame currentFrame = new StackFrame(skipFrames, true);
		}

		[Conditional("DEBUG")]
		public static void LogPrint(PRINTMESSAGETYPE SeverityType, string Format, params object[] args)
		{
			// Frame 1 is the method that called LogPrint.
			StackFrame CurFrame = new StackFrame(1,true);
		}

		[Conditional("DEBUG")] 
		public static void LogMethodStart(string FileName, int LineNumber, string MethodName)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogCallerMethod(string FileName, int LineNumber, string MethodName)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogAssertion(string FileName, int LineNumber, bool AssertCondition, string AssertTag)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogPrint(string FileName, int LineNumber, PRINTMESSAGETYPE SeverityType, string Message)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogPrint(string FileName, int LineNumber, PRINTMESSAGETYPE SeverityType, string Format, params object [] args)
		{
		}

		/// <summary>
		/// Stores VarValue into the caller's variable through the ref parameter and returns it, so
		/// an assignment can be used inside an expression in both build types.
		/// </summary>
		public static VarType AssignVariable<VarType>(string FileName, int LineNumber, string VarName, ref VarType Variable, VarType VarValue)
		{
			Variable = VarValue;
			return Variable;
		}

		[Conditional("DEBUG")] 
		public static void LogVariableAssignment(string FileName, int LineNumber, string VarName, string OldValue, string NewValue)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogVariableValue(string FileName, int LineNumber, string VarName, string Value)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogMethodArgs(string FileName, int LineNumber, params object [] args)
		{
		}

		[Conditional("DEBUG")] 
		public static void LogMethodFinish(string FileName, int LineNumber, string MethodName)
		{
		}

		/// <summary>
		/// Only '&lt;' and '&gt;' are replaced. Example: "a&lt;b&gt;" becomes "a&amp;lt;b&amp;gt;".
		/// </summary>
		private static string DumpData(string Data)
		{
			return Data.Replace("<", "&lt;").Replace(">", "&gt;");
		}
	}
}
