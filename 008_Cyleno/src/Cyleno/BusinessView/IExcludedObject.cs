/*
 * Read-only view of one excluded object under a fixed GUID, exposing its VCenterServer and
 * ObjectMORef strings.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyleno.BusinessView {
    [GuidAttribute("4E3E35DD-C956-4c44-8044-71A9847CB40F")]
    public interface IExcludedObject
    {
        string VCenterServer { get; }

        string ObjectMORef { get; }
    }
}
