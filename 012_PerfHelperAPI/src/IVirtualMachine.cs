/*
 * Extends the shared entity members with a lookup of the virtual machine's custom name/value
 * fields.
 */
using System;
using System.Runtime.InteropServices;


namespace PerfHelperAPI
{
    [Guid("7D579A81-5320-4b4f-B459-4F55B3D2FCB3")]
    public interface IVirtualMachine : ICylenoEntity
    {
        [DispId(100)]
        ICustomField[] GetCustomFields();
    }
}
