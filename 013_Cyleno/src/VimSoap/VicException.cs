/*
 * connectImpl raises this, carrying only the underlying failure's message.
 */
using System;

namespace Cyleno.VimSoap
{
    public class VicException : System.Exception
    {
        public VicException(string msg)
            : base(msg)
        {

        }
    }
}
