/*
 * Holds one static instance of each table scheme. Tables such as HostTable pass these to their
 * base constructors, so all Database instances share the same scheme objects.
 */
using System;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
public class Schemes
{
	public static HostScheme Host = new HostScheme();
	public static EntityScheme Entity = new EntityScheme();
	public static AlarmScheme Alarm = new AlarmScheme();
	public static TriggerScheme Trigger = new TriggerScheme();
	public static ActionScheme Action = new ActionScheme();
	public static TriggeredAlarmScheme TriggeredAlarm = new TriggeredAlarmScheme();
	public static DeviceScheme Device = new DeviceScheme();
	public static EventScheme Event = new EventScheme();
	public static ServiceHeartbeatScheme ServiceHeartbeat = new ServiceHeartbeatScheme();
}
}
