// Stand-in for the data types of the VMware VI SOAP proxy (VimApi): only the types and members
// that 013_Cyleno uses, as properties like the wsdl-generated ones.
using System;

namespace VimApi
{
    /// <summary>
    /// Plain data classes and enums for property-collector queries, inventory, performance, event
    /// and task results, with no methods or checks: each member is a get/set auto-property, so a
    /// new object has null references, zero numbers and false flags. Derived classes such as
    /// VmfsDatastoreInfo or CustomFieldStringValue add members that a caller reaches through a type
    /// test, and some value-type members sit beside a bool property named with a Specified suffix.
    /// </summary>
    public class ManagedObjectReference { public string type { get; set; } public string Value { get; set; } }
    public class AboutInfo { public string fullName { get; set; } public string apiType { get; set; } public string apiVersion { get; set; } public string productLineId { get; set; } }
    public class ServiceContent
    {
        public AboutInfo about { get; set; }
        public ManagedObjectReference rootFolder { get; set; }
        public ManagedObjectReference propertyCollector { get; set; }
        public ManagedObjectReference setting { get; set; }
        public ManagedObjectReference userDirectory { get; set; }
        public ManagedObjectReference sessionManager { get; set; }
        public ManagedObjectReference taskManager { get; set; }
        public ManagedObjectReference eventManager { get; set; }
        public ManagedObjectReference perfManager { get; set; }
        public ManagedObjectReference searchIndex { get; set; }
    }
    public class OptionValue { public string key { get; set; } public object value { get; set; } }
    public class Description { public string key { get; set; } public string label { get; set; } public string summary { get; set; } }
    public class ElementDescription : Description { }
    public class VirtualMachineMksTicket { public string ticket { get; set; } public string cfgFile { get; set; } public string host { get; set; } public int port { get; set; } public bool portSpecified { get; set; } }

    // property collector
    public class PropertySpec { public string type { get; set; } public bool all { get; set; } public bool allSpecified { get; set; } public string[] pathSet { get; set; } }
    public class SelectionSpec { public string name { get; set; } }
    public class TraversalSpec : SelectionSpec { public string type { get; set; } public string path { get; set; } public bool skip { get; set; } public SelectionSpec[] selectSet { get; set; } }
    public class ObjectSpec { public ManagedObjectReference obj { get; set; } public bool skip { get; set; } public SelectionSpec[] selectSet { get; set; } }
    public class PropertyFilterSpec { public PropertySpec[] propSet { get; set; } public ObjectSpec[] objectSet { get; set; } }
    public class DynamicProperty { public string name { get; set; } public object val { get; set; } }
    public class ObjectContent { public ManagedObjectReference obj { get; set; } public DynamicProperty[] propSet { get; set; } }

    // inventory
    public enum HostSystemConnectionState { connected, notResponding, disconnected }
    public enum HostSystemPowerState { poweredOn, poweredOff, standBy, unknown }
    public enum VirtualMachineConnectionState { connected, disconnected, orphaned, inaccessible, invalid }
    public enum VirtualMachinePowerState { poweredOff, poweredOn, suspended }
    public enum VirtualMachineToolsStatus { toolsNotInstalled, toolsNotRunning, toolsOld, toolsOk }
    public enum SharesLevel { low, normal, high, custom }
    public class VirtualMachineConfigInfoDatastoreUrlPair { public string name { get; set; } public string url { get; set; } }
    public class CustomFieldDef { public int key { get; set; } public string name { get; set; } }
    public class CustomFieldValue { public int key { get; set; } }
    public class CustomFieldStringValue : CustomFieldValue { public string value { get; set; } }
    public class HostScsiDiskPartition { public string diskName { get; set; } }
    public class HostFileSystemVolume { public string name { get; set; } }
    public class HostVmfsVolume : HostFileSystemVolume { public string uuid { get; set; } public HostScsiDiskPartition[] extent { get; set; } }
    public class HostFileSystemMountInfo { public HostFileSystemVolume volume { get; set; } }
    public class DatastoreInfo { public string name { get; set; } public string url { get; set; } }
    public class VmfsDatastoreInfo : DatastoreInfo { public HostVmfsVolume vmfs { get; set; } }
    public class DatastoreSummary { public long capacity { get; set; } public long freeSpace { get; set; } public bool accessible { get; set; } public string type { get; set; } }
    public class HostHardwareElementInfo { public string name { get; set; } public ElementDescription status { get; set; } }
    public class HostHardwareStatusInfo { public HostHardwareElementInfo[] cpuStatusInfo { get; set; } public HostHardwareElementInfo[] memoryStatusInfo { get; set; } public HostHardwareElementInfo[] storageStatusInfo { get; set; } }
    public class HostNumericSensorInfo
    {
        public string name { get; set; } public ElementDescription healthState { get; set; } public long currentReading { get; set; }
        public int unitModifier { get; set; } public string baseUnits { get; set; } public string rateUnits { get; set; } public string sensorType { get; set; }
    }
    public class HostSystemHealthInfo { public HostNumericSensorInfo[] numericSensorInfo { get; set; } }
    public class HealthSystemRuntime { public HostSystemHealthInfo systemHealthInfo { get; set; } public HostHardwareStatusInfo hardwareStatusInfo { get; set; } }

    // performance
    public enum PerfSummaryType { average, maximum, minimum, latest, summation, none }
    public class PerfCounterInfo { public int key { get; set; } public ElementDescription nameInfo { get; set; } public ElementDescription groupInfo { get; set; } public PerfSummaryType rollupType { get; set; } }
    public class PerfInterval { public string name { get; set; } public int samplingPeriod { get; set; } public int length { get; set; } }
    public class PerfProviderSummary { public ManagedObjectReference entity { get; set; } public bool currentSupported { get; set; } public bool summarySupported { get; set; } public int refreshRate { get; set; } }
    public class PerfMetricId { public int counterId { get; set; } public string instance { get; set; } }
    public class PerfQuerySpec
    {
        public ManagedObjectReference entity { get; set; } public PerfMetricId[] metricId { get; set; }
        public DateTime startTime { get; set; } public bool startTimeSpecified { get; set; } public DateTime endTime { get; set; } public bool endTimeSpecified { get; set; }
        public int intervalId { get; set; } public bool intervalIdSpecified { get; set; }
    }
    public class PerfSampleInfo { public DateTime timestamp { get; set; } public int interval { get; set; } }
    public class PerfMetricSeries { public PerfMetricId id { get; set; } }
    public class PerfMetricIntSeries : PerfMetricSeries { public long[] value { get; set; } }
    public class PerfEntityMetricBase { public ManagedObjectReference entity { get; set; } }
    public class PerfEntityMetric : PerfEntityMetricBase { public PerfSampleInfo[] sampleInfo { get; set; } public PerfMetricSeries[] value { get; set; } }

    // events; each event type is a subclass named like its description key
    public class EntityEventArgument { public string name { get; set; } }
    public class DatacenterEventArgument : EntityEventArgument { public ManagedObjectReference datacenter { get; set; } }
    public class ComputeResourceEventArgument : EntityEventArgument { public ManagedObjectReference computeResource { get; set; } }
    public class HostEventArgument : EntityEventArgument { public ManagedObjectReference host { get; set; } }
    public class VmEventArgument : EntityEventArgument { public ManagedObjectReference vm { get; set; } }
    public class Event
    {
        public int key { get; set; } public DateTime createdTime { get; set; } public string userName { get; set; } public string fullFormattedMessage { get; set; }
        public DatacenterEventArgument datacenter { get; set; } public ComputeResourceEventArgument computeResource { get; set; }
        public HostEventArgument host { get; set; } public VmEventArgument vm { get; set; }
    }
    public class VmPoweredOnEvent : Event { }
    public class EventDescriptionEventDetail
    {
        public string key { get; set; } public string category { get; set; } public string formatOnDatacenter { get; set; } public string formatOnComputeResource { get; set; }
        public string formatOnHost { get; set; } public string formatOnVm { get; set; } public string fullFormat { get; set; }
    }
    public enum EventFilterSpecRecursionOption { self, children, all }
    public class EventFilterSpecByEntity { public ManagedObjectReference entity { get; set; } public EventFilterSpecRecursionOption recursion { get; set; } }
    public class EventFilterSpecByTime { public DateTime beginTime { get; set; } public bool beginTimeSpecified { get; set; } public DateTime endTime { get; set; } public bool endTimeSpecified { get; set; } }
    public class EventFilterSpec
    {
        public EventFilterSpecByEntity entity { get; set; } public EventFilterSpecByTime time { get; set; } public string[] category { get; set; } public string[] type { get; set; }
        public bool disableFullMessage { get; set; } public bool disableFullMessageSpecified { get; set; } public bool eventChainIdSpecified { get; set; }
    }

    // tasks
    public class TaskInfo
    {
        public string key { get; set; } public string name { get; set; } public string descriptionId { get; set; } public ManagedObjectReference entity { get; set; }
        public DateTime queueTime { get; set; } public DateTime startTime { get; set; } public bool startTimeSpecified { get; set; }
        public DateTime completeTime { get; set; } public bool completeTimeSpecified { get; set; }
        public TaskReason reason { get; set; }
    }
    public class TaskReason { }
    public class TaskReasonUser : TaskReason { public string userName { get; set; } }
    public enum TaskFilterSpecTimeOption { queuedTime, startedTime, completedTime }
    public enum TaskFilterSpecRecursionOption { self, children, all }
    public class TaskFilterSpecByEntity { public ManagedObjectReference entity { get; set; } public TaskFilterSpecRecursionOption recursion { get; set; } }
    public class TaskFilterSpecByTime
    {
        public DateTime beginTime { get; set; } public bool beginTimeSpecified { get; set; } public DateTime endTime { get; set; } public bool endTimeSpecified { get; set; }
        public TaskFilterSpecTimeOption timeType { get; set; }
    }
    public class TaskFilterSpec { public TaskFilterSpecByEntity entity { get; set; } public TaskFilterSpecByTime time { get; set; } }
}
