/*
 * Serializable exception type that is constructed with a message only.
 */
using System;

namespace Utilities
{
    [Serializable]
    public class WarningException : Exception
    {
        public WarningException(string message) : base(message)
        {
        }
    }
}
