/*
 * COM-visible contracts for report writing: the caller sets the write-only options, calls Init
 * with a database host and name, and adds node and counter IDs. Write then returns a controller to
 * poll for progress and result, or to cancel.
 */
using System;
using System.Runtime.InteropServices;

namespace MonitorWebAccess
{
[ComVisible(true)]
public interface IAsyncWriteControllerComWrapper
{
	bool IsFinished { get; }
	float CurrentProgress { get; }
	string Result { get; }
	void Cancel();
}

[ComVisible(true)]
public interface IReportWriterComWrapper
{
	DateTime StartTime { set; }
	DateTime EndTime { set; }
	int Type { set; }
	string TargetFileName { set; }
	string TemplateFileName { set; }
	string Caption { set; }
	string Author { set; }
	void Init(string i_DatabaseHost, string i_DatabaseName);
	void AddNode(long i_Node);
	void AddCounter(long i_Counter);
	IAsyncWriteControllerComWrapper Write();
	bool VmAvailability { set; }
	int MaxPointCount { set; }
}
}
