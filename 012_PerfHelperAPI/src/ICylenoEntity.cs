using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    /// <summary>
    /// the default interface of the Helper API COM
    /// </summary>
    [Guid("A4F8B51C-4834-48ee-8C80-604A78E56F57")]
    public interface ICylenoEntity
    {
        /// <summary>
        /// DispIds 1 to 4 are shared by every derived entity interface; derived members start at
        /// 100.
        /// </summary>
        [DispId(1)]
        string Id { get; }
        [DispId(2)]
        string typeEntity { get; }
        [DispId(3)]
        string Name { get; }
        [DispId(4)]
        string ParentId { get; }

    }
}
