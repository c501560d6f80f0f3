/*
 * Declares the abstract contract for an appendable text store, with a length, a full name and a
 * Shift operation that takes a maximum log count; KnownTypes lists the TextFile kind.
 */
namespace Cyleno.Common
{
    public abstract class Storage
    {
        #region enums

        public enum KnownTypes
        {
            /// <summary>
            /// <see cref="TextFileStorage"/>
            /// </summary>
            TextFile
        }

        #endregion

        public abstract long Length { get;}
        public abstract void Shift(int maxLogsCount);
        public abstract string FullName { get; }
        public abstract void Append(string str);
        public abstract void AppendLine(string str);
        public abstract void AppendFormat(string formatString, params object[] args);
    }
}
