/*
 * Declares read-only interfaces with fixed GUIDs. A category info pairs one category item with an
 * array of group items, and each item exposes a Name and a FriendlyName.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ComponentModel;
using BusinessViewAccessor.BusinessViewAPI;

namespace Cyleno.BusinessView {
    [GuidAttribute("84466165-610A-4f80-BF3A-DE1F4CF126A8")]
    public interface IFriendlyNamedItem
    {
        string Name { get; }

        string FriendlyName { get; }
    }

    [GuidAttribute("B9C2BBAA-475F-4bfb-B913-1CBEC2EBF9CF")]
    public interface ICategoryInfo
    {
        IFriendlyNamedItem Category { get; }

        IFriendlyNamedItem[] Groups { get; }
    }
}
