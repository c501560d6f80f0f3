/*
 * Contract for the service client: a settable endpoint URL and two calls that return categories
 * and excluded objects as interface arrays.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyleno.BusinessView {
    [GuidAttribute("74868604-2B94-4657-93FF-A56F4C17C694")]
    public interface IService {
        string Url { get; set; }
        ICategoryInfo[] GetCategories();
        IExcludedObject[] GetExcludedObjects();
    }
}
