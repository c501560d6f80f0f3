/*
 * Read-only COM name/value pair, returned in arrays by IVirtualMachine.GetCustomFields.
 */
using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    [Guid("E2061947-6CC8-4f48-ACAB-008343784506")]
    public interface ICustomField
    {
        [DispId(1)]
        string Name { get; }
        [DispId(2)]
        string Value { get; }
    }
}
